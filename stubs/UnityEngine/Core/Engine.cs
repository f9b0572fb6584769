// The stand-in engine's inner loop: the registry of live objects, the life-cycle messages called by name
// through reflection as Unity calls them (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable,
// OnDestroy), coroutines, Invoke calls and end-of-frame destruction. EngineHost drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		static List<GameObject> gameObjects = new List<GameObject>();
		static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static List<InvokeCall> invokes = new List<InvokeCall>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static int suspended;

		internal enum Phase { Fixed, Update, EndOfFrame }

		internal static void Reset()
		{
			foreach (GameObject go in gameObjects.ToList())
				if (go && go.transform.parent == null)
					DestroyNow(go);
			gameObjects = new List<GameObject>();
			destroyQueue.Clear();
			coroutines.Clear();
			invokes.Clear();
			suspended = 0;
		}

		internal static void Register(GameObject go)
		{
			go.sceneHandle = SceneManagement.SceneManager.ActiveHandle;
			gameObjects.Add(go);
		}

		internal static List<GameObject> AllGameObjects()
		{
			return gameObjects.Where(go => !go.destroyed).ToList();
		}

		static IEnumerable<MonoBehaviour> Live()
		{
			return gameObjects.ToList().SelectMany(go => go.components.OfType<MonoBehaviour>().ToList());
		}

		// --- Messages by name ---

		internal static MethodInfo MethodOf(Type type, string name, int args)
		{
			string key = type.FullName + ":" + name + ":" + args;
			if (!methods.TryGetValue(key, out MethodInfo m))
			{
				for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length <= args && !mi.IsGenericMethodDefinition);
				methods[key] = m;
			}
			return m;
		}

		// Calls a message on a script: with the argument when the method takes one. True when it exists.
		internal static bool Call(MonoBehaviour mb, string name, object arg)
		{
			MethodInfo m = MethodOf(mb.GetType(), name, 1);
			if (m == null)
				return false;
			Run(mb, m, m.GetParameters().Length == 1 ? new[] { arg } : null);
			return true;
		}

		internal static object Message(MonoBehaviour mb, string name)
		{
			MethodInfo m = MethodOf(mb.GetType(), name, 0);
			return m == null ? null : Run(mb, m, null);
		}

		static object Run(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(mb, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		// --- Life cycle ---

		internal static void Awaken(MonoBehaviour mb)
		{
			if (suspended > 0)
				return;
			if (!mb.awoken)
			{
				mb.awoken = true;
				Message(mb, "Awake");
			}
			if (mb.enabledRaw && !mb.onEnableCalled && mb.gameObject.activeInHierarchy && !mb.destroyed)
			{
				mb.onEnableCalled = true;
				Message(mb, "OnEnable");
			}
		}

		static void Disable(MonoBehaviour mb)
		{
			if (!mb.onEnableCalled)
				return;
			mb.onEnableCalled = false;
			Message(mb, "OnDisable");
		}

		internal static void EnableChanged(MonoBehaviour mb)
		{
			if (mb.enabledRaw)
				Awaken(mb);
			else
				Disable(mb);
		}

		// Awake and OnEnable for every script of a hierarchy that is now active.
		internal static void Activate(GameObject root)
		{
			if (suspended > 0 || !root.activeInHierarchy)
				return;
			foreach (MonoBehaviour mb in root.components.OfType<MonoBehaviour>().ToList())
				Awaken(mb);
			foreach (Transform child in root.transform)
				Activate(child.gameObject);
		}

		static void Deactivate(GameObject root)
		{
			foreach (MonoBehaviour mb in root.components.OfType<MonoBehaviour>().ToList())
			{
				Disable(mb);
				StopCoroutines(mb, c => true);
			}
			foreach (Transform child in root.transform)
				Deactivate(child.gameObject);
		}

		internal static void ChangeActivation(GameObject go, Action change)
		{
			bool was = go.activeInHierarchy;
			change();
			bool now = go.activeInHierarchy;
			if (was && !now)
				Deactivate(go);
			else if (!was && now)
				Activate(go);
		}

		// While a scene is being built, Awake and OnEnable wait until its objects and fields are all in place.
		internal static void Build(Action build)
		{
			suspended++;
			try
			{
				build();
			}
			finally
			{
				suspended--;
			}
			foreach (GameObject go in AllGameObjects())
				if (go.transform.parent == null)
					Activate(go);
		}

		// --- Destroy ---

		internal static void QueueDestroy(Object obj, float when)
		{
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, when));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
				return;
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy)
					Deactivate(go);
				foreach (Transform child in go.transform.children.ToList())
					DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToList())
					Destroyed(c);
				go.transform.SetParentRaw(null);
				go.destroyed = true;
				gameObjects.Remove(go);
			}
			else if (obj is Component c)
			{
				// Destroying a Transform here destroys its whole object; Unity refuses instead,
				// logging an error that the Transform can't be destroyed and that Destroy should
				// be called on the game object.
				if (c is Transform)
				{
					DestroyNow(c.gameObject);
					return;
				}
				if (c is MonoBehaviour mb)
					Disable(mb);
				Destroyed(c);
				c.gameObject.components.Remove(c);
			}
			else
			{
				obj.destroyed = true;
			}
		}

		static void Destroyed(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				StopCoroutines(mb, co => true);
				invokes.RemoveAll(i => i.owner == mb);
				if (mb.awoken)
					Message(mb, "OnDestroy");
			}
			c.destroyed = true;
		}

		// --- Frame ---

		internal static void Frame()
		{
			foreach (MonoBehaviour mb in Live())
				if (mb.isActiveAndEnabled && !mb.started && mb.awoken && !mb.destroyed)
				{
					mb.started = true;
					if (Message(mb, "Start") is IEnumerator routine)
						StartCoroutine(mb, routine);
				}
			float dt = Time.deltaTime;
			while (Time.timeScale > 0f && Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
			{
				Time.fixedTime += Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Each("FixedUpdate");
				Resume(Phase.Fixed);
				Time.deltaTime = dt;
			}
			Each("Update");
			RunInvokes();
			Resume(Phase.Update);
			Each("LateUpdate");
			Resume(Phase.EndOfFrame);
			foreach (var entry in destroyQueue.Where(e => e.Value <= Time.time).ToList())
			{
				destroyQueue.Remove(entry);
				DestroyNow(entry.Key);
			}
		}

		static void Each(string message)
		{
			foreach (MonoBehaviour mb in Live())
				if (mb.started && mb.isActiveAndEnabled && !mb.destroyed)
					Message(mb, message);
		}

		internal static void Broadcast(string message, object arg)
		{
			foreach (MonoBehaviour mb in Live())
				if (mb.gameObject.activeInHierarchy && !mb.destroyed)
					Call(mb, message, arg);
		}

		// --- Invoke ---

		class InvokeCall
		{
			public MonoBehaviour owner;
			public string method;
			public float time, rate;
		}

		internal static void Invoke(MonoBehaviour mb, string method, float delay, float rate)
		{
			invokes.Add(new InvokeCall { owner = mb, method = method, time = Time.time + delay, rate = rate });
		}

		internal static void CancelInvoke(MonoBehaviour mb, string method)
		{
			invokes.RemoveAll(i => i.owner == mb && (method == null || i.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour mb, string method)
		{
			return invokes.Any(i => i.owner == mb && (method == null || i.method == method));
		}

		static void RunInvokes()
		{
			foreach (InvokeCall call in invokes.Where(i => i.time <= Time.time + 1e-5f).OrderBy(i => i.time).ToList())
			{
				if (!invokes.Contains(call))
					continue;
				// A rate of zero or less makes the call run once and then drop, as Invoke does;
				// Unity's InvokeRepeating throws for such a repeat rate instead.
				if (call.rate > 0f)
					call.time += call.rate;
				else
					invokes.Remove(call);
				if (!call.owner.destroyed)
					Message(call.owner, call.method);
			}
		}

		// --- Coroutines ---

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			if (routine == null)
				return null;
			if (!mb.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine(mb, routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> which)
		{
			foreach (Coroutine co in coroutines.Where(c => c.owner == mb && which(c)).ToList())
			{
				co.done = true;
				coroutines.Remove(co);
			}
		}

		static void Step(Coroutine co)
		{
			while (!co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					moved = false;
					co.stack.Clear();
					co.stack.Push(top);
				}
				if (co.done)
					return;
				if (!moved)
				{
					co.stack.Pop();
					if (co.stack.Count == 0)
					{
						co.done = true;
						coroutines.Remove(co);
					}
					continue;
				}
				object wait = top.Current;
				if (wait is IEnumerator nested)
				{
					co.stack.Push(nested);
					continue;
				}
				co.Wait(wait);
				return;
			}
		}

		static void Resume(Phase phase)
		{
			foreach (Coroutine co in coroutines.ToList())
				if (!co.done && co.Ready(phase))
					Step(co);
		}
	}
}

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		object waitingOn;
		int frame;
		float resumeAt;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}

		internal void Wait(object instruction)
		{
			waitingOn = instruction;
			frame = Time.frameCount;
			if (instruction is WaitForSeconds ws)
				resumeAt = Time.time + ws.seconds;
			else if (instruction is WaitForSecondsRealtime wr)
				resumeAt = Time.realtimeSinceStartup + wr.waitTime;
		}

		internal bool Ready(Engine.Phase phase)
		{
			if (owner.destroyed)
				return false;
			switch (waitingOn)
			{
				case WaitForEndOfFrame _:
					return phase == Engine.Phase.EndOfFrame;
				case WaitForFixedUpdate _:
					return phase == Engine.Phase.Fixed;
			}
			if (phase != Engine.Phase.Update)
				return false;
			switch (waitingOn)
			{
				case WaitForSeconds _:
					return Time.time + 1e-5f >= resumeAt;
				case WaitForSecondsRealtime _:
					return Time.realtimeSinceStartup + 1e-5f >= resumeAt;
				case Coroutine other:
					return other.done;
				case AsyncOperation op:
					return op.isDone;
				case CustomYieldInstruction custom:
					return !custom.keepWaiting;
				default:
					return Time.frameCount > frame;
			}
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForSecondsRealtime : YieldInstruction
	{
		public float waitTime { get; set; }

		public WaitForSecondsRealtime(float time)
		{
			waitTime = time;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public virtual void Reset()
		{
		}
	}
}
