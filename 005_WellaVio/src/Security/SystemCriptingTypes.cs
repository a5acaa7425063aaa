/*
 * Lists the three cipher choices: DES, RC2 and Rijndael.
 */
namespace WellaVio.Security {
    public enum SystemCriptingTypes {
        DES,
        RC2,
        Rijndael,
    }
}
