/*
 * Singleton that loads, and later frees, the four power-mix screens: main mix, mix animation, mix
 * end and mix pro. Init creates Self once and loads the bundles one after another. Each finish
 * callback builds its prefab, plugs back its atlas, parents it under Anchor2D, attaches its UI
 * component with shown and hidden positions, calls Init and leaves it inactive. Free tears them
 * down in the same order and clears Self, so a later Init builds everything again.
 */
using UnityEngine;
using System.Collections;

public class TSoldierPowerMixManager
{
    /// <summary>
    /// Null until Init runs and null again after Free; Init and Free both test it to decide whether
    /// to act.
    /// </summary>
    static public TSoldierPowerMixManager Self;
    public MSoldierPowerMixUI mUI;
    public GameObject mObj;

    public MSoldierPowerMixAnimationUI mAnimationUI;
    public GameObject mAnimationObj;

    public MSoldierPowerMixEndUI mMixEndUI;
    public GameObject mMixEndObj;


    public MSoldierPowerMixProUI mMixProUI;
    public GameObject mMixProObj;

    TSoldierPowerMixManager() {


    }

    /// <summary>
    /// While Self is already set, repeated calls do nothing. Each load is awaited, so the four
    /// screens are built strictly in order.
    /// </summary>
    static public IEnumerator Init() {

        if (Self == null) {
            Self = new TSoldierPowerMixManager();
            yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.PowerMix, Self.PowerMixFinishData));
            yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.MixAnimation, Self.MixAnimationFinishData));
            yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.MixEnd, Self.MixEndFinishData));
            yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.PowerMixPro, Self.PowerMixProFinishData));
        }
        yield break;

    }

    /// <summary>
    /// Yields between screens, so the teardown spreads over several frames; Self is cleared only
    /// after the fourth screen is gone.
    /// </summary>
    static public IEnumerator Free() {



        //=== 第一個ui
        if (Self == null) {
            yield break;
        }
        // Each screen is detached, its atlas and bundle are freed, and then its object is
        // destroyed.
        Extension.RemoveParent(Self.mUI);
        GAltasManger.FreeAltasBundle(Self.mUI.gameObject);
        GAssetDLoad.FreeBundle(CBundle.PowerMix);
        Self.mUI.Free();
        yield return true;

        //=== 第二個ui
        Extension.RemoveParent(Self.mAnimationUI);
        GAltasManger.FreeAltasBundle(Self.mAnimationUI.gameObject);
        GAssetDLoad.FreeBundle(CBundle.MixAnimation);
        Self.mAnimationUI.Free();
        yield return true;

        //=== 第三個ui
        Extension.RemoveParent(Self.mMixEndUI);
        GAltasManger.FreeAltasBundle(Self.mMixEndUI.gameObject);
        GAssetDLoad.FreeBundle(CBundle.MixEnd);
        Self.mMixEndUI.Free();
        yield return true;

        //=== 第四個ui
        Extension.RemoveParent(Self.mMixProUI);
        GAltasManger.FreeAltasBundle(Self.mMixProUI.gameObject);
        GAssetDLoad.FreeBundle(CBundle.PowerMixPro);
        Self.mMixProUI.Free();
        Self = null;
        yield break;

    }

    //===第一個ui
    IEnumerator PowerMixFinishData(Object[] iBundle) {
        yield return true;
        mObj = iBundle.Build("PowerMix", "PowerMix");
        mObj.transform.Translate(1000, 0, 0);
        mObj.SetActive(true);
        yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(mObj));

        Extension.AddChild(MGameSys.Self.Anchor2D, mObj);
        mUI = mObj.AddComponent<MSoldierPowerMixUI>();
        mUI.mOrinPos = new Vector3(25, 0, 0);
        mUI.HidePos = new Vector3(1000, 0, 0);
        mUI.Init();
        mObj.SetActive(false);
        //=== 強制重設位置
        mUI.gameObject.transform.localPosition = new Vector3(1000, 0, 0);

    }

    //===第二個ui
    IEnumerator MixAnimationFinishData(Object[] iBundle) {
        yield return true;
        mAnimationObj = iBundle.Build("MixAnimation", "MixAnimation");
        mAnimationObj.transform.Translate(1000, 0, 0);
        mAnimationObj.SetActive(true);
        // The animation prefab's Bg child is destroyed before its atlas is plugged back.
        Object.Destroy(Extension.FindChild(mAnimationObj, "Bg").gameObject);

        yield return true;

        yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(mAnimationObj));

        Extension.AddChild(MGameSys.Self.Anchor2D, mAnimationObj);

        mAnimationUI = mAnimationObj.AddComponent<MSoldierPowerMixAnimationUI>();
        mAnimationUI.mOrinPos = new Vector3(25, 0, 0);
        mAnimationUI.HidePos = new Vector3(1000, 0, 0);
        mAnimationUI.Init();
        mAnimationObj.SetActive(false);
        //=== 強制重設位置
        mAnimationUI.gameObject.transform.localPosition = new Vector3(1000, 0, 0);

    }



    //===第三個ui
    IEnumerator MixEndFinishData(Object[] iBundle)
    {
        yield return true;
        mMixEndObj = iBundle.Build("MixEnd", "MixEnd");
        mMixEndObj.transform.Translate(1000, 0, 0);
        mMixEndObj.SetActive(true);
        yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(mMixEndObj));

        Extension.AddChild(MGameSys.Self.Anchor2D, mMixEndObj);
        mMixEndUI = mMixEndObj.AddComponent<MSoldierPowerMixEndUI>();
        // Mix end uses the same point for shown and hidden positions and ends at the local origin,
        // so it is not parked off to the side like the other screens.
        mMixEndUI.mOrinPos = new Vector3(0, 0, -150);
        mMixEndUI.HidePos = new Vector3(0, 0, -150);
        mMixEndUI.Init();
        mMixEndObj.SetActive(false);
        //=== 強制重設位置
        mMixEndUI.gameObject.transform.localPosition = new Vector3(0, 0, 0);

    }

    IEnumerator PowerMixProFinishData(Object[] iBundle)
    {
        yield return true;
        mMixProObj = iBundle.Build("PowerMixPro", "PowerMixPro");
        mMixProObj.transform.Translate(1000, 0, 0);
        mMixProObj.SetActive(true);
        yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(mMixProObj));

        Extension.AddChild(MGameSys.Self.Anchor2D, mMixProObj);
        mMixProUI = mMixProObj.AddComponent<MSoldierPowerMixProUI>();
        mMixProUI.mOrinPos = new Vector3(0, 0, -150);
        // Mix pro shows at z -150 and hides 1000 units along x.
        mMixProUI.HidePos = new Vector3(1000, 0, -150);
        mMixProUI.Init();
        mMixProObj.SetActive(false);
        //=== 強制重設位置
        mMixProUI.gameObject.transform.localPosition = new Vector3(1000, 0, 0);
    }

}
