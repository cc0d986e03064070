/*
 * Keeps one shared TCollectionMenuMgr that loads the ShowCode bundle and builds the collection
 * menu from it. Init creates Self once and gives CollectionFinishData to the loader as a callback.
 * The callback attaches MCollectionMenuUI, plugs atlases back in while the object is shifted 1000
 * units and active, then hides it, parents it under the 2D anchor and runs MCollectionMenuUI.Init.
 * Free releases the atlas, the bundle and the object, then clears Self.
 */
using System;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class TCollectionMenuMgr
{
    public static TCollectionMenuMgr Self            = null;
    public MCollectionMenuUI         mUI             = null;	

    public TCollectionMenuMgr()
    {
    }

    public static IEnumerator Init()
    {
        yield return true;

        if ( Self != null )
        {
            yield break;
        }

        Self = new TCollectionMenuMgr();

        yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.ShowCode, Self.CollectionFinishData));
    }

    public static IEnumerator Free()
    {
        if ( Self == null )
        {
            yield break;
        }

        yield return true;

        Self.mUI.RemoveParent();
        GAltasManger.FreeAltasBundle(Self.mUI.gameObject);
        GAssetDLoad.FreeBundle(CBundle.ShowCode);
        Self.mUI.Free();
        Self = null;
    }

    private IEnumerator CollectionFinishData(UnityEngine.Object []iBundle)
    {
        yield return true;
        GameObject aMainObj = Extension.Build(iBundle, "ShowCode", "ShowCode");
        mUI = aMainObj.AddComponent<MCollectionMenuUI>();
        mUI.transform.Translate(1000, 0, 0);
        mUI.gameObject.SetActive(true);

        yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(aMainObj));
        mUI.gameObject.SetActive(false);
        mUI.transform.Translate(-1000, 0, 0);

        MGameSys.Self.Anchor2D.AddChild(mUI.gameObject);
        mUI.LocalScale(Vector3.one);
        mUI.mOrinPos = mUI.transform.localPosition;
        // mOrinPos is the position the object was built at; HidePos is an x offset of 724.29.
        mUI.HidePos  = new Vector3((float)724.29,0,0);
		
        mUI.Init();
    }
}
