/*
 * Stores a reflected method with fixed arguments and an optional target object so that a list can
 * be fetched later. The factories fill Getter, Parameters and Instance, and Call invokes Getter on
 * Instance with the stored arguments.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace WellaVio.Forms.NewForms
{
    public class ListMethod
    {
        MethodInfo Getter;
        /// <summary>
        /// Arguments are passed in the order given, so they must match the method's parameter
        /// order.
        /// </summary>
        System.Collections.Generic.List<object> Parameters;
        object Instance;

        ListMethod() => Parameters = new List<object>();
        public static ListMethod New(MethodInfo Getter, params object[] par)
        {
            var r = new ListMethod();
            r.Getter = Getter;
            r.Parameters.AddRange(par);
            return r;
        }
        public static ListMethod NewWithInstance(object instance, Func<WellaVio.Data.IDBEntityListBase> Getter, params object[] par)
        {
            var r = new ListMethod();
            // Only the delegate's MethodInfo is kept, not its target, so the object to call it on
            // comes from instance.
            r.Getter = Getter.Method;
            r.Parameters.AddRange(par);
            r.Instance = instance;
            return r;
        }
        public static ListMethod New(Func<WellaVio.Data.IDBEntityListBase> Getter, params object[] par)
        {
            var r = new ListMethod();
            r.Getter = Getter.Method;
            r.Parameters.AddRange(par);
            return r;
        }
        /// <summary>
        /// Yields null instead of throwing when the result is not IEnumerable, and a null Instance
        /// suits static methods.
        /// </summary>
        public IEnumerable Call() => Getter.Invoke(Instance, Parameters.ToArray()) as IEnumerable;
    }
}
