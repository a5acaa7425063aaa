/*
 * Returns a CheckBox for Boolean types and a TextBox for every other type, null included.
 */
using System;
using System.Windows.Forms;

namespace WellaVio.Forms.Forms
{
    public class ControlFromType
    {
        public static Control Get(Type type)
        {
            if (Type.GetTypeCode(type) == TypeCode.Boolean)
                return new CheckBox();
            else
                return new TextBox();
        }
    }
}
