// Stand-in for Unity's Animator and legacy Animation: plain state, nothing moves. The Animator lists the
// triggers set (nothing reads its parameters, so they are not kept).
// Animation plays clips by name: a clip ends once its length (zero unless set) has passed in Time.time,
// and clips queued with PlayQueued follow one another. Nothing plays automatically: call Play.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Animator : Behaviour
	{
		// Not Unity's: every trigger set, in order.
		public List<string> triggers = new List<string>();

		public void SetTrigger(string name)
		{
			triggers.Add(name);
		}

		public void SetBool(string name, bool value) { }
	}

	public sealed class AnimationClip : Object
	{
		// Read-only in Unity, where the clip's keys give it; settable here, as there are no keys.
		public float length { get; set; }
	}

	public sealed class AnimationState
	{
		public AnimationClip clip { get; internal set; }
		public string name { get; internal set; }

		public float length
		{
			get { return clip.length; }
		}
	}

	public sealed class Animation : Behaviour
	{
		List<AnimationState> states = new List<AnimationState>();
		// The playing state first, then the queued ones; the first started at startedAt.
		List<AnimationState> running = new List<AnimationState>();
		float startedAt;

		// The default clip, played by Play().
		public AnimationClip clip { get; set; }

		AnimationState State(string name)
		{
			AnimationState state = states.Find(s => s.name == name);
			if (state == null && clip != null && clip.name == name)
				states.Add(state = new AnimationState { clip = clip, name = name });
			return state;
		}

		// Drops the clips that have run out, starting each next one where the last ended.
		void Advance()
		{
			while (running.Count > 0 && Time.time - startedAt >= running[0].length)
			{
				startedAt += running[0].length;
				running.RemoveAt(0);
			}
		}

		public bool isPlaying
		{
			get { Advance(); return running.Count > 0; }
		}

		public bool IsPlaying(string name)
		{
			Advance();
			return running.Count > 0 && running[0].name == name;
		}

		public bool Play()
		{
			return clip != null && Play(clip.name);
		}

		public bool Play(string animation)
		{
			AnimationState state = State(animation);
			if (state == null)
				return false;
			running.Clear();
			running.Add(state);
			startedAt = Time.time;
			return true;
		}

		public AnimationState PlayQueued(string animation)
		{
			AnimationState state = State(animation);
			if (state == null)
				return null;
			if (!isPlaying)
				startedAt = Time.time;
			running.Add(state);
			return state;
		}

		public void Stop()
		{
			running.Clear();
		}
	}
}
