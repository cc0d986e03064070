/*
 * Holds the single PVP screen. Init creates the instance once and loads the PVP_3 bundle, whose
 * callback PVPFinishData builds and attaches the MPVPUI. Free undoes this in reverse and clears
 * Self.
 */
using UnityEngine;
using System.Collections;

public class TPVPManager
{
    public static TPVPManager Self;

    public MPVPUI mUI;

    public static IEnumerator Init()
    {
        yield return true;

        if (Self != null) yield break;
        Self = new TPVPManager();

        //載入PVP介面資源
        yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(
            CBundle.PVP_3, Self.PVPFinishData));
    }

    public static IEnumerator Free()
    {
        if (Self == null) yield break;
        yield return true;

        Self.mUI.RemoveParent();
        GAltasManger.FreeAltasBundle(Self.mUI.gameObject);

        GAssetDLoad.FreeBundle(CBundle.PVP_3);

        Self.mUI.Free();
        Self = null;
    }

    IEnumerator PVPFinishData(Object[] iBundle)
    {
        yield return true;

        //載入PVP介面資源
        GameObject aMainObj = Extension.Build(iBundle, "PVP_3", "PVP_3");

        mUI = aMainObj.AddComponent<MPVPUI>();
        // The UI is moved 1000 units aside and made active while its atlases are plugged back,
        // then hidden and moved back before it is parented.
        mUI.transform.Translate(1000, 0, 0);
        mUI.gameObject.SetActive(true);

        yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(aMainObj));

        mUI.gameObject.SetActive(false);
        mUI.transform.Translate(-1000, 0, 0);

        Extension.AddChild(MGameSys.Self.Anchor2D, mUI.gameObject);
        mUI.LocalScale(UnityEngine.Vector3.one);

        // The shown position sits 100 units lower in z than where the UI lands after parenting.
        mUI.mOrinPos = new Vector3(
                    mUI.transform.localPosition.x,
                    mUI.transform.localPosition.y,
                    mUI.transform.localPosition.z - 100);

        mUI.HidePos = new Vector3(724.290f, 0, -100);

        mUI.Init();
    }

}
