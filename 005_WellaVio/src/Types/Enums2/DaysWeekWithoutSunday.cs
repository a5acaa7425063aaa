namespace WellaVio.Types.Enums2 {
    /// <summary>
    /// Uses the same numbering as DaysWeek without Sunday, so zero is not a named member.
    /// </summary>
    public enum DaysWeekWithoutSunday {
        Monday = 1,
        Tuesday = 2,
        Wednesday = 3,
        Thursday = 4,
        Friday = 5,
        Saturday = 6,
    }
}
