/*
 * Pairs an error message with a parameterless Func<bool> check.
 */
using System;

namespace WellaVio
{
    class Validation<T>
    {
        public string ErrorMessage;
        public Func<Boolean> Validator;
    }
}
