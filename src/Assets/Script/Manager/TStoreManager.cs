/*
 * Creates and tears down the single store panel held in the static Self. Init waits one frame,
 * creates Self and loads the Store bundle. StoreFinishData then builds the MStoreUI object,
 * restores its atlases and parents it inactive under the 2D anchor. It records the panel's
 * original and hide positions before calling its Init.
 */
using System.Collections;
using UnityEngine;

public class TStoreManager
{
    // 商城購買項目
    public enum StoreItemType
    {
        /// <summary>
        /// Uses the same number as eBuyType.btSItemBox, so the two enums can be cast to each other
        /// for this purchase.
        /// </summary>
        StoreSubLattice = (int)eBuyType.btSItemBox,  // 士兵格子
    }

    public static TStoreManager Self;
    public MStoreUI mUI;
    public TStoreManager()
    {
    }

    public static IEnumerator Init()
    {
        yield return true;
        if (Self != null)
        {
            yield break;
        }
        Self = new TStoreManager();
        // The callback is bound to Self after Self is assigned, so it fills mUI on this same
        // instance.
        yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.Store, new GAssetDLoad.TOnAssetBundle(Self.StoreFinishData)));
    }

    public static IEnumerator Free()
    {
        if (Self == null)
        {
            yield break;
        }
        yield return true;
        Self.mUI.RemoveParent();
        GAltasManger.FreeAltasBundle(Self.mUI.gameObject);
        GAssetDLoad.FreeBundle(CBundle.Store);
        Self.mUI.Free();
        Self = null;
    }

    private IEnumerator StoreFinishData(UnityEngine.Object[] iBundle)
    {
        yield return true;
        GameObject aMainObj = iBundle.Build("Store", "Store");
        this.mUI = aMainObj.AddComponent<MStoreUI>();
        this.mUI.transform.Translate(1000f, 0f, 0f);
        yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(aMainObj));
        this.mUI.gameObject.SetActive(false);
        this.mUI.transform.Translate(-1000f, 0f, 0f);
        MGameSys.Self.Anchor2D.AddChild(this.mUI.gameObject);
        this.mUI.LocalScale(Vector3.one);
        this.mUI.mOrinPos = this.mUI.transform.localPosition;
        this.mUI.HidePos = new Vector3(724.29f, 0f, 0f);
        this.mUI.Init();
    }
}
