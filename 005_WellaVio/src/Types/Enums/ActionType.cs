namespace WellaVio.Types.Enums {
    /// <summary>
    /// Action levels are powers of ten from View to Execute, with Denied at zero as the default
    /// value.
    /// </summary>
    public enum ActionType {
        Denied = 0,
        View = 10,
        Edit = 100,
        Create = 1000,
        Delete = 10000,
        Custom = 100000,
        Command = 1000000,
        Execute = 10000000,
    }
}
