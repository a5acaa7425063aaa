/*
 * Holds the fields of one database connection. Each is a plain property over a field that already
 * has a default, so a new instance can be used without setting anything.
 */
namespace WellaVio.Applications.Configs
{
    public class ConnectionStringSetting
    {
        #region implements
        private string _Name="TelreTec";
        /// <summary>
        /// The default server is a named SQL Server Express instance on the local machine.
        /// </summary>
        private string _Server = ".\\SQLEXPRESS";
        private string _Database = "WELLAVIO";
        private string _Username = "admin";
        private string _Password = "<password>";
        private bool _Chave=false;

        /// <summary>
        /// Name is the value that AppConnectionStrings.Get compares, upper-casing both sides, so
        /// "Main" and "MAIN" match.
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        public string Server
        {
            get { return _Server; }
            set { _Server = value; }
        }
        public string Database
        {
            get { return _Database; }
            set { _Database = value; }
        }
        public string Username
        {
            get { return _Username; }
            set { _Username = value; }
        }

        public string Password
        {
            get { return _Password; }
            set { _Password = value; }
        }

        public bool Chave
        {
            get { return _Chave; }
            set { _Chave = value; }
        }
        #endregion
    }
}
