/*
 * Creates and tears down the single STAInfo panel held in the static Self. Init waits one frame,
 * creates Self and loads the STAInfo bundle. STAInfoFinishData then builds the MSTAInfoUI object,
 * restores its atlases, parents it inactive under the 2D anchor and calls its Init.
 */
using System.Collections;
using UnityEngine;

public class TSTAInfoManager
{

    public static TSTAInfoManager Self;
    public MSTAInfoUI mUI;
    public TSTAInfoManager()
    {
    }

    public static IEnumerator Init()
    {
        yield return true;
        if (Self != null)
        {
            yield break;
        }
        Self = new TSTAInfoManager();
        yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.STAInfo, new GAssetDLoad.TOnAssetBundle(Self.STAInfoFinishData)));
    }

    public static IEnumerator Free()
    {
        if (Self == null)
        {
            yield break;
        }
        yield return true;
        // The object is detached and its atlases released before the bundle is freed, and only
        // then is it destroyed through mUI.Free.
        Self.mUI.RemoveParent();
        GAltasManger.FreeAltasBundle(Self.mUI.gameObject);
        GAssetDLoad.FreeBundle(CBundle.STAInfo);
        Self.mUI.Free();
        Self = null;
    }

    private IEnumerator STAInfoFinishData(UnityEngine.Object[] iBundle)
    {
        yield return true;
        GameObject aMainObj = iBundle.Build("STAInfo", "STAInfo");
        this.mUI = aMainObj.AddComponent<MSTAInfoUI>();
        this.mUI.transform.Translate(1000f, 0f, 0f);
        yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(aMainObj));
        this.mUI.gameObject.SetActive(false);
        this.mUI.transform.Translate(-1000f, 0f, 0f);
        MGameSys.Self.Anchor2D.AddChild(this.mUI.gameObject);
        this.mUI.LocalScale(Vector3.one);
        // mOrinPos is read after AddChild, so it records the local position under the anchor.
        this.mUI.mOrinPos = this.mUI.transform.localPosition;
        this.mUI.Init();
    }
}
