/*
 * Answers with database connection details in one of two forms: five separate fields that travel
 * as a BaseFrame, or a ready connection string given to one constructor. ConnectionString()
 * returns the ready string when there is one. Otherwise it joins server, database, user and
 * password, first decrypting the password when SecurityRGPD reports it as encrypted.
 */
using System;
using WellaVio.Business;
using WellaVio.Net.Frames;
using WellaVio.Applications;
namespace WellaVio.Net.Frames
{
    public class DBConnectionStringResponse : BaseFrame
    {
        /// <summary>
        /// Set only by the connection-string constructor; it makes ConnectionString() return
        /// _ConnectionString unchanged.
        /// </summary>
        bool CompleteInit = false;

        internal DBConnectionStringResponse() { }

        public DBConnectionStringResponse(string nome, string server, string database, string user, string password)
        {
            _nome =  nome;
            _server = server;
            _database = database;
            _user = user;
            _password = password;
        }

        public DBConnectionStringResponse(string ConnectionString)
        {
            CompleteInit = true;
            // null or empty input is stored as three spaces, so ConnectionString() returns that
            // rather than null or empty.
            if (string.IsNullOrEmpty(ConnectionString))
                _ConnectionString = "   ";
            else
                _ConnectionString = ConnectionString;
        }

        string _nome = "BgML";
        public string Nome { get { return _nome; } }
        string _server = "dbhost.example\\sqlexpress";
        public string Server { get { return _server; } }
        string _database = "bgML";
        public string Database { get { return _database; } }
        string _user = "admin";
        public string User { get { return _user; } }
        string _password = "DB_PASSWORD_PLACEHOLDER";
        public string Password { get { return _password; } }
        string _ConnectionString = null;
        public string ConnectionString()
        {
            if (CompleteInit)
                return _ConnectionString;

            string pass = _password;
            // bgApplicationBase.Instance must exist here; its Ppass and the configured
            // PasswordSalt are passed to both calls.
            if (SecurityRGPD.CheckEncript(pass, bgApplicationBase.Instance.Ppass, bgConfigBase.PasswordSalt))
                pass = SecurityRGPD.DecryptData(pass, bgApplicationBase.Instance.Ppass, bgConfigBase.PasswordSalt, "SHA1", 2, 256);

            return "server=" + _server + ";database=" + _database + ";User ID=" + _user + ";Password=" + pass;
        }
        public string UpdateVersion { get; set; }

        protected override string GetPartString()
        {
            // Only the five fields are written. _ConnectionString, CompleteInit and UpdateVersion
            // are not, so an instance built from a connection string sends the field defaults.
            return Append(new string[] { 
                FromStr(_nome),
                FromStr(_server), 
                FromStr(_database),  
                FromStr(_user), 
                FromStr(_password)
            });
        }

        protected override bool HandleFramePart(string[] p)
        {
            if (p == null || p.Length != 5)
                return false;
            _nome = ToStr(p[0]);
            _server = ToStr(p[1]);
            _database = ToStr(p[2]);
            _user = ToStr(p[3]);
            _password = ToStr(p[4]);
            return true;
        }

        public override string Name
        {
            get { return "DBConnectionStringResponse"; }
        }

        public override string Version
        {
            get { return "1"; }
        }

        public override string ToString()
        {            
            return GetPartString();
        }
    }
}
