/*
 * Settable record of an entity's id, name, database name and two plan references. The references
 * and the id start at 0, and the name and database name start as empty strings rather than null,
 * so they can be read before any setter runs.
 */
namespace WellaVio.Applications.Infos
{
    public class EntityBase : IEntityBase, IParamValue
    {
        private long _ID;
        private string _name = "";
        private long _refPlanoContrapartidaPrincipal;
        private long _refPlanoContrapartida;
        private string _DatabaseName = "";


        #region Properties

        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public long refPlanoContrapartidaPrincipal
        {
            get { return _refPlanoContrapartidaPrincipal; }
            set { _refPlanoContrapartidaPrincipal = value; }
        }

        public long refPlanoContrapartida
        {
            get { return _refPlanoContrapartida; }
            set { _refPlanoContrapartida = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string DatabaseName
        {
            get { return _DatabaseName; }
            set { _DatabaseName = value; }
        }

        #endregion
    }
}
