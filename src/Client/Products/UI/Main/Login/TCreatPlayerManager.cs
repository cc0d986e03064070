/*
 * Creates and frees the three character-creation panels as one unit: MPlayerNameUI, MSelectBtnUI
 * and MSortInfoUI, each built from its own bundle. Init creates the singleton once and loads the
 * bundles one after another, waiting for each handler before starting the next and logging a
 * timestamp after each. Each handler builds the object, attaches its UI component, parents it
 * under Anchor2D while inactive, sets mOrinPos and HidePos, then calls Init. Free undoes each
 * panel in the same four steps and clears Self.
 */
using UnityEngine;
using System.Collections;

public class TCreatPlayerManager
{
    public static TCreatPlayerManager Self;
    public MSelectBtnUI mSelectBtnUI;
    public MPlayerNameUI mPlayerNameUI;
    public MSortInfoUI mSortInfoUI;

    public static IEnumerator Init()
    {
        yield return true;
        // A call made while Self exists ends without loading anything.
        if (Self != null)
        {
            yield break;
        }
        Self = new TCreatPlayerManager();


        yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.PlayerName, Self.PlayerNameFinishData));
        DebugTime.ShowTime("PlayerName");
        yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.SelectBtn, Self.SelectBtnFinishData));
        DebugTime.ShowTime("SelectBtn");
        yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.SortInfo, Self.SortInfoFinishData));
        DebugTime.ShowTime("SortInfo");

    }

    public static IEnumerator Free()
    {
        if (Self == null)
        {
            yield break;
        }
        yield return true;
        // Detach first, then release the atlas and the bundle, then destroy the object.
        Self.mSelectBtnUI.RemoveParent();
        GAltasManger.FreeAltasBundle(Self.mSelectBtnUI.gameObject);
        GAssetDLoad.FreeBundle(CBundle.SelectBtn);
        Self.mSelectBtnUI.Free();

        Self.mPlayerNameUI.RemoveParent();
        GAltasManger.FreeAltasBundle(Self.mPlayerNameUI.gameObject);
        GAssetDLoad.FreeBundle(CBundle.PlayerName);
        Self.mPlayerNameUI.Free();

        Self.mSortInfoUI.RemoveParent();
        GAltasManger.FreeAltasBundle(Self.mSortInfoUI.gameObject);
        GAssetDLoad.FreeBundle(CBundle.SortInfo);
        Self.mSortInfoUI.Free();

        Self = null;
    }

    IEnumerator SelectBtnFinishData(Object[] iBundle)
    {
        yield return true;
        GameObject aMainObj = Extension.Build(iBundle, "SelectBtn", "SelectBtn");

        mSelectBtnUI = aMainObj.AddComponent<MSelectBtnUI>();

        mSelectBtnUI.transform.Translate(new Vector3(1000f, 0f, 0f));
       
        mSelectBtnUI.transform.Translate(new Vector3(-1000f, 0f, 0f));
        // Stays inactive until a transition activates it.
        mSelectBtnUI.gameObject.SetActive(false);
        MGameSys.Self.Anchor2D.AddChild(mSelectBtnUI.gameObject);

        mPlayerNameUI.LocalScale(Vector3.one);
        mSelectBtnUI.mOrinPos = new Vector3(44f, 143f, -371f);
        mSelectBtnUI.HidePos = new Vector3(614f, 143f, -371f);
        mSelectBtnUI.Init();

    }
    IEnumerator PlayerNameFinishData(Object[] iBundle)
    {
        yield return true;
        GameObject aMainObj = Extension.Build(iBundle, "PlayerName", "PlayerName");

        mPlayerNameUI = aMainObj.AddComponent<MPlayerNameUI>();
       
        // Moved 1000 units aside while the atlas is plugged back and the random-name tables load,
        // then moved back.
        mPlayerNameUI.transform.Translate(new Vector3(1000f, 0f, 0f));
        yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(aMainObj));
        // TPlayerRandomName.Init is awaited here, before the panel can be entered and InitInput
        // reads its tables.
        yield return  MGameSys.Self.StartCoroutine(TPlayerRandomName.Init());
        mPlayerNameUI.transform.Translate(new Vector3(-1000f, 0f, 0f));
        mPlayerNameUI.gameObject.SetActive(false);
        MGameSys.Self.Anchor2D.AddChild(mPlayerNameUI.gameObject);

        mPlayerNameUI.LocalScale(Vector3.one);
        // HidePos lies 570 units to the right of mOrinPos at the same height and depth.
        mPlayerNameUI.mOrinPos = new Vector3(44f, 143f, -371f);
        mPlayerNameUI.HidePos = new Vector3(614f, 143f, -371f);
        mPlayerNameUI.Init();

    }
    IEnumerator SortInfoFinishData(Object[] iBundle)
    {
        yield return true;
        GameObject aMainObj = Extension.Build(iBundle, "SortInfo", "SortInfo");

        mSortInfoUI = aMainObj.AddComponent<MSortInfoUI>();

        mSortInfoUI.transform.Translate(new Vector3(1000f, 0f, 0f));
        yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(aMainObj));
        mSortInfoUI.transform.Translate(new Vector3(-1000f, 0f, 0f));
        mSortInfoUI.gameObject.SetActive(false);
        MGameSys.Self.Anchor2D.AddChild(mSortInfoUI.gameObject);

        mPlayerNameUI.LocalScale(Vector3.one);
        // Sits lower than the other panels, at y -357, with HidePos 661 units to the right.
        mSortInfoUI.mOrinPos = new Vector3(0f, -357f, -371f);
        mSortInfoUI.HidePos = new Vector3(661f, -357f, -371f);
        mSortInfoUI.Init();

    }
}
