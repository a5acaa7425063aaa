namespace WellaVio.Types.Enums2 {
    /// <summary>
    /// Select is -1, so the default value zero is Female.
    /// </summary>
    public enum Genders {
        Select = -1,

        Female = 0,
        Male = 1,
    }
}
