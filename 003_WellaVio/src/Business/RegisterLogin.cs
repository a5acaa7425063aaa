using WellaVio.Norlezo.Business;

namespace WellaVio.Business.RegistrationAccessInfo
{
    /// <summary>
    /// The access record of the users (Records_Access_Users): each login tried, valid or not.
    /// </summary>
    public static class RegisterLogin
    {
        /// <param name="kind">"ADM" for the built-in logins, "USR" for the stored users.</param>
        public static void Add(string login, string kind, string application, bool valid)
        {
            NorlezoAppBase.Database.bgDatabase.ExecuteNonQuery("RegisterLogin_Insert", login, kind, application, valid, NorlezoAppBase.Info.ComputerName);
        }
    }
}
