/*
 * Describes list permissions as a security parameter group qualified by name. It has four flags
 * (new, edit, delete, view), and each starts true. Two read-only flags are derived from them.
 */
using WellaVio.Types;
using WellaVio.Data;

namespace WellaVio.Applications.Configs
{
    public class ListSecurity : SecurityClass
    {
        public ListSecurity() : base(QualifiedBy.Name) { }
        bool _New = true;
        bool _Edit = true;
        bool _Delete = true;
        bool _ReadOnly = true;

        /// <summary>
        /// The attribute text gives the description for each flag.
        /// </summary>
        [ParameterDescription("New")]
        public bool New
        {
            get { return _New; }
            set { _New = value; }
        }

        [ParameterDescription("Change")]
        public bool Edit
        {
            get { return _Edit; }
            set { _Edit = value; }
        }

        [ParameterDescription("Delete")]
        public bool Delete
        {
            get { return _Delete; }
            set { _Delete = value; }
        }

        [ParameterDescription("View")]
        public bool ReadOnly
        {
            get { return _ReadOnly; }
            set { _ReadOnly = value; }
        }

        /// <summary>
        /// CanView is true when either editing or viewing is allowed. With the defaults it is true.
        /// </summary>
        public bool CanView
        {
            get { return Edit || ReadOnly; }
        }

        /// <summary>
        /// AsReadOnly is true when editing is off or the view flag is set. With ReadOnly at its
        /// default of true, it stays true even while Edit is true.
        /// </summary>
        public bool AsReadOnly
        {
            get { return !Edit || ReadOnly; }
        }

        protected override string GetName()
        {
            return base.GetName();
        }
    }
}
