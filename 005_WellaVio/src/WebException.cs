using System;

namespace WellaVio
{
    /// <summary>
    /// Shares its name with System.Net.WebException; inside namespace WellaVio, the unqualified name
    /// means this class. The factories only build instances with fixed English messages.
    /// </summary>
    public class WebException : Exception
    {
        public WebException(string Message): base(Message)        { }
        public static WebException SemPermissao()
        {
            return new WebException("User With No Permission");
        }

        public static WebException ParamsErrorName()
        {
            return new WebException("Parameter Does Not exist");
        }

        public static WebException ParamsErrorValue()
        {
            return new WebException("Value Is not valid");
        }

        public static WebException SessionExpired()
        {
            return new WebException("Session Expired");
        }
        public static WebException SessionTypeError()
        {
            return new WebException("SessionID Value is Not Valid");

        }
    }
}
