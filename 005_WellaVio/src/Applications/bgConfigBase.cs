/*
 * Connects the static parameter and security hooks of ParameterClass and SecurityClass to lists
 * backed by the database, and reads settings from the application's config file. The constructor
 * first points each class's static delegates at this instance's methods and builds the lists. It
 * then calls the virtual Create methods, so subclasses can supply their own parameter and security
 * objects. Reading a missing key through the hooks stores a default, and writes update a matching
 * scoped entry or add a new one. Config-file access depends on NeedAppConfig, which is false
 * unless a subclass overrides it.
 */
using System;
using System.Collections.Generic;
using System.IO;

using WellaVio.Types;
using WellaVio.Applications.Configs;
using WellaVio.Applications.Infos;
using WellaVio.Net;
using WellaVio.Net.Frames;

namespace WellaVio.Applications
{
    public class bgConfigBase
    {
        /// <summary>
        /// Salt combined with the instance's Ppass when the stored database password is encrypted
        /// and decrypted.
        /// </summary>
        internal const string PasswordSalt = "SALT_PLACEHOLDER";

        // Parent
        private bgApplicationBase _app;

        // Security
        private Configs.StandartSecurityClass.bgSecurityClass _Security;
        private bgAppSecuritys _DbSecurity;

        // Parameters
        private ParameterClass _Params;
        private bgAppParams _DbParams;

        private bool _NeedAppConfig = false;

        #region CONSTRUTOR + 2 Propriedades

        /// <summary>
        /// Parameters are set up before security. Because the hooks are static, creating a second
        /// instance repoints them to the newer one.
        /// </summary>
        protected internal bgConfigBase(bgApplicationBase app)
        {
            _app = app;

            // Inits
            InitParameters();
            InitSecurity();
        }

        public bgApplicationBase App
        {
            get { return _app; }

        }
        #endregion

        #region CONTROLO DE SEGURANÇA

        private void InitSecurity()
        {

            //Interfaces
            SecurityClass.InitLista = new InitListDelegate(Security_InitLista);
            SecurityClass.GetProperty = new GetPropertyDelegate(Security_GetProperty);
            SecurityClass.SaveProperty = new SavePropertyDelegate(Security_SaveProperty);
            SecurityClass.SaveSecurityWithPostoAndApp = new SaveSecurityDelegateWithPostoAndApp(Security_SavePropertyList);
            _DbSecurity = new bgAppSecuritys(300000);

            // LoadSecurityList is handed to the list as its load callback; the base version
            // ignores the rows.
            _DbSecurity.OnLoadList = new AutoRefreshList<bgAppSecurity>.EventLoadList(LoadSecurityList);

            // Create class Security
            _Security = CreateSecurity();

        }

        public Configs.StandartSecurityClass.bgSecurityClass Security
        {
            get { return _Security; }
        }

        /// <summary>
        /// Returns null here, so Security stays null unless a subclass overrides this.
        /// </summary>
        protected virtual Configs.StandartSecurityClass.bgSecurityClass CreateSecurity()
        {
            return null;
        }

        private void Security_InitLista()
        {
            _DbSecurity.InitList();
        }

        /// <summary>
        /// A missing key is saved with value "0" as an entry with no computer or operator, and "0"
        /// is returned.
        /// </summary>
        private string Security_GetProperty(string Key)
        {
            bgAppSecurity security = _DbSecurity.Get(Key);
            if (security != null)
                return security.AsString;
            else
            {
                Security_SaveProperty(Key, "0");
                return "0";
            }

        }
        protected virtual void Security_SaveProperty(string Key, string Value)
        {

            Security_SavePropertyList(Key, null, null, Value);

        }
        /// <summary>
        /// An entry from Get is updated in place only when its computer and operator IDs equal the
        /// requested ones, with null counting as ID 0. Otherwise a new entry scoped to that
        /// computer and operator is added. Example: if Get returns an unscoped entry for a request
        /// with computer ID 7, 0 is compared with 7, so a new entry for computer 7 is added and the
        /// unscoped one keeps its value.
        /// </summary>
        public virtual void Security_SavePropertyList(string Key, IComputerBase computer, IOperatorBase Op, string Value)
        {
            bgAppSecurity securityB = _DbSecurity.Get(Key, computer, null, Op);

            if (securityB != null && (securityB.Computer?.ID ?? 0) == (computer?.ID ?? 0) && (securityB.Operator?.ID ?? 0) == (Op?.ID ?? 0))
                _DbSecurity.Get(Key, computer, null, Op).Value = Value;
            else
                _DbSecurity.Add(Key, computer, Op, Value);
        }
        protected virtual void LoadSecurityList(List<bgAppSecurity> Parameters)
        {

        }

