namespace WellaVio.Types.Enums2 {
    /// <summary>
    /// Every named value is negative, so the default zero is not a member.
    /// </summary>
    public enum UserGroupTypes {
        Select = -1000,

        Operator = -9,
        Other = -8,
    }
}
