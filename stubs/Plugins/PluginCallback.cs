// Stands in for the way the native plug-ins (Facebook, Google billing) answer the game: their callbacks arrive
// through a hidden GameObject on a later frame, never from inside the call that asked.
using System;
using System.Collections.Generic;
using UnityEngine;

public class PluginCallback : MonoBehaviour
{
	static PluginCallback sSelf;
	readonly Queue<Action> mQueue = new Queue<Action>();

	// Runs iAnswer on the next frame.
	public static void Later(Action iAnswer)
	{
		if (sSelf == null)
		{
			GameObject aObj = new GameObject("PluginCallback");
			DontDestroyOnLoad(aObj);
			sSelf = aObj.AddComponent<PluginCallback>();
		}
		sSelf.mQueue.Enqueue(iAnswer);
	}

	void Update()
	{
		for (int aCount = mQueue.Count; aCount > 0; aCount--) mQueue.Dequeue()();
	}
}
