/*
 * Describes an action by ID, name, display name and CanRun value, with delete and update checks
 * and error reporting.
 */
namespace WellaVio.Security {
    public interface IAction {
        long ID { get; set; }
        string Name { get; set; }

        bool CanDelete();
        int CanRun { get; set; }

        bool CanUpdate();
        string DisplayName { get; }

        string ErrorMsg();
        bool NoError { get; }
    }
}