        #endregion

        #region CONTROLO DE PARAMETROS
        /// <summary>
        /// Public, so calling it again reassigns the static hooks and replaces the parameter list
        /// and the Params object.
        /// </summary>
        public void InitParameters()
        {

            //Interfaces
            ParameterClass.InitLista = new InitListDelegate(Parameters_InitLista);
            ParameterClass.GetProperty = new GetPropertyDelegate(Parameters_GetProperty);
            ParameterClass.SaveProperty = new SavePropertyDelegate(Parameters_SaveProperty);
            ParameterClass.SavePropertyWithPostoAndApp = new SavePropertyDelegateWithPostoAndApp(Parameters_SavePropertyList);

            _DbParams = new bgAppParams(300000);
            _DbParams.OnLoadList = new AutoRefreshList<bgAppParam>.EventLoadList(LoadParameterList);

            // Create class Parameters
            _Params = CreateParameters();
        }

        public ParameterClass Params
        {
            get { return _Params; }
        }

        /// <summary>
        /// Unlike CreateSecurity, this returns a real ParameterClass, so Params is set even without
        /// an override.
        /// </summary>
        public virtual ParameterClass CreateParameters()
        {
            return new ParameterClass();
        }

        private void Parameters_InitLista()
        {
            _DbParams.InitList();
        }

        /// <summary>
        /// A missing key yields "". When there is also no unscoped entry, "" is saved so the key
        /// exists for later reads.
        /// </summary>
        private string Parameters_GetProperty(string Key)
        {
            bgAppParam param = _DbParams.Get(Key);
            if (param != null)
                return param.AsString;
            else
            {
                if (_DbParams.Get(Key,null,null,null) == null)
                    Parameters_SaveProperty(Key, "");
                return "";
            }
        }

        /// <summary>
        /// A scoped read with no default: nothing is saved when the key is absent.
        /// </summary>
        public virtual string Parameters_GetProperty(string Key, IComputerBase computer, IApplicationBase app)
        {
            bgAppParam param = _DbParams.Get(Key, computer, app, null);
            if (param != null)
                return param.AsString;
            else

                return "";
        }
        /// <summary>
        /// Uses the same match-or-add rule as Security_SavePropertyList, comparing computer and
        /// application IDs with null counting as 0.
        /// </summary>
        public void Parameters_SavePropertyList(string Key, IComputerBase computer, IApplicationBase app, string Value)
        {
            bgAppParam paramPosto = _DbParams.Get(Key, computer, app, null);

            if (paramPosto != null && (paramPosto.Computer?.ID ?? 0) == (computer?.ID ?? 0) && (paramPosto.Application?.ID ?? 0) == (app?.ID ?? 0))
                _DbParams.Get(Key, computer, app, null).Value = Value;
            else
                _DbParams.Add(Key, computer, app, null, Value);
        }

        public List<bgAppParam> Parameters_GetAll()
        {
            return _DbParams.GetAllBDParams();
        }
        public List<bgAppSecurity> Security_GetAll()
        {
            return _DbSecurity.GetAllBDSecurities();
        }
        /// <summary>
        /// Updates the entry that Get(Key) finds in place, or adds an unscoped one with the value.
        /// </summary>
        protected virtual void Parameters_SaveProperty(string Key, string Value)
        {
            bgAppParam p = _DbParams.Get(Key);
            if (p == null) _DbParams.Add(Key, null, null, null, Value);
            else p.Value = Value;
        }
        protected virtual void LoadParameterList(List<bgAppParam> Parameters)
        {
        }
        #endregion

