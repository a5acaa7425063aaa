namespace WellaVio.Licences
{
    /// <summary>The system an application belongs to; its name is registered in the database.</summary>
    public enum SystemTypes
    {
        NorlezoGestor,
    }
}
