/*
 * Declares the callback signatures the configuration layer uses to initialise lists and to read
 * and save keyed properties and permissions, optionally scoped by computer, application or
 * operator. It also declares a type-to-instance factory and the root class of a permission tree.
 */
using System;
using WellaVio.Applications.Infos;

namespace WellaVio.Applications.Configs
{
    public enum QualifiedBy
    {
        Type,
        Name,
    }

    public delegate void InitListDelegate();
    public delegate string GetPropertyDelegate(string Key);
    public delegate void SavePropertyDelegate(string Key, string Value);
    public delegate void SavePropertyDelegateWithPostoAndApp(string Key, IComputerBase Posto, IApplicationBase App, string Value);
    public delegate void SaveSecurityDelegateWithPostoAndApp(string Key, IComputerBase Posto, IOperatorBase Op, string Value);
    public delegate object CreateInstanceDelegate(Type type);

    public class StandartSecurityClass
    {
        /// <summary>Root of an application's permission tree (bgConfigBase.CreateSecurity).</summary>
        public class bgSecurityClass : SecurityClass { }
    }
}
