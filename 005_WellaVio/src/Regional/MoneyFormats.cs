/*
 * Lists the three money format options: Before, After and Decimal.
 */
namespace WellaVio.Regional {
    public enum MoneyFormats {
        Before,
        After,
        Decimal,
    }
}
