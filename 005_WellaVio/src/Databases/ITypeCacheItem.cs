namespace WellaVio.Databases
{
    /// <summary>The per-type column cache an entity reads its values through.</summary>
    public interface ITypeCacheItem
    {
        int GetFieldIndex(string name);
    }
}
