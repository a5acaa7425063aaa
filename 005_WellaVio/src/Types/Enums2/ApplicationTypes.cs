namespace WellaVio.Types.Enums2 {
    /// <summary>
    /// Values leave gaps at 7 to 9, 11 to 12 and 15 to 34, so code must not assume every integer in
    /// the range is a member; Select sits far below the rest at -1000.
    /// </summary>
    public enum ApplicationTypes {
        Select = -1000,

        General = 0,
        Gestor = 1,
        MultiFunctionEntertainment = 2,
        PasswordsRememberer = 3,
        SynonymousChecker = 4,
        RandomNumberGenerator = 5,
        Whackun = 6,

        DataServer = 10,

        Web = 13,
        Zenealth = 14,

        WithoutLicense = 35,

        NorlezoPorteiro = 36,
        NorlezoRefeitorio = 37,
        Pos = 38,
    }
}
