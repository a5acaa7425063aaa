namespace WellaVio.Types.Enums2 {
    /// <summary>
    /// Valid is zero, so it is the default value.
    /// </summary>
    public enum AccessValidation {
        Valid,
        Invalid,
    }
}
