/*
 * Holds named connection settings and finds one by name, ignoring case; Find returns null when
 * none matches.
 */
using System;
using System.Collections.Generic;

namespace WellaVio.Applications.Configs
{
    public class AppConnectionStrings : List<ConnectionStringSetting>
    {
        public ConnectionStringSetting Get(string Name)
        {
            return this.Find(new Predicate<ConnectionStringSetting>(delegate(ConnectionStringSetting c) { return c.Name.ToUpper()==Name.ToUpper(); }));
        }
    }
}
