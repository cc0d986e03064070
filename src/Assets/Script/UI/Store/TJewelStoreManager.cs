/*
 * Singleton holder that loads the jewel store bundle once, builds and attaches its UI object, and
 * tears it down. Init creates Self and loads the bundle with JewelStoreFinishData as the callback.
 * Free releases the atlas and the bundle and clears Self, so Init can run again.
 */
using System.Collections;
using UnityEngine;

public class TJewelStoreManager
{
    public static TJewelStoreManager Self;

    public MJewelStoreUI mUI;

    public static IEnumerator Init()
    {
        yield return true;
        // Repeat calls return without loading the bundle a second time.
        if (Self != null)
        {
            yield break;
        }
        Self = new TJewelStoreManager();
        yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.JewelStore, Self.JewelStoreFinishData));
    }
    /// <summary>
    /// 釋放
    /// </summary>
    public static IEnumerator Free()
    {
        if (Self == null)
        {
            yield break;
        }
        yield return true;
        Self.mUI.RemoveParent();
        //移除Altas
        GAltasManger.FreeAltasBundle(Self.mUI.gameObject);
        GAssetDLoad.FreeBundle(CBundle.JewelStore);
        Self.mUI.Free();

        Self = null;
    }

    private IEnumerator JewelStoreFinishData(Object[] iBundle)
    {
        yield return true;
        GameObject aMainObj = iBundle.Build("JewelStore", "JewelStore");
        this.mUI = aMainObj.AddComponent<MJewelStoreUI>();
        //沒加灰色之前
        mUI.transform.Translate(1000, 0, 0);
        yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(aMainObj));
        //關掉
        this.mUI.gameObject.SetActive(false);
        //還原
        mUI.transform.Translate(-1000, 0, 0);
       
        MGameSys.Self.Anchor2D.AddChild(this.mUI.gameObject);
        mUI.LocalScale(Vector3.one);

        this.mUI.mOrinPos = this.mUI.transform.localPosition;
       
        //和第一個面板一樣
        mUI.HidePos = new Vector3(724.29f, 0, 0);
        // With Google IAB on, Init is not called here.
        if (CSystem.cUseGoogleIAB == false)
        {
            mUI.Init();
        }
    }
}
