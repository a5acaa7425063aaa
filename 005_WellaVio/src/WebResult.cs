/*
 * Result of a web operation: a success flag, a message and a numeric ID, built through static
 * factories. NotOk always mirrors Ok, and only the NewOk overloads that take an id set ID.
 */
using System;



namespace WellaVio
{
    public class WebResult
    {
        bool _Ok;

        string _Message;
        long _id;
        #region Propriedades
        #region Ok
        public bool Ok { get => _Ok; set => _Ok = value; }
        #endregion Ok
        #region NotOk
        public bool NotOk
        {

            get { return !_Ok; }

        }
        #endregion NotOk
        #region Message
        public string Message { get => _Message; set => _Message = value; }
        #endregion Message
        public long ID { get => _id; set => _id = value; }

        #endregion Propriedades

        #region Metodos Staticos
        public static WebResult Error(string message)
        {
            return new WebResult() { Ok = false, Message = message };
        }

        /// <summary>
        /// A call with a single string argument binds to Error(string) instead, so braces in that
        /// text are never formatted.
        /// </summary>
        public static WebResult Error(string format, params object[] values)
        {
            return Error(string.Format(format, values));
        }

        public static WebResult NewOk()
        {
            return new WebResult() { Ok = true, Message = "" };
        }
        public static WebResult NewOk(long id)
        {
            return new WebResult() { Ok = true,ID=id, Message = "" };
        }
        public static WebResult Error(Exception ex)
        {
            return Error(ex.ToString());
        }

        public static WebResult IDInvalido(long id, string name)
        {
            // Failure whose message is the name, the id and "não existe". E.g. ("Item", 7) gives
            // "Item 7  não existe" with two spaces, and ID itself stays 0.
            return Error("{0} {1}  não existe", name, id);
        }
        public static WebResult NewOk(long id, string msg)
        {
            return new WebResult() { Ok = true, ID=id, Message = msg };
        }

        #endregion Metodos Staticos
    }

}
