using WellaVio.Applications;

namespace SecurityNS
{
    /// <summary>
    /// The permissions in use (bgConfigBase.Security, scoped by Info.Operator).
    /// </summary>
    public static class Securities
    {
        /// <summary>
        /// Reads the permissions again for the operator now in Info.Operator, dropping any values
        /// read for another operator.
        /// </summary>
        public static void ReturnToOperatorByDefault()
        {
            if (bgApplicationBase.Config == null || bgApplicationBase.Config.Security == null) return;
            bgApplicationBase.Config.Security.Load();
        }
    }
}
