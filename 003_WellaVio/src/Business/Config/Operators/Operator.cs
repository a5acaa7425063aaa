/*
 * Maps one Operator row: InitFromReader fills the fields from a reader, FillProperties and the
 * FillParameters methods give the column names and values for saving, and SpNames fixes the
 * procedure prefix. The User property loads the linked user from UserID on first read and caches
 * it in _user, which ClearPointers empties; SelectByUser fills the row and the cache together.
 */
using System.Collections.Generic;
using WellaVio.Applications.Infos;
using WellaVio.Business.Users;
using WellaVio.Data;
using WellaVio.Norlezo.Business;

namespace WellaVio.Business.Config.Operators
{
    /// <summary>
    /// A user as operator of the application, the one Info.Operator holds after the login.
    /// PostoFilterActive restricts the operator to chosen terminals. Procedures Operator_*.
    /// </summary>
    public class Operator : DBEntityBase<NorlezoDB>, IOperatorBase
    {
        private User _user;

        public Operator(NorlezoDB db) : base(db) { }

        /// <summary>
        /// Always the Operator prefix, whatever TypeName is passed.
        /// </summary>
        protected override void SpNames(string TypeName) => base.SpNames(nameof(Operator));

        public override long ID { get; set; }
        public long UserID { get; set; }
        public bool PostoFilterActive { get; set; }
        public override Deleteds deleted { get; set; }

        public User User
        {
            get
            {
                // Loads once per cache: UserID 0 gives null, and a failed Select leaves _user null
                // so the next read tries again.
                if (_user == null && UserID != 0)
                {
                    User u = new User(Database);
                    if (u.Select(UserID)) _user = u;
                }
                return _user;
            }
            set
            {
                _user = value;
                // Null clears the link to UserID 0, so CanUpdate then refuses saving.
                UserID = value == null ? 0 : value.ID;
            }
        }

        public string Name => User == null ? "" : User.Name;

        /// <summary>
        /// Loads the operator, not deleted, of this user.
        /// </summary>
        public bool SelectByUser(User user)
        {
            IbgDataReader dr = db.ExecuteReader("Operator_SelectByUser", user.ID);
            try
            {
                // The reader is closed in finally on every path; _user is cached only after a row
                // was read.
                if (!dr.Read() || !InitFromReader(dr)) return false;
            }
            finally
            {
                db.Close(dr);
            }
            _user = user;
            return true;
        }

        protected override void ClearPointers() => _user = null;

        protected override bool InitFromReader(IbgDataReader dr)
        {
            ID = dr.GetInt64(dr.GetOrdinal("ID"));
            UserID = dr.GetInt64(dr.GetOrdinal("UserID"));
            PostoFilterActive = dr.GetBoolean(dr.GetOrdinal("PostoFilterActive"));
            deleted = (Deleteds)dr.GetInt32(dr.GetOrdinal("deleted"));
            return true;
        }

        protected override void FillProperties(List<string> propriedades)
        {
            propriedades.AddRange(new[] { "UserID", "PostoFilterActive", "deleted" });
        }

        protected override void FillParametersInsert(List<object> Parameters)
        {
            // Same order as FillProperties; deleted goes as its int value.
            Parameters.AddRange(new object[] { UserID, PostoFilterActive, (int)deleted });
        }

        protected override void FillParametersUpdate(List<object> Parameters)
        {
            // ID leads, then the insert values.
            Parameters.Add(ID);
            FillParametersInsert(Parameters);
        }

        /// <summary>
        /// No linked user means no save, and ErrorMsg then names User.
        /// </summary>
        public override bool CanUpdate() => UserID != 0;
        public override bool CanDelete() => ID != 0;
        public override string ErrorMsg() => CanUpdate() ? "" : "User";
        public override bool NoError => CanUpdate();
        public override string DisplayName => Name;
        public override IDBEntityListBase GetListInstance() => null;
    }
}
