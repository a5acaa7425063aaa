/*
 * Implements Security.IAction with fixed answers: it never allows deleting or updating, always
 * reports no error, and returns empty display and error texts.
 */
namespace WellaVio.Forms.NewForms
{
    public class DummyAction : Security.IAction
    {
        public long ID { get; set; }
        public bool CanDelete()
        {
            return false;
        }

        /// <summary>
        /// CanRun is an int, stored exactly as given, like ID and Name.
        /// </summary>
        public int CanRun { get; set; }

        public bool CanUpdate()
        {
            return false;
        }

        public string DisplayName  { get { return ""; } }

        public string ErrorMsg()
        {
            return "";
        }

        public bool NoError { get { return true; } }

        public string Name { get; set; }

        #region "Constructors"

        public DummyAction()
        {

        }
        #endregion
    }
}
