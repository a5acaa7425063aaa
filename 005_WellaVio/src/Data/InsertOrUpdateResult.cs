/*
 * Carries the outcome of a save: an ID, an error message and an Ok flag. It is built either from
 * explicit values or from an entity that reports its own errors.
 */
namespace WellaVio.Data
{
    public class InsertOrUpdateResult
    {
        long _ID;
        string _ErrorMessage;
        bool _Ok;
        public InsertOrUpdateResult() { }
        public InsertOrUpdateResult(long ID, string errorMessage, bool ok)
        {
            _ID = ID;
            _ErrorMessage = errorMessage;
            _Ok = ok;
        }
        public InsertOrUpdateResult(IEntityWithErrors entity)
        {
            _ID = entity.ID;
            _ErrorMessage = entity.ErrorMsg();
            // Ok needs both no error and a nonzero ID, so an error-free entity whose ID is still 0
            // counts as failed.
            _Ok = entity.NoError && entity.ID != 0;
        }
        public static InsertOrUpdateResult New(IEntityWithErrors entity)
        {
            return new InsertOrUpdateResult(entity);
        }
        public static InsertOrUpdateResult Erro(string Message)
        {
            return new InsertOrUpdateResult(0, Message, false);
        }

        public long ID { get { return _ID; } set { _ID = value; } }
        public string ErrorMessage { get { return _ErrorMessage; } set { _ErrorMessage = value; } }
        public bool Ok { get { return _Ok; } set { _Ok = value; } }
    }
}
