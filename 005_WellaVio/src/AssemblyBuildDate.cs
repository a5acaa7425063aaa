/*
 * Attribute that stores a build date, converted from its string through bgConv.ToDate with "-" and
 * "dmy".
 */
using System;

namespace WellaVio
{
    public class AssemblyBuildDate : System.Attribute
    {
        public AssemblyBuildDate(string date) { this.BuildDate = bgConv.ToDate(date, "-", "dmy"); }


        public DateTime BuildDate { get; set; }
    }
}
