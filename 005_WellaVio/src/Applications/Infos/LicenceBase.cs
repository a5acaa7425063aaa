/*
 * Licence identity with a name and a system id, both preset to the product defaults and
 * replaceable through their setters.
 */
namespace WellaVio.Applications.Infos
{
    public class LicenceBase : ILicenceBase
    {
        private string _name = "WellaVio";
        private string _sysID = "WELLAVIO";

        #region Properties

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string SysID
        {
            get { return _sysID; }
            set { _sysID = value; }
        }

        #endregion
    }
}
