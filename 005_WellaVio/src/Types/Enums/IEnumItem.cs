namespace WellaVio.Types.Enums
{
    /// <summary>One enum member as a name and its value (EnumData, combo boxes).</summary>
    public interface IEnumItem
    {
        string Name { get; }
        int Value { get; }
    }
}
