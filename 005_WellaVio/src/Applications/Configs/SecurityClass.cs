/*
 * The security counterpart of ParameterClass. It sends reads, saves and list initialisation to
 * static delegates set elsewhere, and while a delegate is unset each call does nothing or returns
 * an empty string for reads. Its scoped save takes a computer and an operator and uses a delegate
 * of its own. The overload scoped by application does nothing.
 */
using WellaVio.Types;
using WellaVio.Data;
using WellaVio.Applications.Infos;


namespace WellaVio.Applications.Configs
{
    public class SecurityClass : StandartParameterClass
    {        
        /// <summary>
        /// These statics are separate from ParameterClass's and must be assigned on their own.
        /// Declared here, each is one field shared by SecurityClass and all its subclasses, such as
        /// ListSecurity.
        /// </summary>
        public static InitListDelegate InitLista;
        public static GetPropertyDelegate GetProperty;
        public static SavePropertyDelegate SaveProperty;
        public static SavePropertyDelegateWithPostoAndApp SavePropertyWithPostoAndApp;
        public static SaveSecurityDelegateWithPostoAndApp SaveSecurityWithPostoAndApp;

        /// <summary>
        /// The parameterless form relies on the base class's parameterless constructor for its
        /// qualifier.
        /// </summary>
        public SecurityClass() { }
        public SecurityClass(QualifiedBy qualifier) : base(qualifier) { }

        public override void DoSaveProperty(string Key, string Value)
        {
            if (SaveProperty == null) return;
            SaveProperty(Key, Value);
        }

        public override void DoSaveProperty(string Key, IComputerBase Posto, IOperatorBase Op, string Value)
        {
            if (SaveSecurityWithPostoAndApp == null) return;
            SaveSecurityWithPostoAndApp(Key, Posto, Op, Value);
        }

        public override void InitList()
        {
            if (InitLista == null) return;
            InitLista();
        }

        public override string DoGetProperty(string Key)
        {
            return (GetProperty != null) ? GetProperty(Key) : "";
        }

        public override void DoSaveProperty(string Key, IComputerBase Posto, IApplicationBase App, string Value)
        {
        }
    }
}
