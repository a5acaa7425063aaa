/*
 * Untyped result of an operation: a success flag, a message, a cancel flag and an attached object
 * in Dados. The static factories build each combination, and NotOk always mirrors Ok.
 */
using System;
using WellaVio;

namespace WellaVio
{
    public class Result
    {
        bool _Ok;

        string _Message;
        bool _cancel;
        object _dados;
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

        public bool Cancel { get => _cancel; set => _cancel = value; }
        public object Dados { get => _dados; set => _dados = value; }

        #endregion Propriedades

        #region Metodos Staticos
        public static Result Error(string message)
        {
            return new Result() { Ok = false, Message = message };
        }

        public static Result Error(string message, object dados)
        {
            return new Result() { Ok = false, Message = message, _dados = dados };
        }

        /// <summary>
        /// A format with exactly one argument binds to Error(string, object) instead, because C#
        /// prefers a normal-form match over an expanded params one. The text then stays unformatted
        /// and the argument is stored in Dados.
        /// </summary>
        public static Result Error(string format, params object[] values)
        {
            return Error(string.Format(format, values));
        }

        public static Result NewOk()
        {
            return new Result() { Ok = true, Message = "" };
        }

        public static Result NewOk(object dados)
        {
            return new Result() { Ok = true, Dados = dados, Message = "" };
        }

        /// <summary>
        /// Reports success and cancellation at once: Ok and Cancel are both true, so a caller that
        /// checks only Ok sees a success.
        /// </summary>
        public static Result NewOkCancel(object dados = null)
        {
            return new Result() { Ok = true, Dados = dados, Message = "", Cancel = true };
        }

        public static Result Error(Exception ex)
        {
            return Error(ex.ToString());
        }

        public static Result NewOk(object dados, string msg)
        {
            return new Result() { Ok = true, Dados = dados, Message = msg };
        }

        #endregion Metodos Staticos
}
}
