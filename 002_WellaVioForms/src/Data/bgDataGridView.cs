/*
 * Formats cell values for display through bgConv unless DoNotTranslate is set. DateTime, decimal
 * and double values become strings. Image cells bound to a bool property are looked up by
 * reflection. A Color value is moved into the cell's background and its displayed value is
 * cleared. The branches are checked in order, and only the first one that matches runs.
 */
using WellaVio;
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace WellaVio.Forms.Data
{
    public class bgDataGridView : DataGridView
    {
        /// <summary>
        /// Only stored and exposed here; nothing in this class reads it.
        /// </summary>
        private bool _doNotTranslateEnums;

        private bool _doNotTranslate;

        private System.ComponentModel.IContainer components = null;
        
        public bgDataGridView() => InitializeComponent();

        public bool DoNotTranslateEnums
        {
            get { return _doNotTranslateEnums; }
            set { _doNotTranslateEnums = value; }
        }

        public bool DoNotTranslate
        {
            get { return _doNotTranslate; }
            set { _doNotTranslate = value; }
        }


        protected override void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
        {
            base.OnCellFormatting(e);

            // With DoNotTranslate set, values keep whatever the base formatting produced.
            if (DoNotTranslate) return;

            if (e.Value is System.DateTime)
            {
                // An empty format string is passed, so bgConv chooses how the date is written.
                e.Value = bgConv.DateToStr((System.DateTime)e.Value, "");
            }
            else if (e.Value is decimal)
            {
                e.Value = bgConv.ToStr((decimal)e.Value);
            }
            else if (e.Value is double)
            {
                e.Value = bgConv.ToStr((double)e.Value);
            }
            else if (this.GridFormatIsCheckBoxImage(e))
            {
                GridFormatSetCheckBoxImage(e);
            }
            else if(e.Value is Color)
            {
                // The colour is written into this cell's own style, and the value is cleared so no
                // text is drawn over the background.
                this[e.ColumnIndex, e.RowIndex].Style.BackColor = (Color)e.Value;
                e.Value = null;
            }
        }

        private void GridFormatSetCheckBoxImage(DataGridViewCellFormattingEventArgs e)
        {
            // Looks up the property named by DataPropertyName on the bound item's runtime type.
            PropertyInfo pi = this.Rows[e.RowIndex].DataBoundItem.GetType().GetProperty(this.Columns[e.ColumnIndex].DataPropertyName);
            // Returns when that property is missing or not a bool, so the cast below cannot fail.
            if (pi == null || pi.PropertyType != typeof(bool)) return;
            bool value = (bool)pi.GetValue(this.Rows[e.RowIndex].DataBoundItem, null);
        }

        private bool GridFormatIsCheckBoxImage(DataGridViewCellFormattingEventArgs e)
        {
            // The && checks short-circuit, so DataPropertyName is read only for image cells whose
            // row has a bound item.
            return this.Columns[e.ColumnIndex].CellType == typeof(DataGridViewImageCell) && this.Rows[e.RowIndex].DataBoundItem != null
                && this.Columns[e.ColumnIndex].DataPropertyName != null;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }
}
