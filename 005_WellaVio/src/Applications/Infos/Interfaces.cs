/*
 * Read-only descriptions of the computer, operator, application, entity and licence that stored
 * values are scoped by; all except the licence carry IParamValue's ID.
 */
namespace WellaVio.Applications.Infos
{
    /// <summary>A scope of a stored parameter; ID 0 means any.</summary>
    public interface IParamValue
    {
        long ID { get; }
    }

    public interface IComputerBase : IParamValue
    {
        string Name { get; }
        string IP { get; }
    }

    public interface IOperatorBase : IParamValue
    {
        string Name { get; }
    }

    public interface IApplicationBase : IParamValue
    {
        string Name { get; }
        /// <summary>
        /// NorlezoInfo fills both ID and Type from the application's Aplicacao value.
        /// </summary>
        int Type { get; }
        string Version { get; }
    }

    public interface IEntityBase : IParamValue
    {
        string Name { get; }
        string DatabaseName { get; }
    }

    public interface ILicenceBase
    {
        string Name { get; }
        string SysID { get; }
    }
}
