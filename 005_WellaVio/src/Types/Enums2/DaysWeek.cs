namespace WellaVio.Types.Enums2 {
    /// <summary>
    /// The numbering matches System.DayOfWeek, so casting between the two keeps the same day.
    /// </summary>
    public enum DaysWeek {
        Sunday = 0,
        Monday = 1,
        Tuesday = 2,
        Wednesday = 3,
        Thursday = 4,
        Friday = 5,
        Saturday = 6,
    }
}
