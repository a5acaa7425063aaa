/*
 * Gives the local host name and shuts down, reboots or logs off the machine through WMI's
 * Win32_OperatingSystem.Win32Shutdown.
 */
using System;
using System.Management;
using System.Net;
namespace WellaVio.Hardware.Computer
{
    public static class PC
    {
        public static string HostName
        {
            get
            {
                return Dns.GetHostName();
            }
        }

        public static void Shutdown()
        {
            Shutdown(ShutDownTypes.ForcedShutdown);
        }

        /// <summary>
        /// Calls Win32Shutdown on each operating-system instance with privileges enabled, passing
        /// the enum value as Flags. A nonzero return code is thrown as a Win32Exception.
        /// </summary>
        public static void Shutdown(ShutDownTypes type)
        {
            ManagementClass os = new ManagementClass("Win32_OperatingSystem");
            os.Scope.Options.EnablePrivileges = true;
            foreach (ManagementObject obj in os.GetInstances())
            {
                ManagementBaseObject methodParameters = obj.GetMethodParameters("Win32Shutdown");
                methodParameters["Flags"] = type;
                methodParameters["Reserved"] = 0;
                int returnValue = Convert.ToInt32(obj.InvokeMethod("Win32Shutdown", methodParameters, null)["returnValue"]);
                if (returnValue != 0)
                    throw new System.ComponentModel.Win32Exception(returnValue);
            }

        }

        /// <summary>
        /// These values are Win32Shutdown flags, where 4 adds force: ForcedShutdown 5 is Shutdown 1
        /// plus 4, and ForcedPowerOff 12 is PowerOff 8 plus 4.
        /// </summary>
        public enum ShutDownTypes
        {
            LogOff = 0,
            Shutdown = 1,
            Reboot = 2,
            ForcedLogOff = 4,
            ForcedShutdown = 5,
            ForcedReboot = 6,
            PowerOff = 8,
            ForcedPowerOff = 12
        }
    }
}
