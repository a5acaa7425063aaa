/*
 * Adds two things to the WinForms combo box: binding helpers and type-ahead search. The Bind and
 * BindList overloads fill the list from enums, caller lists or database entity lists, can put a
 * blank entity first when CanHaveNull is set, and set the value and display members. Every Bind
 * overload also hands the property binding to BindingHelper.BindCombo. Typed keys build a search
 * string, and a one-second timer turns it into a selection; F3 runs the last search again. The
 * shadowed Enabled property and the enable-change overrides keep the control's own enabled state,
 * so a parent that is enabled again restores it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using WellaVio.Data;
using Core.Utils;
using WellaVio.Types.Enums;
using WellaVio.Applications;

namespace WellaVio.Forms.NewForms.CommonControls
{
    public class CComboBox : System.Windows.Forms.ComboBox
    {
        /// <summary>
        /// When true, entity-list bindings insert a newly created entity at index 0 as an extra
        /// first entry. Enum and IEnumItem bindings ignore it.
        /// </summary>
        public bool CanHaveNull { get; set; } = false;
        /// <summary>
        /// When true, key presses reach the base combo box unchanged, and neither the timer nor F3
        /// selects anything.
        /// </summary>
        public bool DisableSearch { get; set; } = false;

        /// <summary>
        /// Holds the last Enabled value set outside a parent enable change, which
        /// OnParentEnabledChanged restores.
        /// </summary>
        private bool _oldvalue;
        private int StartIndex;
        /// <summary>
        /// The last string Shearch ran with. F3 reuses it when nothing new has been typed.
        /// </summary>
        private string OldShearch = "";
        private Timer timerShearch;
        private IContainer components = null;

        public CComboBox()
        {
            // InitializeComponent runs first and sets DropDown style. The timer assigned next
            // replaces the one it created, and only this timer gets the Tick handler.
            InitializeComponent();
            timerShearch = new Timer();
            this.timerShearch.Tick += new EventHandler(this.timerShearch_Tick);
            this.timerShearch.Interval = 1000;
            // Seeds _oldvalue with the starting state, so the first time the parent is enabled
            // again there is a value to restore.
            _oldvalue = Enabled;
            AutoSort = true;
        }

        private bool _block = false;
        /// <summary>
        /// Setter calls from this class and its callers update _oldvalue unless a parent enable
        /// change is in progress.
        /// </summary>
        public new bool Enabled { get => base.Enabled; set {
                if (!_block)
                    _oldvalue = value;
                base.Enabled = value;
            } }

        protected override void OnParentEnabledChanged(EventArgs e)
        {
            // _block stays set while the base handler runs, so enable changes that cascade from
            // the parent through OnEnabledChanged leave _oldvalue alone. For example, a box set to
            // false by code stays disabled when its form is disabled and then enabled.
            _block = true;
            base.OnParentEnabledChanged(e);
            if (Parent.Enabled)
                Enabled = _oldvalue;
            _block = false;
        }
        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            // Each enabled change is replaced by the result of
            // BindingHelper.VerificaBloqueioControl. Outside a parent change, that result also
            // becomes _oldvalue.
            Enabled = BindingHelper.VerificaBloqueioControl(this);
        }

        private void timerShearch_Tick(object sender, EventArgs e)
        {
            Shearch();
        }

        private void Shearch()
        {
            if (DisableSearch)
                return;
            timerShearch.Stop();
            if (string.IsNullOrEmpty(ShearchStr))
                return;
            // Wraps StartIndex back to 0 when the item list has shrunk below it.
            if (StartIndex >= Items.Count)
                StartIndex = 0;
            // The loop stops at the first item at or after StartIndex whose display text starts
            // with the search string. StartIndex is not advanced here, so F3 repeats the same scan.
            for (int i = StartIndex; i < Items.Count; i++)
            {
                // Without a DisplayMember the item itself is compared; otherwise the value of the
                // named property, read by reflection, is compared.
                var item = DisplayMember == "" ? Items[i] : ReflectionUtils.GetPropertyValue(Items[i], DisplayMember);
                if (item != null)
                {
                    // Typing "ma" matches both "Maria" and "MAPA", and the first one at or after
                    // StartIndex is selected.
                    if (item.ToString().StartsWith(ShearchStr, StringComparison.InvariantCultureIgnoreCase))
                    {
                        SelectedIndex = i;
                        break;
                    }
                }
            }
            // Saving the string before clearing it lets F3 repeat this search. Returning to
            // DropDownList makes the box show the selected item instead of the typed text.
            OldShearch = ShearchStr;
            ShearchStr = "";
            this.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        public CComboBox(IContainer container)
        {
            // The same setup as the parameterless constructor, after registering with the given
            // container.
            container.Add(this);
            InitializeComponent();
            timerShearch = new Timer();
            this.timerShearch.Tick += new EventHandler(this.timerShearch_Tick);
            this.timerShearch.Interval = 1000;
            _oldvalue = Enabled;
            AutoSort = true;
        }
        public void Bind(Object item, string PropertyName, IEnumerable list, string ListValueProperty, string ListDisplayProperty)
        {
            // InListRefresh is true only while DataSource is being assigned, so handlers that read
            // it can tell list replacement apart from user selection.
            InListRefresh = true;
            this.DataSource = list;
            InListRefresh = false;
            // The members are set after DataSource, so they are resolved against the new list's
            // item type.
            this.ValueMember = ListValueProperty;
            this.DisplayMember = ListDisplayProperty;
            BindingHelper.BindCombo(this, item, PropertyName);
            this.DropDownStyle = ComboBoxStyle.DropDownList;
        }
        public void Bind(object Parent, string PropertyName, List<IEnumItem> list)
        {
            // Sorts the caller's list in place by Name before binding, so the caller sees the new
            // order too.
            list.Sort((i1, i2) => Comparer<string>.Default.Compare(i1.Name, i2.Name));
            InListRefresh = true;
            this.DataSource = list;
            InListRefresh = false;
            this.ValueMember = "Value";
            this.DisplayMember = "Name";
            BindingHelper.BindCombo(this, Parent, PropertyName);
            this.DropDownStyle = ComboBoxStyle.DropDownList;
        }
        public void Bind<ListT>(Object Parent, string parentProperty, string ListProperty) where ListT : IDBEntityListBase
        {
            // The list object is created from the list type and filled by SelectAll. The blank
            // entity always comes from the database here, whatever ConstrutorVazio says.
            IDBEntityListBase list = bgApplicationBase.Instance.Database.CreateListInstanceFromListType(typeof(ListT));
            IDBEntityBase newitem = bgApplicationBase.Instance.Database.CreateInstance(list.ItemType);
            list.SelectAll();
            if (CanHaveNull)
                list.Insert(0, newitem);
            Bind(Parent, parentProperty, list, "ID", ListProperty);
        }

        /// <summary>
        /// Binds any enumerable with "ID" as the value member.
        /// </summary>
        public void BindEnumerable(Object Item, string PropertyName, string ListProperty, IEnumerable list)
        {
            Bind(Item, PropertyName, list, "ID", ListProperty);
        }
        public void Bind<T>(object Item, string PropertyName, string ListProperty, T list) where T : IDBEntityListBase
        {
            // With ConstrutorVazio set, the blank entry comes from the parameterless constructor
            // of the list's ItemType. Otherwise the database creates that instance.
            IDBEntityBase newitem = !ConstrutorVazio ? bgApplicationBase.Instance.Database.CreateInstance(list.ItemType) : Activator.CreateInstance(list.ItemType) as IDBEntityBase;
            // The blank entity is created even when CanHaveNull is false, but only inserted when
            // it is true.
            if (CanHaveNull)
                list.Insert(0, newitem);
            Bind(Item, PropertyName, list, "ID", ListProperty);
        }

        /// <summary>
        /// Same as the previous overload, but the value member is chosen by the caller instead of
        /// "ID".
        /// </summary>
        public void Bind<T>(object Item, string PropertyName, string ListProperty, T list, string ValueProperty) where T : IDBEntityListBase
        {
            IDBEntityBase newitem = !ConstrutorVazio ? bgApplicationBase.Instance.Database.CreateInstance(list.ItemType) : Activator.CreateInstance(list.ItemType) as IDBEntityBase;
            if (CanHaveNull)
                list.Insert(0, newitem);
            Bind(Item, PropertyName, list, ValueProperty, ListProperty);
        }

        /// <summary>
        /// Fills the list through BindList&lt;EnumT&gt;() before binding the property, so the
        /// binding sees the new items.
        /// </summary>
        public virtual void Bind<EnumT>(Object Item, string PropertyName)
        {
            BindList<EnumT>();
            BindingHelper.BindCombo(this, Item, PropertyName);
            this.DropDownStyle = ComboBoxStyle.DropDownList;
        }
        public void Bind<EnumT>(Object Item, string PropertyName, Func<EnumT, String> Formatter)
        {
            BindList<EnumT>(Formatter);
            BindingHelper.BindCombo(this, Item, PropertyName);
            this.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        public void Bind<EnumT>(Object Item, string PropertyName, Func<EnumT, String> Formatter, IList<EnumT> list)
        {
            BindList<EnumT>(list,Formatter);
            BindingHelper.BindCombo(this, Item, PropertyName);
            this.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        /// <summary>
        /// Bind&lt;ListT&gt; and the non-generic BindList overloads ignore this and always use the
        /// database.
        /// </summary>
        public bool ConstrutorVazio { get; set; }

        public void Bind<T>(Object Item, string PropertyName, T list) where T : IDBEntityListBase
        {
            IDBEntityBase newitem = !ConstrutorVazio ? bgApplicationBase.Instance.Database.CreateInstance(list.ItemType) : Activator.CreateInstance(list.ItemType) as IDBEntityBase;
            if (CanHaveNull)
                list.Insert(0, newitem);
            InListRefresh = true;
            // Clearing DataSource first detaches the earlier list, so assigning the same list
            // object again still rebinds. Unlike the other overloads, this one does not change
            // DropDownStyle.
            this.DataSource = null;
            this.DataSource = list;
            InListRefresh = false;
            this.DisplayMember = "DisplayName";
            this.ValueMember = "ID";
            BindingHelper.BindCombo(this, Item, PropertyName);
        }

        /// <summary>
        /// For non-enum T, SelectedItem is cast directly, so T must match the bound item type.
        /// </summary>
        public T GetSelected<T>()
        {

            {
                if (!typeof(T).IsEnum)
                {
                    return (T)SelectedItem;
                }
                else
                {
                    // If SelectedItem is an EnumData whose Value is 2, the result is T's value 2.
                    // With no EnumData selected, the result is default(T), the value 0 of T.
                    return (SelectedItem as EnumData) != null ? (T)Enum.ToObject(typeof(T), (SelectedItem as EnumData).Value) : default(T);
                }
            }
        }

        /// <summary>
        /// Characters typed since the last search, cleared by Backspace, Delete or a completed
        /// search.
        /// </summary>
        private String ShearchStr = "";

        public void BindList<T>(Func<T, string> Formatter)
        {
            // Selection is cleared before and after rebinding, because assigning a DataSource
            // otherwise leaves the first item selected.
            this.SelectedIndex = -1;
            if (typeof(T).IsEnum)
            {
                InListRefresh = true;
                this.DataSource = EnumData.GetEnumList<T>(Formatter);
                InListRefresh = false;
                this.ValueMember = "Value";
                this.DisplayMember = "Name";
            }
            else if (TypeUtils.HaveInterface<IDBEntityListBase, T>())
                BindList<T>("DisplayName");
            this.DropDownStyle = ComboBoxStyle.DropDownList;
            this.SelectedIndex = -1;
        }

        public void BindList<T>(IList<T> list, Func<T, string> Formatter)
        {
            this.SelectedIndex = -1;
            if (typeof(T).IsEnum)
            {
                InListRefresh = true;
                this.DataSource = EnumData.GetEnumList<T>(list, Formatter);
                InListRefresh = false;
                this.ValueMember = "Value";
                this.DisplayMember = "Name";
            }
            else if (TypeUtils.HaveInterface<IDBEntityListBase, T>())
                BindList<T>("DisplayName");
            this.DropDownStyle = ComboBoxStyle.DropDownList;
            this.SelectedIndex = -1;
        }
        /// <summary>
        /// Same as the formatter overload, without a formatter and without clearing the selection.
        /// </summary>
        public void BindList<T>()
        {
            if (typeof(T).IsEnum)
            {
                InListRefresh = true;
                this.DataSource = EnumData.GetEnumList<T>();
                InListRefresh = false;
                this.ValueMember = "Value";
                this.DisplayMember = "Name";
            }
            else if (TypeUtils.HaveInterface<IDBEntityListBase, T>())
                BindList<T>("DisplayName");
            this.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        /// <summary>
        /// Only BindList(string, IDBEntityListBase) reads this, and both constructors set it to
        /// true.
        /// </summary>
        public bool AutoSort { get; set; }
        public bool InListRefresh { get; set; }

        public void BindList<T>(string DisplayProperty)
        {
            var list = bgApplicationBase.Instance.Database.CreateListInstanceFromListType(typeof(T));
            list.SelectAll();
            // Sorting before the blank entry is inserted keeps that entry first.
            list.Sort(DisplayProperty);
            IDBEntityBase newitem = !ConstrutorVazio ? bgApplicationBase.Instance.Database.CreateInstance(list.ItemType) : Activator.CreateInstance(list.ItemType) as IDBEntityBase;
            if (CanHaveNull)
                list.Insert(0, newitem);
            InListRefresh = true;
            this.DataSource = list;
            InListRefresh = false;
            this.DisplayMember = DisplayProperty;
            this.ValueMember = "ID";
            // FormatAdded keeps the handler from being attached twice. Once attached, it stays for
            // every later binding.
            if (!FormatAdded)
                this.Format += new ListControlConvertEventHandler(CComboBox_Format);
            FormatAdded = true;
            this.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        /// <summary>
        /// Like the previous overload, but with a list supplied by the caller, which is neither
        /// loaded nor sorted here.
        /// </summary>
        public void BindList<T>(string DisplayProperty, IDBEntityListBase list)
        {
            IDBEntityBase newitem = !ConstrutorVazio ? bgApplicationBase.Instance.Database.CreateInstance(list.ItemType) : Activator.CreateInstance(list.ItemType) as IDBEntityBase;
            if (CanHaveNull)
                list.Insert(0, newitem);
            InListRefresh = true;
            this.DataSource = list;
            InListRefresh = false;
            this.DisplayMember = DisplayProperty;
            this.ValueMember = "ID";
            if (!FormatAdded)
                this.Format += new ListControlConvertEventHandler(CComboBox_Format);
            FormatAdded = true;
            this.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        private bool FormatAdded = false;
        private void CComboBox_Format(object sender, ListControlConvertEventArgs e)
        {
            // Shows NullName for a null item or for any entity whose ID is 0.
            if (e.ListItem == null || (e.ListItem is IDBEntityBase && (e.ListItem as IDBEntityBase).ID == 0))
                e.Value = NullName;
        }
        /// <summary>
        /// The blank entity always comes from the database, and sorting runs only when AutoSort is
        /// on.
        /// </summary>
        public void BindList(string DisplayProperty, IDBEntityListBase list)
        {
            if (CanHaveNull)
            {
                IDBEntityBase newitem = bgApplicationBase.Instance.Database.CreateInstance(list.ItemType);
                list.Insert(0, newitem);
            }
            if (AutoSort)
                list.Sort(DisplayProperty);
            InListRefresh = true;
            this.DataSource = null;
            this.DataSource = list;
            InListRefresh = false;
            this.DisplayMember = DisplayProperty;
            this.ValueMember = "ID";
            this.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        /// <summary>
        /// Binds with "DisplayName" as the display member.
        /// </summary>
        public void BindList(IDBEntityListBase list)
        {
            BindList("DisplayName", list);
        }

        /// <summary>
        /// Typing "a" then "b" within a second builds "ab" and restarts the timer each time. One
        /// second after the last key, Tick runs Shearch.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (!DisableSearch)
            {
                timerShearch.Stop();
                timerShearch.Start();
                // Backspace clears the whole pending string but still reaches the base control.
                if (e.KeyChar == (char)8)
                    ShearchStr = "";
                if (char.IsLetterOrDigit(e.KeyChar) || e.KeyChar == ' ')
                {
                    // DropDown style is needed so Text can show the typed string, which may match
                    // no item.
                    if (!bgEnv.InDesignMode)
                        DropDownStyle = ComboBoxStyle.DropDown;
                    ShearchStr += e.KeyChar;
                    Text = ShearchStr;
                    SelectionStart = 0;
                    SelectionLength = ShearchStr.Length;
                    // Marking the key handled keeps the base control from applying the same
                    // character.
                    e.Handled = true;
                }
            }
            base.OnKeyPress(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // The Delete key drops the pending search.
            if (e.KeyCode == Keys.Delete)
                ShearchStr = "";
            // F3 searches at once instead of waiting for the timer, reusing the last string if
            // none is pending.
            if (e.KeyCode == Keys.F3)
            {
                if (string.IsNullOrEmpty(ShearchStr))
                    ShearchStr = OldShearch;
                Shearch();
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Text the Format handler shows for null items and entities with ID 0.
        /// </summary>
        public string NullName { get; set; }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the component container that Dispose releases, and starts the box in DropDown
        /// style. The binding methods later switch it to DropDownList.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            timerShearch = new Timer(components);
            this.SuspendLayout();
            this.DropDownStyle = ComboBoxStyle.DropDown;
            this.ResumeLayout(false);
        }
    }
}
