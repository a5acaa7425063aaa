namespace WellaVio.Security {

    /// <summary>
    /// Describes an action bound to a profile, exposing the underlying IAction and its name and
    /// description, with update and delete checks and error reporting.
    /// </summary>
    public interface IProfileAction {
        IAction Action { get; }

        string ActionName { get; }

        bool CanDelete();

        bool CanUpdate();

        string Description { get; }

        string DisplayName { get; }

        string ErrorMsg();

        bool NoError { get; }
    }
}
