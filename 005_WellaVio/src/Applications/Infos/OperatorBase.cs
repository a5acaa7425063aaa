/*
 * Settable record of an operator's id and name; the name starts empty, so it never reads as null.
 */
namespace WellaVio.Applications.Infos
{
    public class OperatorBase : IOperatorBase, IParamValue
    {
        private long _ID;
        private string _name = "";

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

        #endregion
    }
}
