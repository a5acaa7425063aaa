namespace WellaVio.Types.Enums2 {
    /// <summary>
    /// Access states use signed values, and undefined at zero is the default.
    /// </summary>
    public enum AccessTypes {
        Didnt_leave = -9,
        Touggle = -5,
        Identification = -2,
        Not_New = -1,
        undefined = 0,
        New = 1,
        Missing = 3,
        Again = 9,
    }
}
