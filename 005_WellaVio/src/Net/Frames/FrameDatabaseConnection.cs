/*
 * Describes a database connection as a BaseFrame named "DbConnection", version 8, with seven
 * parts: connection name, provider, server, database, user, password and an integer. Both
 * constructors are protected, so only Create, FromString and subclasses build it. FrameConnection
 * derives from it and appends these parts after its own.
 */
namespace WellaVio.Net.Frames
{
    //Type Frame must have an empty constructor

    public class FrameDatabaseConnection : BaseFrame
    {
        public enum Actions { Request, Response }
        string _providerName;
        Actions _action;
        string _ConnectionName = "WELLAVIODB";
        string _server = "127.0.0.1";
        string _database = "WELLAVIO";
        string _userID = "admin";
        string _password = "DB_PASSWORD_PLACEHOLDER";
        int _connectionFailedExeceptionNumber = -2146232060;

        /// <summary>
        /// Sets the same defaults as the field initializers, and also makes _providerName an empty
        /// string instead of null.
        /// </summary>
        protected FrameDatabaseConnection()
        {
            _ConnectionName = "WELLAVIODB";
            _providerName = "";
            _server = "127.0.0.1";
            _database = "WELLAVIO";
            _userID = "admin";
            _password = "DB_PASSWORD_PLACEHOLDER";
            _connectionFailedExeceptionNumber = -2146232060;
        }

        /// <summary>
        /// Runs the empty constructor first, so ConnectionName, ProviderName and the integer keep
        /// their defaults.
        /// </summary>
        protected FrameDatabaseConnection(string server, string database, string user, string password)
            : this()
        {
            _server = server;
            _database = database;
            _userID = user;
            _password = password;
        }

        public string ConnectionName { get { return _ConnectionName; } }
        public string ProviderName { get { return _providerName; } }
        public string Server { get { return _server; } }
        public string Database { get { return _database; } }
        public string UserID { get { return _userID; } }
        public string Password { get { return _password; } }
        public int ConnectionFailedExeceptionNumber
        {
            get { return _connectionFailedExeceptionNumber; }
        }
        public string ConnectionString
        {
            get
            {
                return "server=" + _server + ";database=" + _database + ";User ID=" + _userID + ";Password=" + _password;
            }
        }
        public Actions Action { get { return _action; } }

        public static FrameDatabaseConnection Create(string server, string database, string user, string password) {
            return new FrameDatabaseConnection(server, database, user, password);
        }
        /// <summary>
        /// Returns null when the text is not a "DbConnection" frame, because HandleFrame returns
        /// null and the cast keeps it; a newer version throws.
        /// </summary>
        protected static FrameDatabaseConnection FromString(string p)
        {
            return (FrameDatabaseConnection)new FrameDatabaseConnection().HandleFrame(p);
        }

        protected override bool HandleFramePart(string[] p)
        {
            // At least seven parts are needed; a subclass can pass a longer array, and the extra
            // parts are ignored.
            if (p.Length < 7)
                return false;
            _ConnectionName = ToStr(p[0]);
            _providerName = ToStr(p[1]);
            _server = ToStr(p[2]);
            _database = ToStr(p[3]);
            _userID = ToStr(p[4]);
            _password = ToStr(p[5]);
            _connectionFailedExeceptionNumber = ToInt(p[6]);
            return true;
        }

        protected override string GetPartString()
        {
            return Append(new string[] { 
                FromStr(_ConnectionName),  FromStr(_providerName), 
                FromStr(_server),  FromStr(_database), 
                FromStr(_userID),  FromStr(_password),  
                FromInt(_connectionFailedExeceptionNumber)
            });
        }

        /// <summary>
        /// Differs only in case from FrameDBConnection's "DBConnection"; BaseFrame compares names
        /// case-sensitively, so this class does not accept "DBConnection" frames.
        /// </summary>
        public override string Name
        {
            get { return "DbConnection"; }
        }

        public override string Version
        {
            get { return "8"; }
        }
    }
}
