/*
 * Owns a singleton that loads the soldier list and sell soldier bundles in that order, builds a
 * view for each, and frees both in Free. The constructor fills 300 TIconInfo entries with random
 * data. The sell callback finishes by initialising the list view and hiding both objects.
 */
using System.Collections;
using UnityEngine;

public class TSoldierListManager
{
    public static TSoldierListManager Self;

    public MSoldierListUI mUI;
    public GameObject mObj;
    public MSoldierSellUI mUI_2;
    public GameObject mObj_2;

    public int mSerial;
    public int mSoldierCount;
    public int mSoldierCountMax;
    public TIconInfo[] mSoldierInfo;

    private TSoldierListManager()
    {
        mSerial = 15;
        mSoldierCount = 50;
        mSoldierCountMax = 100;
        mSoldierInfo = new TIconInfo[300];
        // Random.Range with ints excludes the upper bound: Serial falls in 1 to 999, ID is 1 or 2,
        // and IsUse is true when the draw is 1, about half the time.
        for (int i = 0; i < 300; i++)
        {
            mSoldierInfo[i].Serial = System.Convert.ToUInt32(UnityEngine.Random.Range(1, 1000));
            mSoldierInfo[i].ID = System.Convert.ToUInt16(UnityEngine.Random.Range(1, 3));
            mSoldierInfo[i].IsUse = (UnityEngine.Random.Range(1, 3) == 1) ? true : false;
        }
    }

    public static IEnumerator Init()
    {
        if (Self == null)
        {
            Self = new TSoldierListManager();
            // Order matters: SellSoldierFinishData calls mUI.Init, and mUI is assigned only in
            // SoldierListFinishData.
            yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.SoldierList, Self.SoldierListFinishData));
            yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.SellSoldier, Self.SellSoldierFinishData));
        }
    }

    public static IEnumerator Free()
    {
        if (Self == null)
            yield break;

        // Both views are detached from their parents before the frame yield; after it, each atlas,
        // bundle and view is released in turn.
        Self.mUI.RemoveParent();
        Self.mObj_2.transform.parent = null;
        yield return true;
        GAltasManger.FreeAltasBundle(Self.mUI.gameObject);
        GAssetDLoad.FreeBundle(CBundle.SoldierList);
        Self.mUI.Free();
        GAltasManger.FreeAltasBundle(Self.mObj_2);
        GAssetDLoad.FreeBundle(CBundle.SellSoldier);
        Self.mUI_2.Free();
        Self = null;
    }

    IEnumerator SoldierListFinishData(Object[] iBundle)
    {
        yield return true;

        mObj = Extension.Build(iBundle, "SoldierList", "SoldierList");
        mUI = mObj.AddComponent<MSoldierListUI>();
        mObj.transform.Translate(1000, 0, 0);
        mObj.SetActive(true);
        yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(mObj));

        MGameSys.Self.Anchor2D.AddChild(mUI.gameObject);
        mUI.LocalScale(Vector3.one);

        mUI.mOrinPos = new Vector3(25, 0, 100);
        mUI.HidePos = new Vector3(1000, 0, 100);
    }

    IEnumerator SellSoldierFinishData(Object[] iBundle)
    {
        yield return true;

        mObj_2 = Extension.Build(iBundle, "SellSoldier", "SellSoldier");
        mUI_2 = mObj_2.AddComponent<MSoldierSellUI>();
        mObj_2.transform.Translate(1000, 0, 0);
        mObj_2.SetActive(true);
        yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(mObj_2));

        MGameSys.Self.Anchor2D.AddChild(mObj_2);
        mUI_2.LocalScale(Vector3.one);

        mUI_2.mOrinPos = new Vector3(25, 0, -50);
        mUI_2.HidePos = new Vector3(1025, 0, -50);
        mUI_2.Init();

        // Init on the list view runs as a coroutine and is awaited before both objects are
        // deactivated, so each view starts hidden.
        yield return MGameSys.DoStartCoroutine(mUI.Init());
        mObj_2.SetActive(false);
        mObj.SetActive(false);
    }

    public void Visible(bool iBool)
    {
        if (iBool)
            mUI.Show();
        else
            mUI.UnShow();
    }
}
