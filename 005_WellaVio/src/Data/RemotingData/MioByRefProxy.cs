/*
 * Wraps an instance of T in a MarshalByRefObject so remoting clients reach it by reference; the
 * untyped IbgByRefProxy.Instance casts on set, and the null lease keeps it alive indefinitely.
 */
namespace WellaVio.Data.RemotingData;
using System;

public class MioByRefProxy<T> : MarshalByRefObject, IbgByRefProxy where T : new() {
	private T _Instance;

	public MioByRefProxy(T instance) {
		_Instance = instance;
	}

	public MioByRefProxy() {
		_Instance = Activator.CreateInstance<T>();
	}

	public T Instance {
		get { return _Instance; }
		set { _Instance = value; }
	}

	object IbgByRefProxy.Instance {
		get { return _Instance; }
		set { _Instance = (T)value; }
	}

	public override object InitializeLifetimeService() {
		return null;
	}
}
