/*
 * Gives access to an application's computer, operator, licence, entity and application records,
 * plus facts about the running executable. Each record is created on first read by a protected
 * virtual factory, so a subclass overrides that factory to supply its own type. The result is
 * cached until a setter replaces it. The executable's path, name, folder and version all come from
 * the entry assembly's location, which is read once and cached.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;

using WellaVio.Applications;

namespace WellaVio.Applications.Infos
{
    public class bgAplicationInfo
    {
        // Pontos:
        // - Permite o acesso aos dados de uma aplicação
        private IComputerBase _computer;
        private IOperatorBase _operator;
        private ILicenceBase _Licence;
        private IEntityBase _EntityBase;
        private IApplicationBase _application;
        private string _ComputerName = "";

        protected bgApplicationBase _app;

        protected internal bgAplicationInfo(bgApplicationBase app)
        {
            _app = app;
        }

        public string Version
        {
            get
            {
                return GetExeVersion();
            }
        }
        /// <summary>
        /// Assigning null makes the next read call GetComputer again; the same holds for Operator,
        /// Licenca and EntityBase.
        /// </summary>
        public IComputerBase Computer
        {

            get
            {
                if (_computer == null)
                    _computer = GetComputer();

                return _computer;
            }
            set
            {
                _computer = value;
            }
        }
        /// <summary>
        /// The host name is cached only once it is non-empty. If Dns.GetHostName throws, an empty
        /// string is returned and the lookup is retried on the next read.
        /// </summary>
        public string ComputerName
        {
            get
            {
                if (!string.IsNullOrEmpty(_ComputerName))
                    return _ComputerName;

                try
                {
                    _ComputerName = Dns.GetHostName();
                }
                catch (Exception)
                {

                }
                return _ComputerName;
            }
        }

        protected virtual IComputerBase GetComputer()
        {
            return new ComputerBase();
        }

        public IOperatorBase Operator
        {
            get
            {
                if (_operator == null)
                    _operator = GetOperator();

                return _operator;
            }
            set
            {
                _operator = value;
            }
        }

        protected virtual IOperatorBase GetOperator()
        {
            return new OperatorBase();
        }

        public ILicenceBase Licenca
        {
            get
            {
                if (_Licence == null)
                    _Licence = GetLicenca();

                return _Licence;
            }
            set
            {
                _Licence = value;
            }
        }

        protected virtual ILicenceBase GetLicenca()
        {
            return new LicenceBase();
        }

        public IEntityBase EntityBase
        {
            get
            {
                if (_EntityBase == null)
                    _EntityBase = GetEntidadeBase();

                return _EntityBase;
            }
            set
            {
                _EntityBase = value;
            }
        }

        protected virtual IEntityBase GetEntidadeBase()
        {
            return new EntityBase();
        }


        /// <summary>
        /// Has no setter, so the instance from GetApplication stays for the object's life.
        /// </summary>
        public IApplicationBase Application
        {
            get
            {
                if (_application == null)
                    _application = GetApplication();

                return _application;
            }
        }

        protected virtual IApplicationBase GetApplication()
        {
            return new ApplicationBase();
        }

        #region Aplication Methods

        private string _AssemblyLocation = null;

        /// <summary>
        /// If reading the entry assembly's location throws, "./" is cached instead, so later calls
        /// do not retry.
        /// </summary>
        public string GetExeCompletePath()
        {
            if (_AssemblyLocation == null)
            {
                try
                {
                    _AssemblyLocation = Assembly.GetEntryAssembly().Location;
                }
                catch
                {
                    _AssemblyLocation = "./";
                }
            }
            return _AssemblyLocation;
        }

        /// <summary>
        /// An empty path is passed back as is; otherwise the folder is returned, e.g.
        /// C:\App\run.exe gives C:\App.
        /// </summary>
        public string GetExeFolder()
        {
            string path = GetExeCompletePath();
            if (string.IsNullOrEmpty(path))
                return path;
            return Path.GetDirectoryName(path);
        }
        public string GetExeName()
        {
            return Path.GetFileNameWithoutExtension(GetExeCompletePath());
        }

        public string GetExeFileName()
        {
            return Path.GetFileName(GetExeCompletePath());
        }

        /// <summary>
        /// Version calls this on every read, so the file's version resource is read again each
        /// time. Any exception is turned into an empty string.
        /// </summary>
        public string GetExeVersion()
        {
            try
            {
                return FileVersionInfo.GetVersionInfo(GetExeCompletePath()).ProductVersion;
            }
            catch
            {
                return "";
            }
        }

        #endregion
    }
}
