/*
 * Carries a success flag, a message and, on success, a typed value. Error leaves Value at
 * default(T), and NewOk sets Message to an empty string. NotOk is always the inverse of Ok.
 */
using System;

namespace WellaVio
{
    public class Result<T>
    {

        #region Metodos Staticos
        public static Result<T> Error(string message)
        {
            return new Result<T>() { Ok = false, Message = message };
        }

        /// <summary>
        /// A call with a single string argument binds to Error(string) instead, so braces in that
        /// text are not treated as placeholders.
        /// </summary>
        public static Result<T> Error(string format, params object[] values)
        {
            return Error(string.Format(format, values));
        }

        public static Result<T> NewOk(T value)
        {
            return new Result<T>() { Ok = true, Message = "", Value = value };
        }

        public static Result<T> Error(Exception ex)
        {
            return Error(ex.ToString());
        }
        #endregion Metodos Staticos

        #region Propriedades
        public T Value { get; set; }
        #region Ok
        public bool Ok { get; set; }
        #endregion Ok
        #region NotOk
        public bool NotOk
        {

            get { return !Ok; }

        }
        #endregion NotOk
        #region Message
        public string Message { get; set; }
        #endregion Message

        #endregion Propriedades
    }
}
