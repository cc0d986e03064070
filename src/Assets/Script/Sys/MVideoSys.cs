/*
 * On start, initializes the loading UI, then loads the Map02 scene asynchronously and waits for
 * it.
 */
using UnityEngine;
using System.Collections;

public class MVideoSys : MonoBehaviour {
	
	void Awake()
	{
	
	}
	
	// Use this for initialization
	IEnumerator Start ()
	{
		MLoadUI.Init();
		AsyncOperation aAsync = Application.LoadLevelAsync("Map02");
        yield return aAsync;
	}
}
