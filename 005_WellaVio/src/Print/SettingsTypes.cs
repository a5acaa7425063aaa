/*
 * Lists the print layout settings: Nenhum, ForceTicket or ForceA4.
 */
namespace WellaVio.Print {
    public enum SettingsTypes {
        Nenhum,
        ForceTicket,
        ForceA4,
    }
}
