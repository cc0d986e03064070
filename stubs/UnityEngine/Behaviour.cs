// Stand-in for UnityEngine.Behaviour and MonoBehaviour: the enabled flag, the script lifecycle (found by name),
// coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool mEnabled = true;
		public bool enabled
		{
			get { return mEnabled; }
			set { if (mEnabled != value) { mEnabled = value; Refresh(); } }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal static List<MonoBehaviour> sAll = new List<MonoBehaviour>();
		internal bool mAwoken, mRunning, mStarted;

		internal bool Running { get { return mRunning && !mDestroyed; } }

		// Calls a method of the script; an exception is logged and the game goes on, as in Unity.
		internal object Run(MethodInfo iMethod, object[] iArgs)
		{
			try
			{
				object aResult = iMethod.Invoke(this, BindingFlags.DoNotWrapExceptions, null, iArgs, null);
				if (aResult is IEnumerator aRoutine && iMethod.Name != "GetEnumerator") return StartCoroutine(aRoutine);
				return aResult;
			}
			catch (Exception e) { Debug.LogError(e.ToString()); return null; }
		}
		internal object Call(string iName)
		{
			MethodInfo aM = CoreReflect.Lifecycle(GetType(), iName);
			return aM == null ? null : Run(aM, null);
		}

		internal override void Refresh()
		{
			if (mDestroyed) return;
			if (!mAwoken && gameObject.activeInHierarchy) { mAwoken = true; Call("Awake"); }
			bool aRun = !mDestroyed && mEnabled && gameObject.activeInHierarchy;
			if (aRun == mRunning) return;
			mRunning = aRun;
			Call(aRun ? "OnEnable" : "OnDisable");
		}

		internal override void DestroyNow(bool iCallGame)
		{
			if (mDestroyed) return;
			if (iCallGame && mRunning) { mRunning = false; Call("OnDisable"); }
			if (iCallGame && mAwoken) Call("OnDestroy");
			Coroutine.StopOn(this, null);
			CoreInvoke.sAll.RemoveAll(aI => aI.mOwner == this);
			sAll.Remove(this);
			base.DestroyNow(iCallGame);
		}

		public Coroutine StartCoroutine(IEnumerator iRoutine) { return Begin(iRoutine, null); }
		public Coroutine StartCoroutine(string iMethod) { return StartCoroutine(iMethod, null); }
		public Coroutine StartCoroutine(string iMethod, object iValue)
		{
			foreach (MethodInfo aM in CoreReflect.Methods(GetType(), iMethod))
				if (aM.GetParameters().Length == (iValue == null ? 0 : 1) && typeof(IEnumerator).IsAssignableFrom(aM.ReturnType))
				{
					try { return Begin((IEnumerator)aM.Invoke(this, BindingFlags.DoNotWrapExceptions, null, iValue == null ? null : new[] { iValue }, null), iMethod); }
					catch (Exception e) { Debug.LogError(e.ToString()); return null; }
				}
			Debug.LogError("Coroutine '" + iMethod + "' couldn't be started!");
			return null;
		}
		Coroutine Begin(IEnumerator iRoutine, string iName)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			return new Coroutine(this, iRoutine, iName);
		}
		public void StopCoroutine(string iMethod) { Coroutine.StopOn(this, iMethod); }
		public void StopAllCoroutines() { Coroutine.StopOn(this, null); }

		public void Invoke(string iMethod, float iDelay) { CoreInvoke.sAll.Add(new CoreInvoke { mOwner = this, mMethod = iMethod, mAt = Time.time + iDelay }); }

		public static void print(object iMessage) { Debug.Log(iMessage); }
	}

	// A pending MonoBehaviour.Invoke.
	class CoreInvoke
	{
		internal static List<CoreInvoke> sAll = new List<CoreInvoke>();
		internal MonoBehaviour mOwner;
		internal string mMethod;
		internal float mAt;

		internal static void RunDue()
		{
			foreach (CoreInvoke aI in sAll.ToArray())
				if (aI.mAt <= Time.time + 1e-4f && sAll.Remove(aI)) aI.mOwner.Call(aI.mMethod);
		}
	}
}