        internal void Start() { }

        internal void Stop() { }
        /// <summary>
        /// Applies only to apps that implement IbgAppConfig and are not consoles. If the process
        /// config file is missing, it is created and the application is restarted.
        /// </summary>
        internal void TestAppConfig()
        {
            if (_app is IbgConsole)
                return;

            if (!(_app is IbgAppConfig))
                return;

            // Progress is shown only when a splash form exists.
            if (_app is IbgAppForms && bgApplicationBase.Instance.SplashForm != null)
                bgApplicationBase.RaiseProgress("Loading settings ...");
            string file = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
            if (File.Exists(file))
                return;

            _app.DoCreateAppConfig(file);

            _app.DoRestart();
        }
        public virtual bool NeedAppConfig
        {
            get { return _NeedAppConfig; }
        }
        /// <summary>
        /// Get a Value from appConfig 
        /// </summary>
        /// <typeparam name="T">the variable type</typeparam>
        /// <param name="Key">the value7s key name</param>
        /// <returns></returns>
        public T GetValueFromAppConfig<T>(string Key) where T : IConvertible
        {
            // Returns default(T) when NeedAppConfig is false, the value is empty, or conversion
            // throws. For example, "42" read as int gives 42, and "abc" read as int gives 0.
            string valor;

            try
            {
                if (!NeedAppConfig)
                    return default(T);

                valor = AppConfig.GetAppConfig(Key);

                return string.IsNullOrEmpty(valor) ? default(T) : (T)Convert.ChangeType(valor, typeof(T));
            }
            catch
            {
                return default(T);
            }
        }
        /// <summary>
        /// Get a Value from appConfig 
        /// </summary>
        /// <param name="Key">the value Key name</param>
        /// <returns></returns>
        public string GetValueFromAppConfig(string Key)
        {
            if (NeedAppConfig)
                return AppConfig.GetAppConfig(Key);
            else
                return "";
        }


        /// <summary>
        /// Set a Value in appConfig 
        /// </summary>
        /// <param name="Key">the value Key name</param>
        /// <returns></returns>
        public bool SetValueFromAppConfig(string Key, string valor)
        {
            // Returns false and writes nothing when NeedAppConfig is false; otherwise it returns
            // whatever AddOrUpdateAppSettings reports.
            if (NeedAppConfig)
            {
                return AppConfig.AddOrUpdateAppSettings(Key, valor);
            }
            else
                return false;
        }


        public DBConnectionStringResponse GetConnectionFromAppConfig(String Name)
        {
            // A password that CheckEncript does not accept is encrypted and written back, then
            // decrypted for the connection. With DBClass set to "RGPD", the stored value is
            // decrypted as it is, without that check.
            string pass = GetValueFromAppConfig("DBPassword");
            string DBClass = GetValueFromAppConfig("DBClass");

            //Grava a Pass Enctriptada
            if ((string.IsNullOrEmpty(DBClass) || DBClass != "RGPD") && !WellaVio.Business.SecurityRGPD.CheckEncript(pass, bgApplicationBase.Instance.Ppass, PasswordSalt))
            {
                pass = WellaVio.Business.SecurityRGPD.EncryptData(pass, bgApplicationBase.Instance.Ppass, PasswordSalt, "SHA1", 2, 256);
                // Writes through AppConfig directly, without the NeedAppConfig check that
                // SetValueFromAppConfig applies.
                AppConfig.AddOrUpdateAppSettings("DBPassword", pass);
            }

            //Desincriptar
            string item = WellaVio.Business.SecurityRGPD.DecryptData(pass, bgApplicationBase.Instance.Ppass, PasswordSalt, "SHA1", 2, 256);

            // Server, database and user come through GetValueFromAppConfig, so they are empty
            // strings when NeedAppConfig is false.
            return new DBConnectionStringResponse(Name, GetValueFromAppConfig("DBserver"), GetValueFromAppConfig("DBdatabase"), GetValueFromAppConfig("DBUserID"), item);
        }
    }

}
