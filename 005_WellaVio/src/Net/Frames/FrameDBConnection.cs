/*
 * Writes and reads a database connection description as "DBConnection|1" followed by name,
 * provider, server, database, user, password and an integer, built by hand with Frm. HandleFrame
 * reads the fields in the order ToFrame writes them and needs Name and Version to match exactly.
 * The string constructor fills a new instance from such a frame.
 */
using System;
namespace WellaVio.Net.Frames
{
    public class FrameDBConnection : Frame
    {
        string _name = "WELLAVIODB"; 
        string _providerName; 
        string _server = "127.0.0.1"; 
        string _database = "WELLAVIOV3"; 
        string _userID = "bgadmin"; 
        string _password = "DB_PASSWORD_PLACEHOLDER"; 
        int _connectionFailedExeceptionNumber = -2146232060;

        public FrameDBConnection() { }
        public FrameDBConnection(string frame)
            : this()
        {
            // The returned clone is discarded. This instance keeps the parsed fields, or its
            // defaults when the frame does not match.
            HandleFrame(frame);
        }

        #region Serialization
        public string Name { get { return "DBConnection"; } }
        public string Version { get { return "1"; } }
        #endregion
        #region Propriedades
        public string DBName { get { return _name; } }
        public string ProviderName { get { return _providerName; } }
        public string Server { get { return _server; } }
        public string Database { get { return _database; } }
        public string UserID { get { return _userID; } }
        public string Password { get { return _password; } }
        public int ConnectionFailedExeceptionNumber
        {
            get { return _connectionFailedExeceptionNumber; }
        }
        /// <summary>
        /// Built from server, database, user and password only; DBName, ProviderName and the
        /// integer are not part of it.
        /// </summary>
        public string ConnectionString
        {
            get
            {
                return "server=" + _server + ";database=" + _database + ";User ID=" + _userID + ";Password=" + _password;
            }
        }
        #endregion
        #region Métodos
        public override object HandleFrame(string frame)
        {
            if (Frm.Extract(ref frame) != Name)
                return null;
            if (Frm.Extract(ref frame) != Version)
                return null;
            _name = Frm.ToStr(ref frame);
            _providerName = Frm.ToStr(ref frame);
            _server = Frm.ToStr(ref frame);
            _database = Frm.ToStr(ref frame);
            _userID = Frm.ToStr(ref frame);
            _password = Frm.ToStr(ref frame);
            _connectionFailedExeceptionNumber = Frm.ToInt(ref frame);

            return this.MemberwiseClone();
        }
        /// <summary>
        /// The order here must stay the same as in HandleFrame, which reads the text field by
        /// field.
        /// </summary>
        public override string ToFrame()
        {
            return
                Name + 
                '|' + Version +
                '|' + Frm.FromStr(_name) +
                '|' + Frm.FromStr(_providerName) +
                '|' + Frm.FromStr(_server) +
                '|' + Frm.FromStr(_database) +
                '|' + Frm.FromStr(_userID) +
                '|' + Frm.FromStr(_password) +
                '|' + Frm.FromInt(_connectionFailedExeceptionNumber);
        }
        #endregion
    }
}
