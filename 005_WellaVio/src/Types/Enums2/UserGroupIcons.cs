namespace WellaVio.Types.Enums2 {
    public enum UserGroupIcons {
        /// <summary>
        /// Icons are zero-based, so each icon's number is its value plus one; for example, Icon10
        /// is 9.
        /// </summary>
        Icon1 = 0,
        Icon2 = 1,
        Icon3 = 2,
        Icon4 = 3,
        Icon5 = 4,
        Icon6 = 5,
        Icon7 = 6,
        Icon8 = 7,
        Icon9 = 8,
        Icon10 = 9,
    }
}
