// Stand-in for the Tapjoy offers plug-in for Android: it takes the call and writes it to the log; nothing is sent.
using UnityEngine;

public static class TapjoyAndroid
{
	public static void init(string iAppId, string iSecretKey, bool iEnableLogging) { Debug.Log("Tapjoy init " + iAppId); }
}
