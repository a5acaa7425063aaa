/*
 * Immutable record of a device's IP, port and integer type. Both constructors are private, so
 * instances come only from Create, and no property has a setter. Values are stored as given, the
 * port as a string, without checks.
 */
namespace WellaVio.Net
{
    // Network address and type of a hardware device
    public class HardwareInfo
    {
        private string _ip;
        private string _port;
        private int _type;

        private HardwareInfo()
        {
        }

        private HardwareInfo(string ip, string port, int tipo) : this()
        {
            _ip = ip;
            _port = port;
            _type = tipo;
        }

        public string Ip
        {
            get { return _ip; }
        }

        public string Port
        {
            get { return _port; }
        }

        public int Type
        {
            get { return _type; }
        }

        public static HardwareInfo Create(string ip, string port, int tipo)
        {
            return new HardwareInfo(ip, port, tipo);
        }
    }
}
