/*
 * Lists installed printers from WMI's Win32_Printer as "location\name" strings and checks whether
 * a given string is among them.
 */
using System;
using System.Management;
using System.Collections.Generic;
using System.Net;

namespace WellaVio.Hardware.Printers
{
    public static class Impressoras
    {
        public static string[] GetAll()
        {
            ManagementObjectCollection coll = new ManagementObjectSearcher(new ObjectQuery("SELECT * FROM Win32_Printer")).Get();
            List<string> ret = new List<string>();
            string localHost = Dns.GetHostName();
            foreach (ManagementObject printer in coll)
            {
                PropertyDataCollection properties = printer.Properties;
                string s = printer["Name"].ToString();
                // A printer with no Location is listed under the local host name, as in
                // "HOST\Laser".
                object displayName = printer["Location"]??localHost;
                ret.Add(string.Format("{0}\\{1}", displayName, s));
            }
            return ret.ToArray();
        }

        /// <summary>
        /// Queries WMI again on each call and compares case-sensitively with the full
        /// "location\name" string.
        /// </summary>
        public static bool Exists(string p)
        {
            return Array.Exists<string>(Impressoras.GetAll(), delegate(string s) { return s == p; });
        }

    }
}
