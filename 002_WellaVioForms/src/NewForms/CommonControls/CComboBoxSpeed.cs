/*
 * Pairs a combo box with a small button to its right. Each Bind overload binds the combo box to a
 * property of an item over an entity list, and stores a ButtonSub callback that the button's Click
 * runs. The callback runs a caller-supplied action or opens a list viewer, then rebinds or
 * selects, then calls BindRefresh if it is set. Resizing pushes the control's inner height down to
 * the combo box through a Win32 message.
 */
using System;
using System.Windows.Forms;
using WellaVio.Applications;
using WellaVio.Data;

namespace WellaVio.Forms.NewForms.CommonControls
{
    public class CComboBoxSpeed : UserControl
    {
        /// <summary>
        /// Win32 message that SetComboBoxHeight sends to set the combo box's item height.
        /// </summary>
        private const int CB_SETITEMHEIGHT = 0x153;
        private CButton Button;
        public CComboBox ComboBox;
        public Sub ButtonSub { get; set; }

        public bool CanHaveNull { get => ComboBox.CanHaveNull; set => ComboBox.CanHaveNull = value; }
        public bool FormattingEnabled { get => ComboBox.FormattingEnabled; set => ComboBox.FormattingEnabled = value; }
        public string NullName { get => ComboBox.NullName; set => ComboBox.NullName = value; }
        public Sub BindRefresh { get; set; }

        private System.ComponentModel.IContainer components = null;

        public CComboBoxSpeed()
        {
            InitializeComponent();
            ButtonSub = null;
            Button.Click += Button_Click;
        }

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        static extern IntPtr SendMessage(IntPtr hWnd, UInt32 Msg, Int32 wParam, Int32 lParam);

        private void SetComboBoxHeight(ComboBox comboBoxHandle, int comboBoxDesiredHeight)
        {
            //If you have a ComboBox, this will give you the window handle
            IntPtr comboBoxHwnd = comboBoxHandle.Handle;
            // A wParam of -1 sets the height of the selection field rather than the height of the
            // list items.
            SendMessage(comboBoxHwnd, CB_SETITEMHEIGHT, -1, comboBoxDesiredHeight);

        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // With the default Size of 212x31 and padding of 3 at the top and bottom, the field
            // becomes 25 high, matching the button's height of 25.
            SetComboBoxHeight(ComboBox, Height - Padding.Top - Padding.Bottom);
        }
        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            // Enabled is overwritten with the result of BindingHelper.VerificaBloqueioControl, so
            // a value set by a caller can be overridden.
            Enabled = BindingHelper.VerificaBloqueioControl(this);
        }
        /// <summary>
        /// Calls listmethod anew on each use. When CanHaveNull is set, a new blank instance of the
        /// list's item type is put at index 0 to act as the empty choice.
        /// </summary>
        private IDBEntityListBase MakeList(Func<IDBEntityListBase> listmethod)
        {
            IDBEntityListBase l = listmethod();
            if (CanHaveNull)
            {
                IDBEntityBase i = bgApplicationBase.Instance.Database.CreateInstance(l.ItemType);
                ((System.Collections.IList)l).Insert(0, i);
            }
            return l;
        }
        public void Bind(object item, string propname, string listprop, Func<IDBEntityListBase> listmethod, Sub but)
        {
            // After but() runs, the combo box is rebound to a freshly built list so that any
            // entries added there appear.
            ButtonSub = () =>
                {
                    but();
                    ComboBox.Bind(item, propname, MakeList(listmethod), "ID", listprop);
                    if (BindRefresh != null)
                        BindRefresh();
                };
            ComboBox.Bind(item, propname, MakeList(listmethod), "ID", listprop);
        }
        /// <summary>
        /// The button's delegate returns an entity. A non-null result is selected directly, and the
        /// list is not rebuilt.
        /// </summary>
        public void Bind(object item, string propname, string listprop, Func<IDBEntityListBase> listmethod, Func<IDBEntityBase> but)
        {
            ButtonSub = () =>
                {
                    IDBEntityBase i = but();
                    if (i != null)
                        ComboBox.SelectedItem = i;
                    if (BindRefresh != null)
                        BindRefresh();
                };
            ComboBox.Bind(item, propname, MakeList(listmethod), "ID", listprop);
        }

        public void Bind<T>(object item, string propname, Sub but) where T : IDBEntityListBase
        {
            ButtonSub = () =>
                {
                    but();
                    ComboBox.Bind<T>(item, propname);
                    if (BindRefresh != null)
                        BindRefresh();
                };
            ComboBox.Bind<T>(item, propname);
        }
        public void Bind<T, lv>(object item, string propname) 
            where T : IDBEntityListBase
            where lv : ListViewer, new()
        {
            // Opens a ListViewer of type lv over T, then rebinds so that changes made in it show.
            ButtonSub = () =>
                {
                    ListViewer.ShowAll<lv, T>();
                    ComboBox.Bind<T>(item, propname);
                    if (BindRefresh != null)
                        BindRefresh();
                };
            ComboBox.Bind<T>(item, propname);
        }
        private void Button_Click(object sender, EventArgs e)
        {
            // Does nothing until a Bind overload has set ButtonSub, since the constructor leaves
            // it null.
            if (ButtonSub != null)
                ButtonSub();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            ComboBox = new CComboBox(components);
            Button = new CButton(components);
            SuspendLayout();
            // 
            // ComboBox
            // 
            ComboBox.AutoSort = true;
            ComboBox.CanHaveNull = false;
            ComboBox.ConstrutorVazio = false;
            ComboBox.DisableSearch = false;
            ComboBox.Dock = DockStyle.Fill;
            ComboBox.FormattingEnabled = true;
            ComboBox.InListRefresh = false;
            ComboBox.IntegralHeight = false;
            ComboBox.Location = new System.Drawing.Point(0, 3);
            ComboBox.Margin = new Padding(4);
            ComboBox.Name = "ComboBox";
            ComboBox.NullName = null;
            ComboBox.Size = new System.Drawing.Size(182, 21);
            ComboBox.TabIndex = 0;
            // 
            // Button
            // 
            Button.AutoDisable = true;
            Button.Dock = DockStyle.Right;
            Button.Hash = null;
            Button.Icone = null;
            Button.iconeSize = 16;
            Button.Location = new System.Drawing.Point(182, 3);
            Button.Margin = new Padding(4);
            Button.Name = "Button";
            Button.Size = new System.Drawing.Size(30, 25);
            Button.TabIndex = 1;
            Button.Text = ">";
            Button.UseVisualStyleBackColor = true;
            // 
            // CComboBoxSpeed
            // 
            Controls.Add(ComboBox);
            Controls.Add(Button);
            Margin = new Padding(4);
            Name = "CComboBoxSpeed";
            Padding = new Padding(0, 3, 0, 3);
            Size = new System.Drawing.Size(212, 31);
            ResumeLayout(false);
        }
    }
}
