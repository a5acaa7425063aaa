namespace WellaVio.Types.Enums2 {
    /// <summary>
    /// Two access kinds, with Normal at zero as the default value.
    /// </summary>
    public enum AccessType2 {
        Normal = 0,
        Special = 1,
    }
}
