namespace WellaVio.Types.Enums {
    /// <summary>
    /// Lists the service kinds, each numbered from zero in declared order.
    /// </summary>
    public enum Services {
        NORLEZOSerever,
        Application,
        Access,
        Can,
        HardwareServer,
        SmartAddons,
    }
}
