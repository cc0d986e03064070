/*
 * Loads the login menu and index-server UI from asset bundles, builds them under the 2D anchor,
 * and later tears them down. Init creates the Self singleton and then runs the two bundle loads
 * one after another on MGameSys coroutines. Each load calls back into an instance coroutine that
 * builds the object, attaches its UI component, restores atlases, and then parents, scales and
 * initializes it. Free undoes both in the same order and clears Self, so Init can run again.
 * OnLoadFinish uses both UIs, so it needs a completed Init.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TLoginManager
{
    public static TLoginManager Self;
    public MLoginUI mUI;
    public MIndexServerUI mIndexServerUI;

    public static IEnumerator Init()
    {
        yield return true;
        // Self is assigned before the loads finish, so a second Init, even one started during
        // loading, returns here.
        if (Self != null)
        {
            yield break;
        }

        Self = new TLoginManager();

        yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.LoginMenu, Self.LoginMenuFinishData));
        yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.IndexServer, Self.IndexServerFinishData));
    }
    public static IEnumerator Free()
    {
        // Calling Free without a prior Init does nothing.
        if (Self == null)
        {
            yield break;
        }

        yield return true;

        // For each UI, the object is detached, its atlas bundle and asset bundle are released, and
        // only then is the object destroyed.
        Self.mIndexServerUI.RemoveParent();
        GAltasManger.FreeAltasBundle(Self.mIndexServerUI.gameObject);
        GAssetDLoad.FreeBundle(CBundle.IndexServer);
        Self.mIndexServerUI.Free();

        Self.mUI.RemoveParent();
        GAltasManger.FreeAltasBundle(Self.mUI.gameObject);
        GAssetDLoad.FreeBundle(CBundle.LoginMenu);
        Self.mUI.Free();

        Self = null;
    }
    IEnumerator LoginMenuFinishData(Object[] iBundle)
    {
        yield return true;
        GameObject aMainObj = Extension.Build(iBundle, "LoginMenu", "LoginMenu");
        mUI = aMainObj.AddComponent<MLoginUI>();
        yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(aMainObj));
        MGameSys.Self.Anchor2D.AddChild(mUI.gameObject);
        mUI.LocalScale(Vector3.one);
        mUI.Init();
    }
    IEnumerator IndexServerFinishData(Object[] iBundle)
    {
        yield return true;
        GameObject aMainObj = Extension.Build(iBundle, "IndexServer", "IndexServer");
        mIndexServerUI = aMainObj.AddComponent<MIndexServerUI>();
        // The object is shifted 1000 units on x while atlases are plugged back and shifted back
        // afterwards, so the round trip leaves its position unchanged.
        mIndexServerUI.transform.Translate(1000, 0, 0);
        yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(aMainObj));
        mIndexServerUI.transform.Translate(-1000, 0, 0);
        MGameSys.Self.Anchor2D.AddChild(mIndexServerUI.gameObject);
        mIndexServerUI.LocalScale(Vector3.one);
        mIndexServerUI.LocalPostion(new Vector3(0, -87, -272));
        mIndexServerUI.Init();
    }

    public void OnLoadFinish()
    {
        mUI.OpenLoadUI();
        mIndexServerUI.gameObject.SetActive(false);
    }
}
