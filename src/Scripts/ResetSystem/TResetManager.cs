/*
 * Owns the single reset screen. Init creates the Self instance once and loads the Reset bundle;
 * the bundle's callback builds MResetUI, restores its atlases while the object sits off to the
 * side, then parks it hidden under the 2D anchor and calls Init. Free undoes this in reverse order
 * and clears Self so Init can run again.
 */
using UnityEngine;
using System.Collections;
using System;

public class TResetManager 
{
    public static TResetManager Self;
    public MResetUI mUI;
	public TResetManager()
	{
	
	}
    public static IEnumerator Init()
    {
        yield return true;

        if (Self != null)
        {
            yield break;
        }
        Self = new TResetManager();
        yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.Reset, Self.ResetFinishData));
    }

    public static IEnumerator Free()
    {
        if (Self == null)
        {
            yield break;
        }
        yield return true;
        // Free needs mUI, which only ResetFinishData sets; the atlas and the bundle are released
        // before the object is destroyed.
        Self.mUI.RemoveParent();
        GAltasManger.FreeAltasBundle(Self.mUI.gameObject);
        GAssetDLoad.FreeBundle(CBundle.Reset);
        Self.mUI.Free();
        Self = null;
    }

    private IEnumerator ResetFinishData(UnityEngine.Object[] iBundle)
    {
        yield return true;
        GameObject aMainObj = Extension.Build(iBundle, "Reset", "Reset");
        mUI = aMainObj.AddComponent<MResetUI>();
        // The object is shifted 1000 units aside while its atlases are restored, then deactivated
        // and moved back before being parented.
        mUI.transform.Translate(1000, 0, 0);

        yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(aMainObj));
        mUI.gameObject.SetActive(false);
        mUI.transform.Translate(-1000, 0, 0);
        MGameSys.Self.Anchor2D.AddChild(mUI.gameObject);
        mUI.LocalScale(Vector3.one);
        // mOrinPos records the shown position after parenting and scaling, while HidePos is a
        // fixed spot that UnShow uses.
        mUI.mOrinPos = mUI.transform.localPosition;
        mUI.HidePos = new Vector3(46.18361f, -27.41017f, -442.9243f);
		
        mUI.Init();
    }
	
}
