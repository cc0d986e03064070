/*
 * Owns the single connecting overlay. Init loads the Connect bundle and builds the MConnect panel
 * under the 2D anchor, and Free tears the panel and bundle down again. Open and Close forward to
 * the panel, so they need ConnectFinishData to have set mUI.
 */
using UnityEngine;
using System.Collections;

public class TConnectManager
{
    public static TConnectManager Self = null;
    public MConnect mUI = null;

    public static IEnumerator Init()
    {
        yield return true;
        if (Self != null)
            yield break;
        Self = new TConnectManager();
        yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.Connect, Self.ConnectFinishData));
    }


    public static IEnumerator Free()
    {
        if (Self == null)
            yield break;
        yield return true;
        Self.mUI.RemoveParent();
        GAltasManger.FreeAltasBundle(Self.mUI.gameObject);
        GAssetDLoad.FreeBundle(CBundle.Connect);
        Self.mUI.Free();
        Self = null;
    }
    IEnumerator ConnectFinishData(Object[] iBundle)
    {
        yield return true;

        GameObject aMainObj = (GameObject)iBundle.Build("Connecting", "Connecting");

        mUI = aMainObj.AddComponent<MConnect>();

        // The object is moved 1000 units aside while its atlas is plugged back. It is then hidden
        // and returned before being parented.
        mUI.transform.Translate(1000f, 0f, 0f);

        yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(aMainObj));

        mUI.gameObject.SetActive(false);
        mUI.transform.Translate(-1000f, 0f, 0f);

        MGameSys.Self.Anchor2D.AddChild(mUI.gameObject);
        mUI.LocalScale(Vector3.one);

        // Init runs after deactivation, so the panel's Update cannot run before its children are
        // looked up.
        mUI.Init();
    }
    /// <summary>
    /// 显示或隐藏连接界面
    /// </summary>
    /// <param name="iVisible"></param>
    public void Open(bool iVisible = true, int iKind = 0)
    {

        mUI.Open(iVisible, iKind);

    }

    public void Close()
    {
        mUI.Close();
    }

}
