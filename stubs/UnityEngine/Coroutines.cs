// Stand-ins for Unity's coroutine types: YieldInstruction, Coroutine, WaitForSeconds, AsyncOperation, AssetBundleRequest.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float mSeconds;
		public WaitForSeconds(float iSeconds) { mSeconds = iSeconds; }
	}

	// Loading here is never slow: every operation is done when it is made.
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	// A running coroutine: stepped once a frame when what it waits for is ready; the first step runs at once.
	public sealed class Coroutine : YieldInstruction
	{
		internal static List<Coroutine> sAll = new List<Coroutine>();
		internal MonoBehaviour mOwner;
		internal string mName;
		internal bool mDone;
		IEnumerator mRoutine;
		object mWait;
		float mUntil;
		int mStepFrame = -1;
		Coroutine mWaiter;

		internal Coroutine(MonoBehaviour iOwner, IEnumerator iRoutine, string iName)
		{
			mOwner = iOwner; mRoutine = iRoutine; mName = iName;
			sAll.Add(this);
			Step();
		}

		bool Ready()
		{
			switch (mWait)
			{
				case WaitForSeconds _: return Time.time + 1e-4f >= mUntil;
				case Coroutine aC: return aC.mDone;
				case WWW aW: return aW.isDone;
				case AsyncOperation aA: return aA.isDone;
				default: return true;
			}
		}

		void Step()
		{
			mStepFrame = Time.frameCount;
			object aCur;
			try
			{
				if (!mRoutine.MoveNext()) { Finish(); return; }
				aCur = mRoutine.Current;
			}
			catch (Exception e) { Debug.LogError(e.ToString()); Finish(); return; }
			if (mDone) return;
			if (aCur is IEnumerator aNested) aCur = new Coroutine(mOwner, aNested, null);
			if (aCur is WaitForSeconds aW) mUntil = Time.time + aW.mSeconds;
			if (aCur is Coroutine aC && !aC.mDone) aC.mWaiter = this;
			mWait = aCur;
		}

		// A coroutine that waits for this one goes on at once.
		void Finish()
		{
			mDone = true;
			if (mWaiter != null && !mWaiter.mDone && mWaiter.mWait == this) mWaiter.Step();
		}

		internal static void RunFrame()
		{
			for (int i = 0; i < sAll.Count; i++)
			{
				Coroutine aC = sAll[i];
				if (!aC.mDone && aC.mStepFrame != Time.frameCount && aC.Ready()) aC.Step();
			}
			sAll.RemoveAll(aC => aC.mDone);
		}

		internal static void StopOn(MonoBehaviour iOwner, string iName)
		{
			foreach (Coroutine aC in sAll) if (aC.mOwner == (object)iOwner && (iName == null || aC.mName == iName)) aC.mDone = true;
		}
		internal static void StopOn(GameObject iGo)
		{
			foreach (Coroutine aC in sAll) if (aC.mOwner.mGameObject == (object)iGo) aC.mDone = true;
		}
	}
}
