/*
 * Settable record of a computer's id, name and IP. Name and IP start as null, not as empty
 * strings.
 */
namespace WellaVio.Applications.Infos
{
    public class ComputerBase : IComputerBase, IParamValue
    {
        private long _ID;
        private string _name;
        private string _IP;

        #region Properties

        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string IP
        {
            get { return _IP; }
            set { _IP = value; }
        }
        #endregion
    }
}
