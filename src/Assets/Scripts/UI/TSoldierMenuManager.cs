/*
 * Owns a singleton that loads the Soldier bundle twice and builds the same Soldier prefab into two
 * views, a soldier menu and a sell menu. Each view is placed, initialised and hidden in its own
 * callback. Free detaches both, yields a frame, then releases each view's atlas, the bundle and
 * the view.
 */
using System.Collections;
using UnityEngine;

public class TSoldierMenuManager
{
    public static TSoldierMenuManager Self;

    public MSoldierMenuUI mUI;
    public GameObject mObj;
    public MSellMenuUI mSellMenuUI;
    public GameObject mSellMenuObj;
    public TIconInfo mSoldierInfo;

    private TSoldierMenuManager() { }

    public static IEnumerator Init()
    {
        if (Self == null)
        {
            Self = new TSoldierMenuManager();
            yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.Soldier, Self.SoldierFinishData));
            yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.Soldier, Self.SellMenuFinishData));
        }
    }

    public static IEnumerator Free()
    {
        if (Self == null)
            yield break;

        Self.mUI.RemoveParent();
        Self.mSellMenuUI.RemoveParent();
        yield return true;
        GAltasManger.FreeAltasBundle(Self.mUI.gameObject);
        GAssetDLoad.FreeBundle(CBundle.Soldier);
        Self.mUI.Free();
        GAltasManger.FreeAltasBundle(Self.mSellMenuUI.gameObject);
        GAssetDLoad.FreeBundle(CBundle.Soldier);
        Self.mSellMenuUI.Free();
        Self = null;
    }

    IEnumerator SoldierFinishData(Object[] iBundle)
    {
        yield return true;

        mObj = Extension.Build(iBundle, "Soldier", "Soldier");
        mObj.transform.Translate(2000, 0, 0);
        mObj.SetActive(true);
        yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(mObj));
        // Here the component is added after the atlas step. After Init the object is deactivated
        // and moved to local x 1000, the same as HidePos, so the menu starts at its hidden
        // position.
        mUI = mObj.AddComponent<MSoldierMenuUI>();

        MGameSys.Self.Anchor2D.AddChild(mUI.gameObject);
        mUI.LocalScale(Vector3.one);
        mUI.mOrinPos = new Vector3(25, 0, 0);
        mUI.HidePos = new Vector3(1000, 0, 0);
        mUI.Init();
        mObj.SetActive(false);

        mUI.gameObject.transform.localPosition = new Vector3(1000, 0, 0);
    }

    IEnumerator SellMenuFinishData(Object[] iBundle)
    {
        yield return true;

        // Builds a second instance from the same bundle and prefab name as SoldierFinishData, set
        // up the same way but carrying MSellMenuUI.
        mSellMenuObj = Extension.Build(iBundle, "Soldier", "Soldier");
        mSellMenuObj.transform.Translate(2000, 0, 0);
        mSellMenuObj.SetActive(true);
        yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(mSellMenuObj));
        mSellMenuUI = mSellMenuObj.AddComponent<MSellMenuUI>();

        MGameSys.Self.Anchor2D.AddChild(mSellMenuUI.gameObject);
        mSellMenuUI.LocalScale(Vector3.one);
        mSellMenuUI.mOrinPos = new Vector3(25, 0, 0);
        mSellMenuUI.HidePos = new Vector3(1000, 0, 0);
        mSellMenuUI.Init();
        mSellMenuObj.SetActive(false);

        mSellMenuUI.gameObject.transform.localPosition = new Vector3(1000, 0, 0);
    }

    /// <summary>
    /// Only the soldier menu is shown or hidden here; the sell menu is not touched.
    /// </summary>
    public void Visible(bool iBool)
    {
        if (iBool)
        {
            mUI.Show();
        }
        else
        {
            mUI.UnShow();
        }
    }
}
