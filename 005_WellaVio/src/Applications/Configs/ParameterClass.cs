/*
 * Sends parameter reads, saves and list initialisation to static delegates that other code
 * assigns, so the storage is plugged in from outside. While a delegate is unset, each call does
 * nothing, and reads return an empty string. The overload scoped by computer and operator does
 * nothing here.
 */
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.SqlClient;
using WellaVio.Types;
using WellaVio.Data;
using System.Windows.Forms;
using WellaVio.Applications.Infos;
using WellaVio.Applications.Hard;

namespace WellaVio.Applications.Configs
{
    public class ParameterClass : StandartParameterClass
    {
        public ParameterClass() : base(QualifiedBy.Name) { }

        /// <summary>
        /// These fields are static, so one set is shared by every instance. They must be assigned
        /// before the first read or save takes effect.
        /// </summary>
        public static InitListDelegate InitLista;
        public static GetPropertyDelegate GetProperty;
        public static SavePropertyDelegate SaveProperty;
        public static SavePropertyDelegateWithPostoAndApp SavePropertyWithPostoAndApp;

        public override void DoSaveProperty(string Key, IComputerBase Posto, IApplicationBase App, string Value)
        {
            if (SavePropertyWithPostoAndApp == null) return;
            SavePropertyWithPostoAndApp(Key, Posto, App, Value);
        }

        public override string DoGetProperty(string Key)
        {
            return (GetProperty != null) ? GetProperty(Key) : "";
        }

        public override void InitList()
        {
            if (InitLista == null) return;
            InitLista();
        }

        public override void DoSaveProperty(string Key, string Value)
        {
            if (SaveProperty == null) return;
            SaveProperty(Key, Value);
        }

        public override void DoSaveProperty(string Key, IComputerBase Posto, IOperatorBase Op, string Value)
        {
        }
    }
}
