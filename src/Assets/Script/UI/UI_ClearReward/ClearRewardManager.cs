/*
 * Shows the post-battle clear-reward screen, or skips it and closes the battle and loading
 * screens. On the first call, Init creates the singleton and loads the asset bundle, and the
 * bundle callback builds the UI and then decides what to show. Later calls reuse the loaded UI and
 * make the same decision directly. If there is no bonus, or the PvE or siege auto mode is set, the
 * reward screen is skipped. Free releases the UI and the bundle and clears Self, so the next Init
 * loads them again.
 */
using UnityEngine;
using System.Collections;

public class TClearRewardManager
{
    /// <summary>
    /// Shared singleton. Null means the bundle is not loaded; Init sets it and Free clears it.
    /// </summary>
    public static TClearRewardManager Self;

    public MClearRewardUI mUI;

    public static IEnumerator Init()
    {
        // With no bonus, every mode takes the close path and no reward is shown.
        if (!GMsgWar.mIsGetBonus)
        {
            TMainUIManger.Self.mUI.FinishWar();
            TMainUIManger.Self.mUI.FinishWar2();
            yield return MGameSys.DoStartCoroutine(MLoadUI.Self.ChangeLoadPic());
            MGameSys.Self.LoadingIsOpen(false, eLoadAnimState.None);
            yield break;
        }
        if (Self != null)
        {
            if (MMapChanSys.Self.mMode == ePuzzleMode.PvE)
            {
                // The PvE auto path also hides the black frame and resets mIsGetBonus, which the
                // siege auto path does not.
                if (PuzzleConst.PvEAutoClearStage != 0)
                {
                    TMainUIManger.Self.mUI.FinishWar();
                    TMainUIManger.Self.mUI.FinishWar2();
                    yield return MGameSys.DoStartCoroutine(MLoadUI.Self.ChangeLoadPic());
                    MGameSys.Self.LoadingIsOpen(false, eLoadAnimState.None);
                    TMainUIManger.Self.mUI.mBlackFrame.SetActive(false);
                    GMsgWar.mIsGetBonus = false;
                    yield break;
                }

                yield return MGameSys.Self.StartCoroutine(TClearRewardManager.Self.mUI.ShowClearReward());
            }
            else if (MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE)
            {
                if (PuzzleConst.SiegePvEAuto == true)
                {
                    TMainUIManger.Self.mUI.FinishWar();
                    TMainUIManger.Self.mUI.FinishWar2();
                    yield return MGameSys.DoStartCoroutine(MLoadUI.Self.ChangeLoadPic());
                    MGameSys.Self.LoadingIsOpen(false, eLoadAnimState.None);
                    yield break;
                }
                yield return MGameSys.DoStartCoroutine(TClearRewardManager.Self.mUI.ShowPVPClearReward());
            }
            // Modes other than PvE and SiegePvE end here without showing anything.
            yield break;
        }
        // Self must be set before the load starts, because the callback's branches reach the UI
        // through Self.
        Self = new TClearRewardManager();
        yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(
            CBundle.ClearReward, ////ここでファイル名指定
            TClearRewardManager.Self.ClearRewardFinishData
       ));
    }

    ///隠すのではなくポインタから抜く
    public static IEnumerator Free()
    {
        // Calling Free before anything is loaded does nothing.
        if (Self == null)
            yield break;
        Self.mUI.RemoveParent();
        GAltasManger.FreeAltasBundle(Self.mUI.gameObject);        
        GAssetDLoad.FreeBundle(CBundle.ClearReward);
        Self.mUI.Free();
        // With Self null, the next Init takes the full load path again.
        Self = null;        
    }

    private IEnumerator ClearRewardFinishData(Object[] bundle)
    {
        yield return true;

        //ここでアプリケーションのアタッチ
        GameObject aMainObj = Extension.Build(bundle, "ClearReward", "ClearReward");
        mUI = aMainObj.AddComponent<MClearRewardUI>();
        // The UI is moved +1000 on x while the atlas coroutine runs and then moved -1000, so its
        // final position is unchanged.
        mUI.transform.Translate(1000, 0, 0);

        ///アルタス自動Find&Profab化
        yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(aMainObj));

        mUI.transform.Translate(-1000, 0, 0);

        ///2Dｱﾝｶｰにｱﾀｯﾁ
        MGameSys.Self.Anchor2D.AddChild(mUI.gameObject);
        mUI.LocalScale(Vector3.one);

        ///元の位置を求める
        mUI.mOrinPos = mUI.transform.localPosition;
        mUI.HidePos = mUI.transform.localPosition;

        ////初期化
        mUI.Init();

        // The UI stays inactive until a show coroutine runs.
        mUI.gameObject.SetActive(false);

        // This repeats Init's branching for the first load, because the Self != null path in Init
        // is skipped on that call.
        if (!GMsgWar.mIsGetBonus)
        {
            TMainUIManger.Self.mUI.FinishWar();
            TMainUIManger.Self.mUI.FinishWar2();
            yield return MGameSys.DoStartCoroutine(MLoadUI.Self.ChangeLoadPic());
            MGameSys.Self.LoadingIsOpen(false, eLoadAnimState.None);
            yield break;
        }

        if (MMapChanSys.Self.mMode == ePuzzleMode.PvE)
        {
            if (PuzzleConst.PvEAutoClearStage != 0)
            {
                TMainUIManger.Self.mUI.FinishWar();
                TMainUIManger.Self.mUI.FinishWar2();
                yield return MGameSys.DoStartCoroutine(MLoadUI.Self.ChangeLoadPic());
                MGameSys.Self.LoadingIsOpen(false, eLoadAnimState.None);
                TMainUIManger.Self.mUI.mBlackFrame.SetActive(false);
                GMsgWar.mIsGetBonus = false;
                yield break;
            }

            yield return MGameSys.Self.StartCoroutine(Self.mUI.ShowClearReward());
        }
        else if (MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE)
        {
            if (PuzzleConst.SiegePvEAuto == true)
            {
                TMainUIManger.Self.mUI.FinishWar();
                TMainUIManger.Self.mUI.FinishWar2();
                yield return MGameSys.DoStartCoroutine(MLoadUI.Self.ChangeLoadPic());
                MGameSys.Self.LoadingIsOpen(false, eLoadAnimState.None);
                yield break;
            }
            yield return MGameSys.DoStartCoroutine(TClearRewardManager.Self.mUI.ShowPVPClearReward());
        }
    }
}
