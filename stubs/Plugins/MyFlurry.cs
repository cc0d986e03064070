// Stand-in for the game's wrapper over the Flurry analytics plug-in: it takes the calls and writes them to the log;
// nothing is sent.
using UnityEngine;

public static class MyFlurry
{
	public static void startSession(string iApiKey) { Debug.Log("Flurry startSession " + iApiKey); }
	public static void EndSession() { Debug.Log("Flurry EndSession"); }
	public static void logEvent(string iEventName, bool iIsTimed) { Debug.Log("Flurry logEvent " + iEventName); }
}
