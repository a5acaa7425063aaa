/*
 * Builds and reads an application-connection frame by hand with Frm instead of BaseFrame. It
 * carries host name, application type and result, followed by a nested FrameDBConnection and a
 * FrameUpdateServerConnection, each ended by '!'. HandleFrame reads the fields in the order
 * ToFrame writes them, consuming the text through the ref parameter, and fills the nested objects
 * from their own frames. Name and Version must match exactly.
 */
using System;
namespace WellaVio.Net.Frames
{
    public class FrameAppConnection : Frame
    {
        #region Transaction Members
        /// <summary>
        /// Result travels as its number through ResultAsInt, so existing values must keep their
        /// numbers on both ends.
        /// </summary>
        public enum Results { 
            none = 0,
            //Client Effects
            Request = 1,//Client request A database connection
            //Server Answer
            Ok = 2, 
            ServerUpdating = 10, //if the cliente connection is null and the server is 2 seconds away from updating 
            //Server Effects
            HostNotFound = 11, 
            AccessDenied = 12,
            ServerDead = 13,//Server is not Listening for connection request
            LicenceFail = 14 // if the Server WellaVio Licence is fail    
        }
        #endregion

        string _hostName = "";
        int _appTipo=0;
        Results _result = Results.Request;

        FrameDBConnection _dBconnection;
        FrameUpdateServerConnection _updateServerConnection;

        public FrameAppConnection( )
        {
        }

        #region Serialization
        private int ResultAsInt { get { return (int)Result; } }
        public string Name { get { return "AppConnection"; } }
        public string Version { get { return "2"; } }
        #endregion
        #region Ports
        /// <summary>
        /// Created on first access, so ToFrame never writes a null nested frame.
        /// </summary>
        public FrameDBConnection DBConnection
        {
            get
            {
                if(_dBconnection == null)
                    _dBconnection = new FrameDBConnection();
                return _dBconnection;
            }
        }
        public FrameUpdateServerConnection UpdateServerConnection
        {
            get
            {
                if (_updateServerConnection == null)
                    _updateServerConnection = new FrameUpdateServerConnection();
                return _updateServerConnection;
            }
        }
        #endregion

        #region Results
        public Results Result { get { return _result; } }
        public bool Ok { get { return _result == Results.Ok; } }
        #endregion

        #region all operations
        public override object HandleFrame(string frame)
        {
            if (Frm.Extract(ref frame) != Name)
                return null;
            // Unlike BaseFrame, any other version string, older or newer, rejects the frame.
            if (Frm.Extract(ref frame) != Version)
                return null;
            _hostName = Frm.ToStr(ref frame);
            _appTipo = Frm.ToInt(ref frame);
            _result = (Results)Frm.ToInt(ref frame);
            // Each nested frame is read up to the '!' that ToFrame appends after it.
            _dBconnection = new FrameDBConnection(Frm.ToStr(ref frame, '!'));
            _updateServerConnection = new FrameUpdateServerConnection(Frm.ToStr(ref frame, '!'));
            // The clone is shallow, so it shares the two nested objects with this instance.
            return this.MemberwiseClone();
        }
        public override string ToFrame()
        {
            return
                Name +
                '|' + Version +
                '|' + Frm.FromStr(_hostName) +
                '|' + Frm.FromInt(_appTipo) +
                '|' + Frm.FromInt(ResultAsInt) +
                '|' + DBConnection.ToFrame() + '!' +
                UpdateServerConnection.ToFrame() + '!';
        }
        #endregion
    }
}
