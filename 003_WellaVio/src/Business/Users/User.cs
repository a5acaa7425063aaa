using System;
using System.Collections.Generic;
using WellaVio.Data;
using WellaVio.Norlezo.Business;
using WellaVio.Strings;

namespace WellaVio.Business.Users
{
    /// <summary>
    /// A person who logs in: login name, name, password and PIN (kept as bgConv.EncodePasswords
    /// gives them) and when each was last changed. Procedures User_*.
    /// </summary>
    public class User : DBEntityBase<NorlezoDB>
    {
        public User(NorlezoDB db) : base(db) { }

        protected override void SpNames(string TypeName) => base.SpNames(nameof(User));

        public override long ID { get; set; }
        public string Login { get; set; } = "";
        public string Name { get; set; } = "";
        public string Password { get; set; } = "";
        public DateTime DataAlteracaoPassword { get; set; }
        public string Pin { get; set; } = "";
        public DateTime DataAlteracaoPin { get; set; }
        public override Deleteds deleted { get; set; }

        /// <summary>
        /// Why a new password (or PIN) is refused, null when it is accepted: the repetition
        /// differs, or it is shorter than minLength.
        /// </summary>
        public static string PasswordError(string password, string repeat, int minLength)
        {
            if (password != repeat) return bgResources.ThePasswordAndTheRepetitionDoNotMatch;
            return password.Length < minLength ? string.Format("The password must have at least {0} characters", minLength) : null;
        }

        public bool CheckPassword(string password) => Password == bgConv.EncodePasswords(password);

        /// <summary>
        /// Stores a new password, changed now.
        /// </summary>
        public bool SetPassword(string password)
        {
            Password = bgConv.EncodePasswords(password);
            DataAlteracaoPassword = NorlezoAppBase.Now;
            return Update();
        }

        /// <summary>
        /// Stores a new PIN, changed now.
        /// </summary>
        public bool SetPin(string pin)
        {
            Pin = bgConv.EncodePasswords(pin);
            DataAlteracaoPin = NorlezoAppBase.Now;
            return Update();
        }

        /// <summary>
        /// Loads the user, not deleted, with this login name.
        /// </summary>
        public bool SelectByLogin(string login)
        {
            IbgDataReader dr = db.ExecuteReader("User_SelectByLogin", login);
            try
            {
                return dr.Read() && InitFromReader(dr);
            }
            finally
            {
                db.Close(dr);
            }
        }

        protected override bool InitFromReader(IbgDataReader dr)
        {
            ID = dr.GetInt64(dr.GetOrdinal("ID"));
            Login = dr.GetString(dr.GetOrdinal("Login"));
            Name = dr.GetString(dr.GetOrdinal("Name"));
            Password = dr.GetString(dr.GetOrdinal("Password"));
            DataAlteracaoPassword = dr.GetDateTime(dr.GetOrdinal("DataAlteracaoPassword"));
            Pin = dr.GetString(dr.GetOrdinal("Pin"));
            DataAlteracaoPin = dr.GetDateTime(dr.GetOrdinal("DataAlteracaoPin"));
            deleted = (Deleteds)dr.GetInt32(dr.GetOrdinal("deleted"));
            return true;
        }

        protected override void FillProperties(List<string> propriedades)
        {
            propriedades.AddRange(new[] { "Login", "Name", "Password", "DataAlteracaoPassword", "Pin", "DataAlteracaoPin", "deleted" });
        }

        protected override void FillParametersInsert(List<object> Parameters)
        {
            Parameters.AddRange(new[] { Login, Name, Password, GetValidDateTime(DataAlteracaoPassword), Pin, GetValidDateTime(DataAlteracaoPin), (int)deleted });
        }

        protected override void FillParametersUpdate(List<object> Parameters)
        {
            Parameters.Add(ID);
            FillParametersInsert(Parameters);
        }

        public override bool CanUpdate() => !string.IsNullOrEmpty(Login);
        public override bool CanDelete() => ID != 0;
        public override string ErrorMsg() => CanUpdate() ? "" : "Login";
        public override bool NoError => CanUpdate();
        public override string DisplayName => Name;
        public override IDBEntityListBase GetListInstance() => new UserList(Database);
    }

    /// <summary>
    /// Gives the list procedures their prefix: UserList`1 names User_SelectAll.
    /// </summary>
    public abstract class UserList<T> : DBEntityListBase<T, NorlezoDB> where T : User
    {
        protected UserList(NorlezoDB db) : base(db) { }
    }

    public class UserList : UserList<User>
    {
        public UserList(NorlezoDB db) : base(db) { }

        protected override User CreateItem(NorlezoDB database) => new User(database);
    }
}
