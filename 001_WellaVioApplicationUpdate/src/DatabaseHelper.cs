namespace WellaVio.ApplicationUpdate
{

    public enum ConnectionState
    {
        KeepOpen,
        CloseOnExit
    }

    public enum Providers
    {
        SqlServer,
        OleDb,
        Oracle,
        ODBC,
        ConfigDefined
    }

}
