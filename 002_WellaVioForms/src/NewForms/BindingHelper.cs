/*
 * Connects WinForms controls to properties of a data object by name. Most controls use standard
 * Binding objects, while combo boxes are kept in step by hand: a SelectedValueChanged handler
 * writes the choice back through reflection. Each bind call first removes any binding between the
 * same control property and data member, so calling it again replaces that binding instead of
 * stacking a second one. After binding, the control's Enabled state is passed through
 * VerificaBloqueio and written back.
 */
using WellaVio.Forms.NewForms.CommonControls;
using Core.Utils;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
namespace WellaVio.Forms.NewForms
{
    public class BindingHelper
    {
        /// <summary>
        /// The old binding is removed before the new one is added, because DataBindings refuses two
        /// bindings on the same control property. Only a binding with the same data member is
        /// removed. The Enabled check runs last.
        /// </summary>
        public static void Bind(Control control, string controlPropertyName, object dataSource, string propertyName)
        {
            RemoveBindIfExists(control, controlPropertyName, propertyName);
            Binding Bind = new Binding(controlPropertyName, dataSource, propertyName);
            Bind.BindingComplete += new BindingCompleteEventHandler(Bind_BindingComplete);
            Bind.Format += new ConvertEventHandler(Bind_Format);
            Bind.Parse += new ConvertEventHandler(Bind_Parse);

            control.DataBindings.Add(Bind);
            SetPropertyDefault(dataSource, propertyName);
            var oldenable = VerificaBloqueio(control.Enabled, dataSource, propertyName);
            // Enabled is assigned only when the computed value differs from the current one.
            if (oldenable == control.Enabled) return;
            control.Enabled = oldenable;
        }
        static ConvertEventHandler EmptyConvertHandler = delegate (object ssender, ConvertEventArgs ee) {
        };

        static void Bind_Parse(object sender, ConvertEventArgs e)
        {
        }

        static void Bind_Format(object sender, ConvertEventArgs e)
        {
        }

        static void Bind_BindingComplete(object sender, BindingCompleteEventArgs e)
        {
        }
        /// <summary>
        /// Runs the check for each binding in turn and returns false at the first one that reports
        /// false. With no bindings, or when all of them pass, the result is the control's own
        /// Enabled value.
        /// </summary>
        public static bool VerificaBloqueioControl(Control control)
        {

            for (var i = 0; i < control.DataBindings.Count; i++)
            {
                if (!VerificaBloqueio(control.Enabled, control.DataBindings[i].DataSource, control.DataBindings[i].PropertyName))
                    return false;
            }
            return control.Enabled;
        }
        public static bool VerificaBloqueio(bool oldvalue, object dataSource, string propertyName)
        {
            return oldvalue;
        }
        public static void RemoveBindIfExists(Control control, string controlPropertyName, string propertyName)
        {
            // Walks backwards so that removing an entry does not shift the indexes still to be
            // visited. A binding is removed only when both its control property and its data
            // member equal the ones given.
            for (var i = control.DataBindings.Count - 1; i >= 0; i--)
            {
                var Bind = control.DataBindings[i];
                if (Bind.PropertyName == controlPropertyName && Bind.BindingMemberInfo.BindingMember == propertyName)
                    control.DataBindings.Remove(Bind);
            }
        }
        public static void BindCheckBox(CheckBox control, object dataSource, string propertyName)
        {
            RemoveBindIfExists(control, "Checked", propertyName);
            // The fourth argument turns on formatting. OnPropertyChanged pushes each click into
            // the source at once, instead of waiting for the control to be validated.
            Binding Bind = new Binding("Checked", dataSource, propertyName, true);
            Bind.DataSourceUpdateMode = DataSourceUpdateMode.OnPropertyChanged;
            control.DataBindings.Add(Bind);
        }
        public static void SetPropertyDefault(object dataSource, string propertyName)
        {
        }
        static object GetDefaultValue(TypeCode tc)
        {
            switch (tc)
            {
                case TypeCode.Empty:
                    return null;
                case TypeCode.Object:
                    return null;
                case TypeCode.DBNull:
                    return null;
                case TypeCode.Boolean:
                    return false;
                case TypeCode.Char:
                    return ' ';
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return 0;
                case TypeCode.DateTime:
                    return DateTime.Now;
                case TypeCode.String:
                    return "";
            }
            return null;
        }
        public static void BindUpAndDown(NumericUpDown control, object dataSource, string propertyName)
        {
            RemoveBindIfExists(control, "Value", propertyName);
            // Uses the default update mode, so the source is written when the control validates,
            // not on every click of the arrows.
            Binding Bind = new Binding("Value", dataSource, propertyName, true);
            control.DataBindings.Add(Bind);
            control.Enabled = VerificaBloqueio(control.Enabled, dataSource, propertyName);
        }
        public static void BindCombo(System.Windows.Forms.ComboBox cCombBox, object Parent, string PropertyName)
        {
            bool _passa = false;
            // Tag holds the handler attached last time, so it can be detached before the new one
            // is added. Rebinding the same combo therefore leaves only one handler.
            if (cCombBox.Tag != null) cCombBox.SelectedValueChanged -= cCombBox.Tag as EventHandler;
            cCombBox.Tag = (EventHandler)((p, j) =>
            {
                // _passa is a captured local shared by every call of this handler; it is passed to
                // ValueChange and then holds what that call returns.
                _passa = ValueChange(p as CComboBox, Parent, PropertyName, _passa);
            });
            cCombBox.SelectedValueChanged += cCombBox.Tag as EventHandler;
            // The combo starts on the property's current value (enum lists hold the int value).
            var value = ReflectionUtils.GetPropertyValue(Parent, PropertyName);
            if (value != null)
                cCombBox.SelectedValue = value is Enum ? (object)Convert.ToInt32(value) : value;
        }
        static bool ValueChange(System.Windows.Forms.ComboBox cCombBox, object Parent, string PropertyName, bool _passa)
        {
            // A user's choice is written to the property, converted to its type; selections made
            // while the list itself is being replaced are not.
            var combo = cCombBox as CComboBox;
            if (combo != null && !combo.InListRefresh && combo.SelectedIndex >= 0 && combo.SelectedValue != null)
            {
                var type = ReflectionUtils.GetPropertyType(Parent, PropertyName);
                // Nullable types are unwrapped, so an int? property converts to int. Example: a
                // list value of 2 for an enum property gives Enum.ToObject(type, 2). A long 5 for
                // an int property goes through Convert.ChangeType to 5, which throws when no
                // conversion exists.
                type = Nullable.GetUnderlyingType(type) ?? type;
                var v = combo.SelectedValue;
                ReflectionUtils.SetPropertyValue(Parent, PropertyName, type.IsEnum ? Enum.ToObject(type, v) : type.IsInstanceOfType(v) ? v : Convert.ChangeType(v, type));
            }
            _passa = true;
            return _passa;
        }
    }
}
