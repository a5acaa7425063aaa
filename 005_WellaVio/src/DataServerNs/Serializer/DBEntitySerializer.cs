namespace DataServerNs.Serializer
{
    /// <summary>
    /// Summary description for DBEntitySerializer.
    /// </summary>
    public class DBEntitySerializer<T>
    {
        public DBEntitySerializer() {}
    }
}
