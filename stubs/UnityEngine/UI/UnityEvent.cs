// Stand-in for Unity's UnityEngine.Events: UnityAction delegates and UnityEvent / UnityEvent<T0> with
// runtime listeners. Invoke runs the listeners registered when it starts, so a listener may add
// listeners safely. Runtime listeners are not serialized, so a clone starts with none, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public abstract class UnityEventBase
	{
		[NonSerialized] List<Delegate> calls;

		internal void Add(Delegate call)
		{
			if (calls == null)
				calls = new List<Delegate>();
			calls.Add(call);
		}

		public void RemoveAllListeners()
		{
			calls = null;
		}

		internal Delegate[] Calls()
		{
			return calls == null ? new Delegate[0] : calls.ToArray();
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { Add(call); }

		public void Invoke()
		{
			foreach (Delegate call in Calls())
				((UnityAction)call)();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { Add(call); }

		public void Invoke(T0 arg0)
		{
			foreach (Delegate call in Calls())
				((UnityAction<T0>)call)(arg0);
		}
	}
}
