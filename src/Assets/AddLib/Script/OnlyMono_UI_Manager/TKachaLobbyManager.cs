/*
 * Singleton that loads the KachaLobby and KachaOpen bundles, builds MKachaLobbyUI and MKachaOpenUI
 * from them, and later releases both. Init returns at once if Self already exists, and Free
 * returns at once if Self is null. Self is assigned before loading starts so the load callbacks
 * fill mUI and mOpenUI on that instance.
 */
using UnityEngine;
using System.Collections;

public class TKachaLobbyManager
{
	public static TKachaLobbyManager Self = null;

	public MKachaLobbyUI mUI;
	public MKachaOpenUI mOpenUI;

	public static IEnumerator Init()
    {
		if(Self != null)
        {
			yield break;
		}

		Self = new TKachaLobbyManager();

        // Each yield waits for its load coroutine, so the lobby UI is fully built before the open
        // bundle is requested.
        yield return MGameSys.DoStartCoroutine(GAssetDLoad.LoadAsset(CBundle.KachaLobby, Self.KachaLobbyFinishData));
        yield return MGameSys.DoStartCoroutine(GAssetDLoad.LoadAsset(CBundle.KachaOpen, Self.KachaOpenFinishData));
	}

	public static IEnumerator Free()
    {
		if(Self == null)
        {
			yield break;
		}
        // Each UI is detached, its atlas and bundle are freed, and its object is destroyed;
        // clearing Self at the end lets a later Init rebuild everything.
        Self.mUI.RemoveParent();
        GAltasManger.FreeAltasBundle(Self.mUI.gameObject);
        GAssetDLoad.FreeBundle(CBundle.KachaLobby);
		Self.mUI.Free();

        Self.mOpenUI.RemoveParent();
        GAltasManger.FreeAltasBundle(Self.mOpenUI.gameObject);
        GAssetDLoad.FreeBundle(CBundle.KachaOpen);
        Self.mOpenUI.Free();
		Self = null;
	}

    private IEnumerator KachaLobbyFinishData(Object[] iBundle)
    {
        yield return true;

        GameObject aObj = iBundle.Build("KachaLobby", "KachaLobby");
        mUI = aObj.AddComponent<MKachaLobbyUI>();
        // The object is shifted 1000 units on x and activated while atlases are plugged back, then
        // parented under Anchor2D; it ends inactive.
        aObj.transform.Translate(1000,0,0);
        aObj.SetActive(true);
        yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(aObj));

		MGameSys.Self.Anchor2D.AddChild(mUI.gameObject);
		mUI.LocalScale(Vector3.one);

		// The original position and the hide position are set to the same point.
		mUI.mOrinPos = new Vector3(25, 0, 100);
        mUI.HidePos = new Vector3(25, 0f, 100);

		// The lobby UI's Init is a coroutine that is waited on, whereas MKachaOpenUI.Init below
		// runs synchronously.
		yield return MGameSys.Self.StartCoroutine(mUI.Init());
        aObj.SetActive(false);
    }
    private IEnumerator KachaOpenFinishData(Object[] iBundle)
    {
        yield return true;

        GameObject aObj = iBundle.Build("KachaOpen", "KachaOpen");
        mOpenUI = aObj.AddComponent<MKachaOpenUI>();
        aObj.transform.Translate(1000, 0, 0);
        aObj.SetActive(true);
        yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(aObj));

		MGameSys.Self.Anchor2D.AddChild(mOpenUI.gameObject);
		mOpenUI.LocalScale(Vector3.one);

		mOpenUI.mOrinPos = new Vector3(25, -400, 100);
        mOpenUI.HidePos = new Vector3(25, -400, 100);

		mOpenUI.Init();
        aObj.SetActive(false);
    }
}
