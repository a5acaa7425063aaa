namespace WellaVio.Types.Enums2 {
    /// <summary>
    /// Select is -1000, so the default value zero is Product.
    /// </summary>
    public enum ImageTypes {
        Select = -1000,

        Product = 0,
        User = 1,

        Portal = 2,
    }
}
