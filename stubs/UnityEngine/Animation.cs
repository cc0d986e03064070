// Stands in for Unity's animation, audio clip and particle types. Missing art is blank: any clip name exists and
// lasts 1 s; a played state runs on game time (Time.time) and nothing moves.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class AnimationClip : Object
	{
		public float length { get; set; } = 1;
	}

	public class AudioClip : Object { }

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public int layer;
		public WrapMode wrapMode;
		public bool enabled;
		float mTime, mStamp, mSpeed = 1;

		public float length { get { return clip.length; } }
		// while enabled, time runs on from the last time it was set
		public float time
		{
			get { return enabled ? mTime + (Time.time - mStamp) * mSpeed : mTime; }
			set { mTime = value; mStamp = Time.time; }
		}
		public float speed { get { return mSpeed; } set { time = time; mSpeed = value; } }
		public bool isPlaying
		{
			get { return enabled && (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever || time < length); }
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public WrapMode wrapMode;
		List<AnimationState> mStates = new List<AnimationState>();

		// a name that has no state yet gets one with a blank 1 s clip
		public AnimationState this[string iName]
		{
			get
			{
				AnimationState s = mStates.Find(a => a.name == iName);
				if (s == null) mStates.Add(s = new AnimationState { name = iName, clip = new AnimationClip { name = iName }, wrapMode = wrapMode });
				return s;
			}
		}

		public void AddClip(AnimationClip iClip, string iName) { this[iName].clip = iClip; }

		public bool Play() { return Play(clip != null ? clip.name : "Default"); }
		public bool Play(string iName, PlayMode iMode = PlayMode.StopSameLayer)
		{
			AnimationState aState = this[iName];
			foreach (AnimationState s in mStates)
				if (iMode == PlayMode.StopAll || s.layer == aState.layer) s.enabled = false;
			aState.enabled = true;
			aState.time = 0;
			return true;
		}

		public bool IsPlaying(string iName) { AnimationState s = mStates.Find(a => a.name == iName); return s != null && s.isPlaying; }
		public bool isPlaying { get { return mStates.Exists(s => s.isPlaying); } }

		public void Stop()
		{
			foreach (AnimationState s in mStates) { s.enabled = false; s.time = 0; }
		}

		public IEnumerator GetEnumerator() { return mStates.ToArray().GetEnumerator(); }
	}

	public class ParticleEmitter : Component
	{
		public float minEnergy = 3, maxEnergy = 3, minSize = 0.1f, maxSize = 0.1f;
		public float minEmission = 50, maxEmission = 50;
		public int particleCount;

		// one burst: a count between minEmission and maxEmission
		public void Emit() { particleCount += (int)Random.Range(minEmission, maxEmission); }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying;
		public void Play() { isPlaying = true; }
	}
}
