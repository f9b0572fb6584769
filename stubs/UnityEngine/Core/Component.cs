// Stand-in for Unity's Component, Behaviour and MonoBehaviour: what a script sees of its object, its
// enabled switch, and the coroutines and Invoke calls that the engine runs for it frame by frame.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		GameObject owner;

		public GameObject gameObject
		{
			get { return owner; }
			internal set { owner = value; }
		}

		public Transform transform
		{
			get { return owner.transform; }
		}

		public override string name
		{
			get { return owner?.name; }
			set { if (owner != null) owner.name = value; }
		}

		public string tag
		{
			get { return owner.tag; }
			set { owner.tag = value; }
		}

		public bool CompareTag(string tag)
		{
			return owner.tag == tag;
		}

		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return owner.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }

		public void SendMessage(string methodName)
		{
			owner.SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}
	}

	public class Behaviour : Component
	{
		internal bool enabledRaw = true;

		public bool enabled
		{
			get { return enabledRaw; }
			set
			{
				if (enabledRaw == value)
					return;
				enabledRaw = value;
				if (this is MonoBehaviour mb && gameObject.activeInHierarchy)
					Engine.EnableChanged(mb);
			}
		}

		public bool isActiveAndEnabled
		{
			get { return enabledRaw && gameObject != null && gameObject.activeInHierarchy; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, onEnableCalled;

		public static void print(object message)
		{
			Debug.Log(message);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine);
		}

		public void StopAllCoroutines()
		{
			Engine.StopCoroutines(this, c => true);
		}

		/// <summary>
		/// A name with no matching method is skipped silently when it falls due, where Unity logs
		/// an error that the method couldn't be called.
		/// </summary>
		public void Invoke(string methodName, float time)
		{
			Engine.Invoke(this, methodName, time, -1f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.Invoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke()
		{
			Engine.CancelInvoke(this, null);
		}

		public bool IsInvoking(string methodName)
		{
			return Engine.IsInvoking(this, methodName);
		}
	}
}
