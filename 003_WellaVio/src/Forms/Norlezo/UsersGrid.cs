/*
 * Shows users in a data grid with one fill-sized Name column bound to the Name property, and
 * returns the objects bound to the selected rows. GetSelectionAs copies those objects into a list
 * the caller passes in. It does so only when the first selected object's exact type matches the
 * list's element type, which GetElementType finds. Otherwise the list comes back unchanged.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using WellaVio.Forms.NewForms.CommonControls;

namespace WellaVio.Forms.Norlezo
{
    public class UsersGrid : CDataGrid
    {
        private System.ComponentModel.IContainer components = null;

        public UsersGrid() => Init();

        public UsersGrid(System.ComponentModel.IContainer container)
        {
            container.Add(this);
            Init();
        }

        /// <summary>
        /// No columns exist until this runs, and clearing first means repeated calls leave a single
        /// Name column.
        /// </summary>
        public void ShowList()
        {
            Columns.Clear();
            AddColumn("Name", "Name", 60);
        }

        private void AddColumn(string Name, string Property, int fillWeight = 0)
        {
            var col = new DataGridViewTextBoxColumn();
            // Zero keeps the column's default FillWeight instead of setting a weight of zero.
            if (fillWeight != 0)
                col.FillWeight = fillWeight;
            col.HeaderText = Name;
            col.DataPropertyName = Property;
            col.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

            Columns.Add(col);
        }

        private void Init() => InitializeComponent();

        public List<object> SelectedObjects
        {
            get
            {
                var list = new List<object>();
                foreach (DataGridViewRow row in this.SelectedRows)
                    list.Add(row.DataBoundItem);
                return list;
            }
        }

        public T GetSelectionAs<T>(T Output) where T : System.Collections.IList
        {
            if (SelectedRows.Count == 0) return Output;
            // This compares exact types and checks only the first selected row. For example, a
            // List<User> is returned empty when that row holds an object of a class derived from
            // User.
            if (SelectedRows[0].DataBoundItem.GetType() != GetElementType(Output)) return Output;
            foreach (DataGridViewRow row in SelectedRows)
                Output.Add(row.DataBoundItem);
            return Output;
        }

        public static Type GetElementType(System.Collections.IList list)
        {
            // Reads the generic argument of the list's type, or of its base type when the list's
            // own type is not generic: a List<User> and a class deriving from List<User> give User.
            var type = list.GetType();
            if (!type.IsGenericType) type = type.BaseType;
            if (type == null) return null;
            else
            {
                var gen = type.GetGenericArguments();
                // A non-generic list such as ArrayList arrives here with base type object, which
                // has no generic arguments, so the result is null.
                return gen.Length == 0 ? null : gen[0];
            }
        }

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
            this.components = new System.ComponentModel.Container();
        }
    }
}
