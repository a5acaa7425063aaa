/*
 * Option flags for natural comparison, where Default and None share the value zero.
 */
using System;

namespace WellaVio.Utils {
    [Flags]
    public enum NaturalComparerOptions {
        None = 0x0,

        RomanNumbers = 0x1,

        Default = None,
    }
}
