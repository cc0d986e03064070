/*
 * Plays a full-screen "power mix" result animation. It shows a central 3D avatar (or a second
 * avatar in the Pro flow), up to five small portrait frames, a burst effect and two text labels.
 * Init must run first: it finds the child frames and labels, builds both avatar objects, and adds
 * a full-screen collider and a UIButtonMessage. The caller then fills in the avatars, portraits,
 * mSubCount and the success level, and calls PowerMixToPowerMixAnimation or its Pro variant; these
 * start a timed coroutine. Taps then move the flow forward by swapping the button's functionName:
 * the first tap closes the end panel and the second tears the screen down.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 逻辑：
/// 中间人物是Avatar
/// 下面5个小人物是UITexture，读取SoldierInfo表,监控头像图(1，3，5)
/// 合击时的动作，NormalAttack的动作+合击词
/// 背后有一个爆炸的特效
/// 背后有黑白图，现在没有时间生成，所以直接用主界面的那张图
/// </summary>

public class MSoldierPowerMixAnimationUI : MBaseUI
{
    #region 物件

    /// <summary>
    /// Receives taps on the whole UI through the collider added in Init; its functionName decides
    /// what each tap does, and enabling or disabling it turns taps on or off.
    /// </summary>
    UIButtonMessage mBtnEvent;
    AnimationClip mSoldierIconMainAnimation;

    public SangoAvatar mSoldierAvatar;
    public SangoAvatar mSoldierAvatar2;
    /// <summary>
    /// Always five frames, filled in by Init from SoldierFrame_1..5 into indices 0..4.
    /// </summary>
    public GameObject[] mSoldierIconSub;


    /// <summary>
    /// Number of portrait frames the ready methods switch on, counting from index 0; it must not
    /// exceed 5, the array length.
    /// </summary>
    public int mSubCount = 0;
    public GameObject mEffectPrefab;
    public GameObject mEffectObj;
    public UILabel mPowerMixWord;
    public UILabel mSuccessWord;
    /// <summary>
    /// Set by SetSuccessLevelWord; for LB, LG, MB and MG bodies it picks the reaction animation: 1
    /// Cheer, 2 Smile, 3 Kiss, anything else Cheer.
    /// </summary>
    public int mSuccessLv = 0;
    /// <summary>
    /// When true, the avatar's particles stay hidden at the ready step and appear together with the
    /// burst effect 1.5 seconds later.
    /// </summary>
    public bool mShowParticleAfter = false;

    #endregion

    #region 方法

    public void Init()
    {
        mSoldierIconSub = new GameObject[5];
		mSoldierIconSub[0] = gameObject.FindChild("SoldierFrame_1").gameObject;
		mSoldierIconSub[1] = gameObject.FindChild("SoldierFrame_2").gameObject;
		mSoldierIconSub[2] = gameObject.FindChild("SoldierFrame_3").gameObject;
		mSoldierIconSub[3] = gameObject.FindChild("SoldierFrame_4").gameObject;
		mSoldierIconSub[4] = gameObject.FindChild("SoldierFrame_5").gameObject;
        mPowerMixWord = gameObject.FindChild("Word_Mix").GetComponent<UILabel>();
        mSuccessWord = gameObject.FindChild("Word_Succeed").GetComponent<UILabel>();
        // 合击武将                
        GameObject aSoldierObj = new GameObject("SoldierAvatar");
        aSoldierObj.transform.parent = transform;
        aSoldierObj.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        aSoldierObj.transform.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
        aSoldierObj.transform.localPosition = new Vector3(-25f, -200f, 0f);
        aSoldierObj.AddComponent<Avatar>();
        mSoldierAvatar = aSoldierObj.AddComponent<SangoAvatar>();
        // The rotator spins from 180 to -180 degrees on Y, one full turn every 7 seconds, looping;
        // it only starts when a coroutine calls Begin.
        MRotator aRotator = aSoldierObj.AddComponent<MRotator>();
        aRotator.mFrom = new Vector3(0f, 180f, 0f);
        aRotator.mTo = new Vector3(0f, 180f - 360f, 0f);
        aRotator.mDuration = 7f;
        aRotator.mLoop = true;

        GameObject aSoldierObj2 = new GameObject("SoldierAvatar2");
        aSoldierObj2.transform.parent = transform;
        aSoldierObj2.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        aSoldierObj2.transform.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
        aSoldierObj2.transform.localPosition = new Vector3(-25f, -200f, 0f);
        aSoldierObj2.AddComponent<Avatar>();
        mSoldierAvatar2 = aSoldierObj2.AddComponent<SangoAvatar>();
        aRotator = aSoldierObj2.AddComponent<MRotator>();
        aRotator.mFrom = new Vector3(0f, 180f, 0f);
        aRotator.mTo = new Vector3(0f, 180f - 360f, 0f);
        aRotator.mDuration = 7f;
        aRotator.mLoop = true;
        // A 1000x1000 box gives UIButtonMessage a surface to catch clicks across the screen.
        gameObject.AddComponent<BoxCollider>().size = new Vector3(1000, 1000, 20);
        gameObject.GetComponent<BoxCollider>().center = new Vector3(0, 0, -250);
        mBtnEvent = gameObject.AddComponent<UIButtonMessage>();
        mBtnEvent.target = gameObject;

        // The effect is built once here and stays hidden until 1.5 seconds into PlayEffect or
        // PlayEffectPro.
        mEffectObj = GBuild.BuildPrefab("Puzzle/E00619_e");
        mEffectObj.transform.parent = this.transform;
        mEffectObj.LocalPostion(Vector3.zero);
        mEffectObj.LocalScale(Vector3.one);
        mEffectObj.SetActive(false);
    }

    public void Free()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// 播放合击动作
    /// </summary>
    public void PowerMixToPowerMixAnimation()
    {
        // Hides the manager's screen and moves the shared black frame to z 200; both OnFinish
        // methods turn it off and move it back to z 0.
        TMainUIManger.Self.mUI.mNowUI = this;
        TSoldierPowerMixManager.Self.mObj.SetActive(false);
        TMainUIManger.Self.mUI.mBlackFrame.SetActive(true);
        TMainUIManger.Self.mUI.mBlackFrame.transform.localPosition = new Vector3(-454.7236f, 670.0883f, 200f);
        Show(gameObject, "OnReadyToPlay");
    }

    /// <summary>
    /// Same as PowerMixToPowerMixAnimation, but hands Show the Pro ready method, which plays the
    /// second avatar.
    /// </summary>
    public void PowerMixProToPowerMixProAnimation()
    {

        TMainUIManger.Self.mUI.mNowUI = this;
        TSoldierPowerMixManager.Self.mObj.SetActive(false);
        TMainUIManger.Self.mUI.mBlackFrame.SetActive(true);
        TMainUIManger.Self.mUI.mBlackFrame.transform.localPosition = new Vector3(-454.7236f, 670.0883f, 200f);
        Show(gameObject, "OnReadyToPlayPro");
    }

    #region 合体技，大人物外围下方的下个人物图
    /// <summary>
    /// 准备阶段
    /// </summary>
    public void OnReadyToPlay()
    {
        mSoldierAvatar.gameObject.SetActive(true);
        // With mShowParticleAfter set, particles are held back here and turned on by PlayEffect
        // when the effect appears.
        if (mShowParticleAfter)
        {
            mSoldierAvatar.SetPlayerParticleVisible(false);
        }
        else
        {
            mSoldierAvatar.SetPlayerParticleVisible(true);
        }

        for (int i = 0; i < mSubCount; i++)
        {
            mSoldierIconSub[i].gameObject.SetActive(true);
        }
        // Taps stay off during the animation, so a leftover functionName cannot fire midway; the
        // coroutine turns them back on at its end.
        SetBtnEventEnable(false);
        mPowerMixWord.gameObject.SetActive(true);
        mSuccessWord.gameObject.SetActive(true);
        // The coroutine runs on MGameSys instead of on this component.
        MGameSys.DoStartCoroutine(PlayEffect());
    }

    public void OnReadyToPlayPro()
    {
        mSoldierAvatar.gameObject.SetActive(true);
        mSoldierAvatar2.gameObject.SetActive(false);
        for (int i = 0; i < mSubCount; i++)
        {
            mSoldierIconSub[i].gameObject.SetActive(true);
        }
        SetBtnEventEnable(false);
        mPowerMixWord.gameObject.SetActive(true);
        mSuccessWord.gameObject.SetActive(true);
        MGameSys.DoStartCoroutine(PlayEffectPro());
    }

#region 特效合击阶段

    /// <summary>
    /// Timeline: 1.5 s wait, then the effect appears; 1 s later the reaction plays by body type;
    /// then rotation begins, followed by either an immediate teardown or the end panel.
    /// </summary>
    public IEnumerator PlayEffect()
    { 
        yield return new WaitForSeconds(1.5f);
        mEffectObj.SetActive(true);       
        if (mShowParticleAfter)
        {
            mSoldierAvatar.SetPlayerParticleVisible(true);
        }
        yield return new WaitForSeconds(1f);
        // LB, LG, MB and MG bodies react according to mSuccessLv; SC plays Idle and then SpAtk1;
        // any other body type just waits 0.5 s.
        switch (mSoldierAvatar.mBodyType)
        {
            case "LB":
            case "LG":
            case "MB":
            case "MG":
                switch (mSuccessLv)
                { 
                    case 1:
                        yield return MGameSys.DoStartCoroutine(mSoldierAvatar.PlayAnim(eSangoAnim.Cheer));
                        break;
                    case 2:
                        yield return MGameSys.DoStartCoroutine(mSoldierAvatar.PlayAnim(eSangoAnim.Smile));
                        break;
                    case 3:
                        yield return MGameSys.DoStartCoroutine(mSoldierAvatar.PlayAnim(eSangoAnim.Kiss));
                        break;
                    default:
                        yield return MGameSys.DoStartCoroutine(mSoldierAvatar.PlayAnim(eSangoAnim.Cheer));
                        break;
                }
                
                break;
            case "SC":
                yield return MGameSys.DoStartCoroutine(mSoldierAvatar.PlayAnim(eSangoAnim.Idle));
                yield return MGameSys.DoStartCoroutine(mSoldierAvatar.PlayAnim(eSangoAnim.SpAtk1));
                break;
            default:
                yield return new WaitForSeconds(.5f);
                break;
        }
        mSoldierAvatar.GetComponent<MRotator>().Begin();
        // When GMark.Is reports false for the player's GameMark and 1, the end panel is skipped.
        // The block then repeats the teardown of MixAnimationToPowerMix_OnFinish, apart from the
        // black-frame steps, and stops.
        if (!GMark.Is(GManData.mPlayer.GameMark, 1))
        {
            mEffectObj.SetActive(false);
            mSoldierAvatar.gameObject.SetActive(false);
            mSoldierAvatar.GetComponent<MRotator>().enabled = false;
            mSoldierAvatar.transform.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
            mBtnEvent.functionName = string.Empty;
            for (int i = 0; i < 5; i++)
            {
                mSoldierIconSub[i].SetActive(false);
            }
            TSoldierPowerMixManager.Self.mObj.SetActive(true);
            TSoldierPowerMixManager.Self.mObj.SendMessage("MixAnimationToPowerMix_OnFinish", SendMessageOptions.DontRequireReceiver);
            UnShow();
            yield break;
        }
        // Otherwise the labels hide and the end panel shows; after 0.5 s the button is armed with
        // MixEndOff, so the first tap closes that panel.
        mPowerMixWord.gameObject.SetActive(false);
        mSuccessWord.gameObject.SetActive(false);
        TSoldierPowerMixManager.Self.mMixEndUI.Show();
        yield return new WaitForSeconds(.5f);
        mBtnEvent.functionName = "MixEndOff";
        SetBtnEventEnable(true);
    }

    /// <summary>
    /// Pro timeline: at 1.5 s the first avatar is swapped for the second. Body types branch as in
    /// PlayEffect, but SC plays Idle and then waits 0.5 s. There is no GameMark branch, and the
    /// button is armed with MixEndOffPro.
    /// </summary>
    public IEnumerator PlayEffectPro()
    { 
        yield return new WaitForSeconds(1.5f);
        mEffectObj.SetActive(true);
        mSoldierAvatar.gameObject.SetActive(false);
        mSoldierAvatar2.gameObject.SetActive(true);

        yield return new WaitForSeconds(1f);
        switch (mSoldierAvatar2.mBodyType)
        {
            case "LB":
            case "LG":
            case "MB":
            case "MG":
                switch (mSuccessLv)
                {
                    case 1:
                        yield return MGameSys.DoStartCoroutine(mSoldierAvatar2.PlayAnim(eSangoAnim.Cheer));
                        break;
                    case 2:
                        yield return MGameSys.DoStartCoroutine(mSoldierAvatar2.PlayAnim(eSangoAnim.Smile));
                        break;
                    case 3:
                        yield return MGameSys.DoStartCoroutine(mSoldierAvatar2.PlayAnim(eSangoAnim.Kiss));
                        break;
                    default:
                        yield return MGameSys.DoStartCoroutine(mSoldierAvatar2.PlayAnim(eSangoAnim.Cheer));
                        break;
                }
                
                break;
            case "SC":
                yield return MGameSys.DoStartCoroutine(mSoldierAvatar2.PlayAnim(eSangoAnim.Idle));
                yield return new WaitForSeconds(.5f);
                break;
            default:
                yield return new WaitForSeconds(.5f);
                break;
        }
        mSoldierAvatar2.GetComponent<MRotator>().Begin();
        mPowerMixWord.gameObject.SetActive(false);
        mSuccessWord.gameObject.SetActive(false);
        TSoldierPowerMixManager.Self.mMixEndUI.Show();
        yield return new WaitForSeconds(.5f);
        mBtnEvent.functionName = "MixEndOffPro";
        SetBtnEventEnable(true);
    }

    /// <summary>
    /// Reached by a tap after MixEndOff; iGO is the object UIButtonMessage passes in. It stops and
    /// resets the rotation to 180 so the next run starts with the same facing. It hides all five
    /// frames whatever mSubCount was, then re-shows the manager's screen and forwards the same
    /// message name, without failing if nothing receives it.
    /// </summary>
    public void MixAnimationToPowerMix_OnFinish(GameObject iGO)
    {
        TMainUIManger.Self.mUI.mBlackFrame.SetActive(false);
        TMainUIManger.Self.mUI.mBlackFrame.transform.localPosition = new Vector3(-454.7236f, 670.0883f, 0f);
        mEffectObj.SetActive(false);
        mSoldierAvatar.gameObject.SetActive(false);
        mSoldierAvatar.GetComponent<MRotator>().enabled = false;
        mSoldierAvatar.transform.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
        mBtnEvent.functionName = string.Empty;
        for (int i = 0; i < 5; i++)
        {
            mSoldierIconSub[i].SetActive(false);
        }
        TSoldierPowerMixManager.Self.mObj.SetActive(true);
        TSoldierPowerMixManager.Self.mObj.SendMessage("MixAnimationToPowerMix_OnFinish", SendMessageOptions.DontRequireReceiver);
        UnShow();
    }

    /// <summary>
    /// Pro teardown: it also clears and resets the second avatar. If CheckPowerLeader returns true,
    /// it returns before showing the soldier list and before UnShow.
    /// </summary>
    public void MixAnimationToPowerMixPro_OnFinish(GameObject iGO)
    {
        TMainUIManger.Self.mUI.mBlackFrame.SetActive(false);
        TMainUIManger.Self.mUI.mBlackFrame.transform.localPosition = new Vector3(-454.7236f, 670.0883f, 0f);
        mEffectObj.SetActive(false);

        mSoldierAvatar.Clear();
        mSoldierAvatar.gameObject.SetActive(false);
        mSoldierAvatar.GetComponent<MRotator>().enabled = false;
        mSoldierAvatar.transform.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
        mSoldierAvatar2.Clear();
        mSoldierAvatar2.gameObject.SetActive(false);
        mSoldierAvatar2.GetComponent<MRotator>().enabled = false;
        mSoldierAvatar2.transform.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));

        mBtnEvent.functionName = string.Empty;
        for (int i = 0; i < 5; i++)
        {
            mSoldierIconSub[i].SetActive(false);
        }
        if (TMainUIManger.Self.mUI.CheckPowerLeader()) 
            return;      
        TSoldierListManager.Self.mObj.SetActive(true);
        TMainUIManger.Self.mUI.RetrunBack(TSoldierListManager.Self.mObj, "PowerMixProToSoldierList");
        UnShow();
    }

    /// <summary>
    /// First tap after the normal animation: hides the end panel and rewires the button so the next
    /// tap runs MixAnimationToPowerMix_OnFinish.
    /// </summary>
    public void MixEndOff()
    {        
        TSoldierPowerMixManager.Self.mMixEndUI.UnShow();   
        mBtnEvent.functionName = "MixAnimationToPowerMix_OnFinish";
        SetBtnEventEnable(true);
    }

    /// <summary>
    /// Pro counterpart of MixEndOff; the next tap runs MixAnimationToPowerMixPro_OnFinish.
    /// </summary>
    public void MixEndOffPro()
    {             
        TSoldierPowerMixManager.Self.mMixEndUI.UnShow();
        mBtnEvent.functionName = "MixAnimationToPowerMixPro_OnFinish";
        SetBtnEventEnable(true);
    }
#endregion

    #endregion


    /// <summary>
    /// 设置大人物头像
    /// </summary>
    /// <param name="iID"></param>
    public IEnumerator SetSoldierInfo(int iID, byte iMark)
    {
        // Loads the model for iID. The second argument is GMark.Is applied to iMark and 1.
        yield return MGameSys.Self.StartCoroutine(mSoldierAvatar.SetNPCID(iID, GMark.Is(iMark, 1)));
        TFileMonsterDataC aMonsterData = TFileMonster.Self.mMonster.FindData(iID);
        // 160 stays the factor only for unlisted body types. Listed types read NPCLevelInfo at
        // STAR - 1, so a 1-star monster uses entry 0, and STAR must be at least 1. SC uses MScale
        // like MB and MG.
        float aSacle = 160f;
        switch (mSoldierAvatar.mBodyType)
        {
            case "LB":
            case "LG":
                aSacle = PuzzleConst.NPCLevelInfo[aMonsterData.STAR - 1].LSacle;
                break;
            case "MB":
            case "MG":
                aSacle = PuzzleConst.NPCLevelInfo[aMonsterData.STAR - 1].MScale;
                break;
            case "SC":
                aSacle = PuzzleConst.NPCLevelInfo[aMonsterData.STAR - 1].MScale;
                break;
            default:
                break;
        }
        Vector3 aOrigScale = mSoldierAvatar.mAvatar.mOrigScale;
        // The factor multiplies each axis of the avatar's original scale; for example, factor 160
        // and an original scale of (0.01, 0.01, 0.01) give (1.6, 1.6, 1.6).
        mSoldierAvatar.oRole.transform.localScale = new Vector3(aSacle * aOrigScale.x, aSacle * aOrigScale.y, aSacle * aOrigScale.z);
        yield return MGameSys.Self.StartCoroutine(mSoldierAvatar.PlayAnim(eSangoAnim.Idle));

    }

    public IEnumerator SetSoldier2Info(int iID, byte iMark)
    {
        // ID 0 means there is no second avatar: nothing is loaded, and mSoldierAvatar2 keeps
        // whatever it held before.
        if (iID == 0)
            yield break;
        yield return MGameSys.Self.StartCoroutine(mSoldierAvatar2.SetNPCID(iID, GMark.Is(iMark, 1)));
        TFileMonsterDataC aMonsterData = TFileMonster.Self.mMonster.FindData(iID);
        float aSacle = 160f;
        switch (mSoldierAvatar2.mBodyType)
        {
            case "LB":
            case "LG":
                aSacle = PuzzleConst.NPCLevelInfo[aMonsterData.STAR - 1].LSacle;
                break;
            case "MB":
            case "MG":
                aSacle = PuzzleConst.NPCLevelInfo[aMonsterData.STAR - 1].MScale;
                break;          
            case "SC":
                aSacle = PuzzleConst.NPCLevelInfo[aMonsterData.STAR - 1].MScale;
                break;
            default:
                break;
        }
        Vector3 aOrigScale = mSoldierAvatar2.mAvatar.mOrigScale;
        mSoldierAvatar2.oRole.transform.localScale = new Vector3(aSacle * aOrigScale.x, aSacle * aOrigScale.y, aSacle * aOrigScale.z);
        yield return MGameSys.Self.StartCoroutine(mSoldierAvatar2.PlayAnim(eSangoAnim.Idle));
    }

    /// <summary>
    /// 设置小人物头像
    /// </summary>
    /// <param name="iID"></param>
    /// <param name="iIndex"></param>
    public IEnumerator SetSoldierIconSub(int iID, int iIndex)
    {
        // iIndex selects frame 0 to 4; the portrait is drawn into that frame's object.
        yield return MGameSys.Self.StartCoroutine(TSoldierPicManager.Self.SetMonterPic(mSoldierIconSub[iIndex], iID, true, true));
    }

    public void ClearSub()
    { 
        // Hides all five frames, whatever mSubCount is.
        for (int i = 0; i < 5; i++)
        {
            mSoldierIconSub[i].SetActive(false);
        }
    }
    /// <summary>
    /// 为了后端不改动，使用mSuccessLv来传值
    /// 1，数值成功
    /// 2，数值大吉
    /// 3，数值圆满
    /// </summary>
    public void SetSuccessLevelWord(int iLv)
    {
        // Levels 1 to 3 share heading 10049 and use success texts 10050, 10051 and 10052; levels 2
        // and 3 are padded with four spaces. Level 101 uses heading 10028 with text 10050, and any
        // other value matches level 1.
        switch (iLv)
        { 
            case 1:
                mPowerMixWord.text = TUITextManager.Self.GetUIText(10049);
                mSuccessWord.text = TUITextManager.Self.GetUIText(10050) + "!!!";
                break;
            case 2:
                mPowerMixWord.text = TUITextManager.Self.GetUIText(10049);
                mSuccessWord.text = "    " + TUITextManager.Self.GetUIText(10051) + "!!!";
                break;
            case 3:
                mPowerMixWord.text = TUITextManager.Self.GetUIText(10049);
                mSuccessWord.text = "    " + TUITextManager.Self.GetUIText(10052) + "!!!";
                break;
            case 101:
                mPowerMixWord.text = TUITextManager.Self.GetUIText(10028); 
                mSuccessWord.text = TUITextManager.Self.GetUIText(10050) + "!!!";
                break;
            default:
                mPowerMixWord.text = TUITextManager.Self.GetUIText(10049);
                mSuccessWord.text = TUITextManager.Self.GetUIText(10050) + "!!!";
                break;
        }
        // Stored after the texts so PlayEffect picks the reaction; 101 and other unlisted values
        // fall to Cheer there.
        mSuccessLv = iLv;
    }

    public void SetBtnEventEnable(bool iBool)
    {
        // Enables or disables the UIButtonMessage component itself; when it is off, taps send
        // nothing.
        mBtnEvent.enabled = iBool;
    }

    #endregion
}
