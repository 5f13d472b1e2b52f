// Stand-in for the Unity engine's UnityEngine.Events: UnityEvent with zero to two arguments
// (AddListener, RemoveListener, Invoke over a copy of the listeners).
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public abstract class UnityEventBase
	{
	}

	public abstract class UnityEventBase<TAction> : UnityEventBase
	{
		protected readonly List<TAction> listeners = new List<TAction>();
		public void AddListener(TAction call) { listeners.Add(call); }
		public void RemoveListener(TAction call) { listeners.Remove(call); }
	}

	public class UnityEvent : UnityEventBase<UnityAction>
	{
		public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
	}

	public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
	{
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in listeners.ToArray()) a(arg0); }
	}

	public class UnityEvent<T0, T1> : UnityEventBase<UnityAction<T0, T1>>
	{
		public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> a in listeners.ToArray()) a(arg0, arg1); }
	}
}
