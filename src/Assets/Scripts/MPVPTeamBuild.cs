/*
 * Builds and runs the screen where the player arranges two monster teams: a five-slot team on the
 * first tab and a ten-slot team on the second, plus a pre-battle view that shows a chosen friend's
 * five monsters under the player's team. Init creates every slot object and binds each click to a
 * method on this object by name, so those method names must match the strings passed to
 * UIButtonMessage and BackBtn. Team arrays in the player save hold item index plus one, with zero
 * for an empty slot. A slot click hands control to the soldier list, and the choice comes back
 * through mItemIdx into ChangeToMonster, or as a whole list into ChangeTeamData. Edits set dirty
 * flags that ChangeTeamFinish turns into at most one send per team, and mIsGoWar switches between
 * the editing view and the pre-battle view, where slot edits are blocked.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 出征小隊建置
/// </summary>
public class MPVPTeamBuild : MBaseUI
{
    /// <summary>
    /// Index into the player's ItemAy picked for the selected slot. ChangeToMonster stores it plus
    /// one, and treats any negative value as a request to empty the slot. MonsterChange sets it to
    /// -1 before leaving the screen.
    /// </summary>
    public int mItemIdx;
    /// <summary>
    /// 目前階段
    /// </summary>
    public ePVPTeam mState;

    /// <summary>
    /// Page1的BtnWord
    /// </summary>
    private TextMesh mPage1BtnWord;
    /// <summary>
    /// Page2的BtnWord
    /// </summary>
    private TextMesh mPage2BtnWord;
    /// <summary>
    /// Page1的Btn背景
    /// </summary>
    private UISprite mPage1BtnBg;
    /// <summary>
    /// Page2的Btn背景
    /// </summary>
    private UISprite mPage2BtnBg;

    /// <summary>
    /// 各怪物的成本
    /// </summary>
    private TextMesh[] mPage1CosAy;
    /// <summary>
    /// 隊形名稱
    /// </summary>
    private TextMesh mFormationName;
    /// <summary>
    /// 隊形內容
    /// </summary>
    private TextMesh mFormationContent;
    /// <summary>
    /// 全體成本
    /// </summary>
    private TextMesh mAllCos;
    /// <summary>
    /// 隊伍總血量
    /// </summary>
    private TextMesh mHp;
    /// <summary>
    /// 隊伍總心率
    /// </summary>
    private TextMesh mHeart;
    /// <summary>
    /// 隊伍總紅色攻擊力
    /// </summary>
    private TextMesh mRedAtk;
    /// <summary>
    /// 隊伍總藍色攻擊力
    /// </summary>
    private TextMesh mBlueAtk;
    /// <summary>
    /// 隊伍總綠色攻擊力
    /// </summary>
    private TextMesh mGreenAtk;
    /// <summary>
    /// 隊伍總暗色攻擊力
    /// </summary>
    private TextMesh mBlackAtk;
    /// <summary>
    /// 隊伍總亮色攻擊力
    /// </summary>
    private TextMesh mLightAtk;
    /// <summary>
    /// 戰力評價
    /// </summary>
    private TextMesh mFightPower;

    /// <summary>
    /// PVP隊伍的總物件
    /// </summary>
    private GameObject mPVPTeam;
    /// <summary>
    /// PVP隊伍的士兵物件陣列
    /// </summary>
    private GameObject[] mPVPSoldierAy;
    /// <summary>
    /// 排佈圖隊伍的總物件
    /// </summary>
    private GameObject mDPVPTeam;
    /// <summary>
    /// 排佈圖隊伍的士兵物件陣列
    /// </summary>
    private GameObject[] mDPVPSoldierAy;
    /// <summary>
    /// 好友隊伍的總物件
    /// </summary>
    private GameObject mFPVPTeam;
    /// <summary>
    /// 好友隊伍的士兵物件陣列
    /// </summary>
    private GameObject[] mFPVPSoldierAy;

    /// <summary>
    /// 全體隊長成本
    /// </summary>
    private int mAllLeaderCos;

    /// <summary>
    /// Page1Btn的點選事件
    /// </summary>
    private UIButtonMessage mPage1Btn;
    /// <summary>
    /// Page2Btn的點選事件
    /// </summary>
    private UIButtonMessage mPage2Btn;

    /// <summary>
    /// Page1的物件
    /// </summary>
    private GameObject mPage1Obj;
    /// <summary>
    /// Page2的物件
    /// </summary>
    private GameObject mPage2Obj;
    /// <summary>
    /// Page3的物件
    /// </summary>
    private GameObject mPage3Obj;

    /// <summary>
    /// 隊形說明
    /// </summary>
	private TextMesh mFormationWord;
    /// <summary>
    /// 右下角list訊息框的物件
    /// </summary>
	private GameObject mListFrameObj;
    /// <summary>
    /// 右下角list訊息框的下方白色框的物件
    /// </summary>
    private GameObject mWhiteFrameObj;

    /// <summary>
    /// UIPanel
    /// </summary>
    private UIPanel mPanel;

    /// <summary>
    /// 開始按鈕
    /// </summary>
    private UIButtonMessage mStartWarBtn;
    /// <summary>
    /// A copy of the start button built at the end of Init. ButtonPosAdjustment shows it only in
    /// SiegePvE mode and rewrites its label, and what a click does depends on mStartWarKind.
    /// </summary>
    public UIButtonMessage mStartAutoWarBtn;
    /// <summary>
    /// 開始的種類
    /// 0:無/1:自動單人PvE/2:自動多人PvE
    /// </summary>
    private byte mStartWarKind;

    /// <summary>
    /// 選到的Idx
    /// </summary>
    private int mSelectIdx;

    /// <summary>
    /// PVP是否有改變資料
    /// </summary>
    private bool mIsPVPChangeData;
    /// <summary>
    /// 排佈圖是否有改變資料
    /// </summary>
    private bool mIsDBChangeData;

    /// <summary>
    /// 暫存PVP隊伍的陣列
    /// </summary>
    private byte[] mTempPVPTeam;
    /// <summary>
    /// 暫存Double隊伍的陣列
    /// </summary>
    private byte[] mTempDBTeam;

    /// <summary>
    /// True only in the pre-battle view entered through PVPShowUI. While it is set, cost labels
    /// stay hidden, SetPVPSoldierContent also fills the friend row, MonsterChange ignores clicks,
    /// and SoldierListToPVPTeamBuild goes back to the pre-battle view instead of the editing view.
    /// </summary>
    private bool mIsGoWar;

    /// <summary>
    /// 敵方戰力文字
    /// </summary>
    private TextMesh mEenmyFight;

    /// <summary>
    /// 是否已經組建過場景
    /// </summary>
    public bool mIsBuild;

    /// <summary>
    /// Must run once before any other method, because every other method reads the fields it fills.
    /// It finds existing children by path strings, and it ends its layout with a call to
    /// Page1Event, so the first tab and its totals are already computed from PvPTeam before the
    /// screen is first shown.
    /// </summary>
    public void Init()
    {
        // A fresh screen starts with nothing queued to send, and with slot pictures not yet built;
        // ShowUI builds them on its first run.
        mIsBuild = false;
        mIsPVPChangeData = false;
        mIsDBChangeData = false;
        mIsGoWar = false;
        //ok的初始化設定
        mStartWarBtn = this.AddComponent<UIButtonMessage>("OkBtn");
        mStartWarBtn.trigger = UIButtonMessage.Trigger.OnClick;
        mStartWarBtn.target = gameObject;
        mStartWarBtn.functionName = "StartWarEvent";
        // This first position is temporary. Once the auto button copy takes this spot near the end
        // of Init, the start button is moved again.
        Extension.LocalPostion(mStartWarBtn, new Vector3(-26.70502f, -392.5404f, 106.6604f));
        mStartWarBtn.GetComponent<UIButtonOffset>().enabled = false;
        TextMesh lMeshMesh = this.GetComponent<TextMesh>("OkBtn/Word");
        TDynamicTextManager.Self.AddFont(lMeshMesh);
        lMeshMesh.text = (TUITextManager.Self.GetUIText(200243).ToHtmlColor("#FFFF99"));
        Extension.LocalPostion(lMeshMesh.gameObject, new Vector3(31.88701f, -1.162234f, -19.86374f));

        // The enemy power label is cloned from the button's word label and reparented under the
        // start button. SetContent fills its text and tint later. ButtonPosAdjustment expects the
        // auto button copy to hold a child with this same name at mStartAutoWarBtn/mEenmyFight.
        mEenmyFight = GBuild.BuildGameObject(lMeshMesh.gameObject).GetComponent<TextMesh>();
        mEenmyFight.gameObject.name = "mEenmyFight";
        Extension.AddChild(mStartWarBtn, mEenmyFight.gameObject);
        TDynamicTextManager.Self.AddFont(mEenmyFight);
        Extension.LocalPostion(mEenmyFight.gameObject, new Vector3(6.571323f, -30.91129f, -19.86374f));
        Extension.LocalScale(mEenmyFight.gameObject, new Vector3(1f, 1f, 1f));
        mEenmyFight.characterSize = 5;

        TextMesh lTempFriend = this.GetComponent<TextMesh>("Page3/Word_Title_Friend");
        TDynamicTextManager.Self.AddFont(lTempFriend);
        lTempFriend.text = (TUITextManager.Self.GetUIText(200021).ToHtmlColor("#FFFF99"));

        mPanel = GetComponent<UIPanel>();
        mListFrameObj = this.FindChild("ListFrame").gameObject;
        mWhiteFrameObj = this.FindChild("ListFrame/Frame/WhiteFrame_1_2").gameObject;
        mPage1Obj = this.FindChild("Page1").gameObject;
        mPage2Obj = this.FindChild("Page2").gameObject;
        mPage3Obj = this.FindChild("Page3").gameObject;

        //Page1BtnBtn的初始化設定
        mPage1Btn = this.AddComponent<UIButtonMessage>("PageBtn_1");
        mPage1Btn.trigger = UIButtonMessage.Trigger.OnClick;
        mPage1Btn.target = gameObject;
        mPage1Btn.functionName = "Page1Event";
        // With UIButton disabled, the tab's look is set only by Page1Event and Page2Event, which
        // write sprite, colour and depth directly.
        mPage1Btn.GetComponent<UIButton>().enabled = false;

        //Page2BtnBtn的初始化設定
        mPage2Btn = this.AddComponent<UIButtonMessage>("PageBtn_2");
        mPage2Btn.trigger = UIButtonMessage.Trigger.OnClick;
        mPage2Btn.target = gameObject;
        mPage2Btn.functionName = "Page2Event";
        mPage2Btn.GetComponent<UIButton>().enabled = false;

        mPage1BtnBg = this.GetComponent<UISprite>("PageBtn_1/Background");
        mPage2BtnBg = this.GetComponent<UISprite>("PageBtn_2/Background");
        mFightPower = this.GetComponent<TextMesh>("ListFrame/Word_Title_TeamSkillList");
        TDynamicTextManager.Self.AddFont(mFightPower);

        mAllCos = this.GetComponent<TextMesh>("ListFrame/Word_TotalCost_Num");
        TDynamicTextManager.Self.AddFont(mAllCos);

        mHp = this.GetComponent<TextMesh>("ListFrame/Word_TotalHp_Num");
        TDynamicTextManager.Self.AddFont(mHp);

        mHeart = this.GetComponent<TextMesh>("ListFrame/Word_Heart_Num");
        TDynamicTextManager.Self.AddFont(mHeart);

        mRedAtk = this.GetComponent<TextMesh>("ListFrame/Word_Fire_Num");
        TDynamicTextManager.Self.AddFont(mRedAtk);

        mBlueAtk = this.GetComponent<TextMesh>("ListFrame/Word_Water_Num");
        TDynamicTextManager.Self.AddFont(mBlueAtk);

        mGreenAtk = this.GetComponent<TextMesh>("ListFrame/Word_Green_Num");
        TDynamicTextManager.Self.AddFont(mGreenAtk);

        mBlackAtk = this.GetComponent<TextMesh>("ListFrame/Word_Dark_Num");
        TDynamicTextManager.Self.AddFont(mBlackAtk);

        mLightAtk = this.GetComponent<TextMesh>("ListFrame/Word_Light_Num");
        TDynamicTextManager.Self.AddFont(mLightAtk);

        mPage1BtnWord = this.GetComponent<TextMesh>("PageBtn_1/Word");
        TDynamicTextManager.Self.AddFont(mPage1BtnWord);
        mPage1BtnWord.text = TUITextManager.Self.GetUIText(200216);

        mPage2BtnWord = this.GetComponent<TextMesh>("PageBtn_2/Word");
        TDynamicTextManager.Self.AddFont(mPage2BtnWord);
        mPage2BtnWord.text = TUITextManager.Self.GetUIText(200217);

        // One cost label per slot of the first tab's team. SetPVPSoldierContent indexes them by
        // the same slot index as PvPTeam. They start hidden and are shown only when a monster
        // fills their slot outside the pre-battle view.
        mPage1CosAy = new TextMesh[5];
        for (int i = 0; i < 5; i++)
        {
            mPage1CosAy[i] = this.GetComponent<TextMesh>("Page1/Word_Cost_" + (i + 1));
            TDynamicTextManager.Self.AddFont(mPage1CosAy[i]);
            mPage1CosAy[i].gameObject.SetActive(false);
        }

        TextMesh lTempFormation = this.GetComponent<TextMesh>("Title/Word_Title_Leader");
        TDynamicTextManager.Self.AddFont(lTempFormation);
        lTempFormation.text = (TUITextManager.Self.GetUIText(200218).ToHtmlColor("#FFFF99"));

        TextMesh lTempSolider = this.GetComponent<TextMesh>("Title/Word_Title_Solider");
        TDynamicTextManager.Self.AddFont(lTempSolider);
        lTempSolider.text = (TUITextManager.Self.GetUIText(200205).ToHtmlColor("#FFFF99"));

        TextMesh lNowCos = this.GetComponent<TextMesh>("ListFrame/Word_TotalCost");
        TDynamicTextManager.Self.AddFont(lNowCos);
        lNowCos.text = (TUITextManager.Self.GetUIText(200220) + ":").ToHtmlColor("#FFFF99");

        TextMesh lTotalHp = this.GetComponent<TextMesh>("ListFrame/Word_TotalHp");
        TDynamicTextManager.Self.AddFont(lTotalHp);
        lTotalHp.text = (TUITextManager.Self.GetUIText(200221) + ":").ToHtmlColor("#FFFF99");

        mFormationWord = this.GetComponent<TextMesh>("ListFrame/Word_Title_LeaderSkill_1");
        TDynamicTextManager.Self.AddFont(mFormationWord);
        mFormationWord.text = (TUITextManager.Self.GetUIText(200222) + ":").ToHtmlColor("#99CC33");

        mFormationName = this.GetComponent<TextMesh>("ListFrame/Word_Title_LeaderSkill_2");
        TDynamicTextManager.Self.AddFont(mFormationName);
        Extension.LocalPostion(mFormationName.gameObject, new Vector3(-215.8235f, -262.1944f, -3.758286f));

        mFormationContent = this.GetComponent<TextMesh>("ListFrame/Word_Info");
        TDynamicTextManager.Self.AddFont(mFormationContent);
        Extension.LocalPostion(mFormationContent.gameObject, new Vector3(-330.6171f, -302.5948f, -13.03033f));

        //*****************↓↓↓↓↓出征小隊↓↓↓↓↓***********//
        mPVPTeam = new GameObject("PVPTeam");
        Extension.AddChild(this, mPVPTeam);
        Extension.LocalScale(mPVPTeam, Vector3.one);
        Extension.LocalPostion(mPVPTeam, Vector3.zero);

        // Each slot gets a box collider so it can be clicked, an MItem holding its slot index, and
        // a click message bound to MonsterChange. MonsterChange reads that index back to decide
        // which team entry to edit.
        mPVPSoldierAy = new GameObject[5];
        for (int i = 0; i < mPVPSoldierAy.Length; i++)
        {
            mPVPSoldierAy[i] = new GameObject("Soldier" + i);
            Extension.AddChild(mPVPTeam, mPVPSoldierAy[i]);
            Extension.LocalScale(mPVPSoldierAy[i], Vector3.one);
            Extension.LocalPostion(mPVPSoldierAy[i], Vector3.zero);

            BoxCollider l_BC = mPVPSoldierAy[i].AddComponent<BoxCollider>();
            l_BC.size = new Vector3(110, 110, 0);
            l_BC.center = new Vector3(-10, 0, 0);

            MItem l_MItem = mPVPSoldierAy[i].AddComponent<MItem>();
            l_MItem.mIdx = i;

            UIButtonMessage l_BM = mPVPSoldierAy[i].AddComponent<UIButtonMessage>();
            l_BM.target = gameObject;
            l_BM.trigger = UIButtonMessage.Trigger.OnClick;
            l_BM.functionName = "MonsterChange";
        }
        // The five slots share one row height. The friend row below reuses the same x values at a
        // lower y, so each friend monster lines up under the matching player slot.
        Extension.LocalPostion(mPVPSoldierAy[0], new Vector3(-259.5914f, 70, 0));
        Extension.LocalPostion(mPVPSoldierAy[1], new Vector3(-130.8344f, 70, 0));
        Extension.LocalPostion(mPVPSoldierAy[2], new Vector3(-11.00135f, 70, 0));
        Extension.LocalPostion(mPVPSoldierAy[3], new Vector3(107.3285f, 70, 0));
        Extension.LocalPostion(mPVPSoldierAy[4], new Vector3(226.1519f, 70, 0));
        //*****************↑↑↑↑↑出征小隊↑↑↑↑↑*****************//
        //↓↓↓↓↓ EVENT-挑戰模式隊伍↓↓↓↓↓//
        mFPVPTeam = new GameObject("FPVPTeam");
        Extension.AddChild(this, mFPVPTeam);
        Extension.LocalScale(mFPVPTeam, Vector3.one);
        Extension.LocalPostion(mFPVPTeam, Vector3.zero);

        mFPVPSoldierAy = new GameObject[5];
        for (int i = 0; i < mFPVPSoldierAy.Length; i++)
        {
            mFPVPSoldierAy[i] = new GameObject("Soldier" + i);
            Extension.AddChild(mFPVPTeam, mFPVPSoldierAy[i]);
            Extension.LocalScale(mFPVPSoldierAy[i], Vector3.one);
            Extension.LocalPostion(mFPVPSoldierAy[i], Vector3.zero);

            BoxCollider l_BC = mFPVPSoldierAy[i].AddComponent<BoxCollider>();
            l_BC.size = new Vector3(110, 110, 0);
            l_BC.center = new Vector3(-10, 0, 0);

            MItem l_MItem = mFPVPSoldierAy[i].AddComponent<MItem>();
            // Friend slots carry indexes 5 to 9, which differ from the first-tab slots 0 to 4.
            // MonsterChange returns at once in the pre-battle view, the only view that shows this
            // row.
            l_MItem.mIdx = i + 5;

            UIButtonMessage l_BM = mFPVPSoldierAy[i].AddComponent<UIButtonMessage>();
            l_BM.target = gameObject;
            l_BM.trigger = UIButtonMessage.Trigger.OnClick;
            l_BM.functionName = "MonsterChange";
        }

        Extension.LocalPostion(mFPVPSoldierAy[0], new Vector3(-259.5914f, -57, 0));
        Extension.LocalPostion(mFPVPSoldierAy[1], new Vector3(-130.8344f, -57, 0));
        Extension.LocalPostion(mFPVPSoldierAy[2], new Vector3(-11.00135f, -57, 0));
        Extension.LocalPostion(mFPVPSoldierAy[3], new Vector3(107.3285f, -57, 0));
        Extension.LocalPostion(mFPVPSoldierAy[4], new Vector3(226.1519f, -57, 0));
        //↑↑↑↑↑ EVENT-挑戰模式隊伍↑↑↑↑↑//
        //↓↓↓↓↓ 排佈圖 ↓↓↓↓↓//
        mDPVPTeam = new GameObject("DPVPTeam");
        Extension.AddChild(this, mDPVPTeam);
        Extension.LocalScale(mDPVPTeam, Vector3.one);
        Extension.LocalPostion(mDPVPTeam, Vector3.zero);

        // Ten slots for DBattleTeam, laid out as two rows of five. Indexes 0 to 4 fill the upper
        // row and 5 to 9 the lower row, and each index matches its entry in DBattleTeam in both
        // drawing and editing.
        mDPVPSoldierAy = new GameObject[10];
        for (int i = 0; i < mDPVPSoldierAy.Length; i++)
        {
            mDPVPSoldierAy[i] = new GameObject("Soldier" + i);
            Extension.AddChild(mDPVPTeam, mDPVPSoldierAy[i]);
            Extension.LocalScale(mDPVPSoldierAy[i], Vector3.one);
            Extension.LocalPostion(mDPVPSoldierAy[i], Vector3.zero);

            BoxCollider l_BC = mDPVPSoldierAy[i].AddComponent<BoxCollider>();
            l_BC.size = new Vector3(110, 110, 0);
            l_BC.center = new Vector3(-10, 0, 0);

            MItem l_MItem = mDPVPSoldierAy[i].AddComponent<MItem>();
            l_MItem.mIdx = i;

            UIButtonMessage l_BM = mDPVPSoldierAy[i].AddComponent<UIButtonMessage>();
            l_BM.target = gameObject;
            l_BM.trigger = UIButtonMessage.Trigger.OnClick;
            l_BM.functionName = "MonsterChange";
        }
        Extension.LocalPostion(mDPVPSoldierAy[0], new Vector3(-259.5914f, 70, 0));
        Extension.LocalPostion(mDPVPSoldierAy[1], new Vector3(-130.8344f, 70, 0));
        Extension.LocalPostion(mDPVPSoldierAy[2], new Vector3(-11.00135f, 70, 0));
        Extension.LocalPostion(mDPVPSoldierAy[3], new Vector3(107.3285f, 70, 0));
        Extension.LocalPostion(mDPVPSoldierAy[4], new Vector3(226.1519f, 70, 0));
        Extension.LocalPostion(mDPVPSoldierAy[5], new Vector3(-259.5914f, -57, 0));
        Extension.LocalPostion(mDPVPSoldierAy[6], new Vector3(-130.8344f, -57, 0));
        Extension.LocalPostion(mDPVPSoldierAy[7], new Vector3(-11.00135f, -57, 0));
        Extension.LocalPostion(mDPVPSoldierAy[8], new Vector3(107.3285f, -57, 0));
        Extension.LocalPostion(mDPVPSoldierAy[9], new Vector3(226.1519f, -57, 0));
        //↑↑↑↑↑ EVENT-排佈圖 ↑↑↑↑↑//

        Page1Event();
        
        TextMesh lTemp1 = this.GetComponent<TextMesh>("Page1/Word_Cost_1");
        TDynamicTextManager lTDynamicTextManager = TDynamicTextManager.Self;
        lTDynamicTextManager.AddFont(lTemp1);
        TextMesh lTemp2 = this.GetComponent<TextMesh>("Page1/Word_Cost_2");
        TDynamicTextManager.Self.AddFont(lTemp2);
        TextMesh lTemp3 = this.GetComponent<TextMesh>("Page1/Word_Cost_3");
        TDynamicTextManager.Self.AddFont(lTemp3);
        TextMesh lTemp4 = this.GetComponent<TextMesh>("Page1/Word_Cost_4");
        TDynamicTextManager.Self.AddFont(lTemp4);
        TextMesh lTemp5 = this.GetComponent<TextMesh>("Page1/Word_Cost_5");
        TDynamicTextManager.Self.AddFont(lTemp5);

        //Auto ok的初始化設定
        mStartAutoWarBtn = GBuild.BuildGameObject(mStartWarBtn.gameObject).GetComponent<UIButtonMessage>();
        mStartAutoWarBtn.gameObject.name = "mStartAutoWarBtn";
        Extension.AddChild(this, mStartAutoWarBtn.gameObject);
        Extension.LocalPostion(mStartAutoWarBtn, new Vector3(-180.1036f, -392.5404f, 106.6604f));
        Extension.LocalScale(mStartAutoWarBtn, Vector3.one);
        mStartAutoWarBtn.target = gameObject;
        mStartAutoWarBtn.trigger = UIButtonMessage.Trigger.OnClick;
        mStartAutoWarBtn.functionName = "StartAutoWarEvent";

        TextMesh lMeshMeshAuto = this.GetComponent<TextMesh>("mStartAutoWarBtn/Word");
        TDynamicTextManager.Self.AddFont(lMeshMeshAuto);
        lMeshMeshAuto.text = (TUITextManager.Self.GetUIText(200431).ToHtmlColor("#FFFF99"));

        // The auto button now holds the left spot, so the start button moves right and the two sit
        // side by side.
        Extension.LocalPostion(mStartWarBtn, new Vector3(131.9184f, -392.5404f, 106.6604f));

        // Stays hidden until ButtonPosAdjustment shows it. mStartWarKind 0 matches no case in
        // StartAutoWarEvent, so a click before then does nothing.
        mStartAutoWarBtn.gameObject.SetActive(false);

        mStartWarKind = 0;
    }

    /// <summary>
    /// Destroys this screen's root object, and with it the children that Init attached, including
    /// the three team rows.
    /// </summary>
    public void Free()
    {
        GameObject.Destroy(gameObject);
    }

    /// <summary>
    /// 從選單切換到出征小隊的建置
    /// </summary>
    public void SoldierMenuToPVPTeamBuild()
    {
        // Takes a copy of both teams before the screen is shown, so ResetPVPTeamData and
        // ResetDBTeamData can restore the state from entry. The return paths from the soldier list
        // do not take a new copy.
        ChangePVPTeamData();
        ChangeDBTeamData();
        TMainUIManger.Self.mUI.mNowUI = this;
        // Show is called only after the slot picture coroutines have finished, so the screen never
        // appears half drawn.
        MGameSys.DoStartCoroutine(ShowUI());
    }

    /// <summary>
    /// 從出征小隊列表切換到出征小隊的建置
    /// </summary>
    public void SoldierListToPVPTeamBuild()
    {
        TMainUIManger.Self.mUI.mNowUI = this;

        // A return from the soldier list rebuilds the editing view. If the screen was in the
        // pre-battle view, the friend pairing view is rebuilt instead.
        if (!mIsGoWar)
        {
            MGameSys.DoStartCoroutine(SoldierListToPVPTeamBuildShowUI());
        }
        else
        {
            FriendSelectToPVPTeamBuild();
        }
    }

    /// <summary>
    /// 從好友選取進到出征小隊的建置
    /// </summary>
    public void FriendSelectToPVPTeamBuild()
    {
        TMainUIManger.Self.mUI.mNowUI = this;
        // Turns off the main UI buttons while in the pre-battle view; PVPTeamBuildToFriendSelect
        // turns them back on.
        TMainUIManger.Self.mUI.SwitchAllBtn(false);
        MGameSys.DoStartCoroutine(PVPShowUI());
    }

    /// <summary>
    /// 出征小隊到選單
    /// </summary>
    private void PVPTeamBuildToSoldierMenu()
    {
        // Queued team edits are sent here on leaving, so a whole visit produces at most one
        // message per team.
        ChangeTeamFinish();
        TSoldierMenuManager.Self.mObj.SetActive(true);
        UnShow();
        TMainUIManger.Self.mUI.RetrunBack(TSoldierMenuManager.Self.mObj, "SoldierListToSoldierMenu");
    }

    /// <summary>
    /// 顯示UI
    /// </summary>
    /// <returns></returns>
    private System.Collections.IEnumerator ShowUI()
    {
        // The editing view hides the start button and shows both tabs; PVPShowUI does the
        // opposite.
        mIsGoWar = false;
        mStartWarBtn.gameObject.SetActive(false);
        mPage1Btn.gameObject.SetActive(true);
        mPage2Btn.gameObject.SetActive(true);
        // Both teams' pictures are built only on the first show. After that,
        // SoldierListToPVPTeamBuildShowUI and SetNowTeamContent redraw them when a team changes.
        if (!mIsBuild)
        {
            yield return MGameSys.DoStartCoroutine(SetPVPSoldierContent());
            yield return MGameSys.DoStartCoroutine(SetDPVPSoldierContent());
            mIsBuild = true;
        }

        // mState survives between visits, so the screen reopens on whichever tab was last active.
        if (this.mState == ePVPTeam.PVPTeam)
        {
            this.Page1Event();
        }
        else
        {
            this.Page2Event();
        }

        this.Show();
        // The strings name methods on this object, PVPTeamBuildToSoldierMenu and
        // ChoiceTeamMonster, and this.gameObject is passed as their target.
        TMainUIManger.Self.BackBtn("PVPTeamBuildToSoldierMenu", this.gameObject, TUITextManager.Self.GetUIText(10230), "ChoiceTeamMonster", this.gameObject, TUITextManager.Self.GetUIText(10250), 0);
    }

    /// <summary>
    /// Unlike ShowUI, this redraws only the current tab's team, which is the only team that
    /// ChangeToMonster and ChangeTeamData edit for a given mState.
    /// </summary>
    private System.Collections.IEnumerator SoldierListToPVPTeamBuildShowUI()
    {
        mIsGoWar = false;
        mStartWarBtn.gameObject.SetActive(false);
        mPage1Btn.gameObject.SetActive(true);
        mPage2Btn.gameObject.SetActive(true);

        if (this.mState == ePVPTeam.PVPTeam)
        {
            yield return MGameSys.DoStartCoroutine(this.SetPVPSoldierContent());
            this.Page1Event();
        }
        else
        {
            yield return MGameSys.DoStartCoroutine(this.SetDPVPSoldierContent());
            this.Page2Event();
        }

        this.Show();
        TMainUIManger.Self.BackBtn("PVPTeamBuildToSoldierMenu", this.gameObject, TUITextManager.Self.GetUIText(10230), "ChoiceTeamMonster", this.gameObject, TUITextManager.Self.GetUIText(10250), 0);
    }

    private System.Collections.IEnumerator PVPShowUI()
    {
        // The black frame is moved forward in z here. UnShow and ToGameProcess put it back to z 0.
        TMainUIManger.Self.mUI.mBlackFrame.SetActive(true);
        Extension.LocalPostion(TMainUIManger.Self.mUI.mBlackFrame, new Vector3(-454.7236f, 670.0883f, 227.824f));
        mIsGoWar = true;
        mStartWarBtn.gameObject.SetActive(true);
        mPage1Btn.gameObject.SetActive(false);
        mPage2Btn.gameObject.SetActive(false);

        // A friend index of zero or more means a friend was chosen, so the five-slot team and the
        // friend row are drawn. Any other value draws the ten-slot team.
        if (MFriendSelect.sFriendSelectedIdx >= 0)
        {
            yield return MGameSys.DoStartCoroutine(this.SetPVPSoldierContent());
        }
        else
        {
            yield return MGameSys.DoStartCoroutine(this.SetDPVPSoldierContent());
        }

        // Exactly -1 opens the second-tab view. Any other value opens the friend pairing view
        // through Page3Event.
        if (MFriendSelect.sFriendSelectedIdx == -1)
        {
            Page2Event();
        }
        else
        {
            Page3Event();
        }

        // Runs after the page choice so the auto button text and mStartWarKind follow the same
        // friend index.
        ButtonPosAdjustment();

        this.Show();
        TMainUIManger.Self.BackBtn("PVPTeamBuildToFriendSelect", this.gameObject, TUITextManager.Self.GetUIText(10172), "ChoiceTeamMonster", this.gameObject, TUITextManager.Self.GetUIText(10250), 0);
    }

    /// <summary>
    /// 按鈕位置調整
    /// </summary>
    private void ButtonPosAdjustment()
    {
        // The auto button is shown only in SiegePvE mode, but mStartWarKind is still set below in
        // every mode.
        if (MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE)
        {
            mStartAutoWarBtn.gameObject.SetActive(true);
        }
        else
        {
            mStartAutoWarBtn.gameObject.SetActive(false);
        }

        // Both auto flags are cleared on each entry, so a flag left from an earlier start does not
        // carry into this one. StartAutoWarEvent sets SiegePvEAuto again only for the solo case.
        PuzzleConst.SiegePvEAuto = false;
        PuzzleConst.SiegePvEAutoWithFriend = false;

        string lTempString;

        // -1 is the solo case: the auto button shows the level needed and mStartWarKind becomes 1.
        // Any other value is the with-friend case, mStartWarKind 2, which shows a diamond cost of
        // three for each leading nonzero WAAy entry.
        if (MFriendSelect.sFriendSelectedIdx == -1)
        {
            lTempString = TUITextManager.Self.GetUIText(200431).ToHtmlColor("#FFFF99");
            this.GetComponent<TextMesh>("mStartAutoWarBtn/Word").text = lTempString;

            lTempString = string.Format(TUITextManager.Self.GetUIText(200436).ToHtmlColor("#FFFF99"), PuzzleConst.LvAutoSinglePvE);
            this.GetComponent<TextMesh>("mStartAutoWarBtn/mEenmyFight").text = lTempString;

            mStartWarKind = 1;
        }
        else
        {
            lTempString = TUITextManager.Self.GetUIText(200435).ToHtmlColor("#FFFF99");
            this.GetComponent<TextMesh>("mStartAutoWarBtn/Word").text = lTempString;

            TFilePushMapWarC lWarNPC = TFilePushWar.Self.mData.FindData(GManData.mPlayer.NPID);
            byte lCount = 0;

            // Counts WAAy entries up to the first zero. For example, WAAy {4, 7, 2, 0, 5} gives 3,
            // and times 3 a cost of 9. StartAutoWarEvent repeats the same count, so the label
            // matches the diamond check only while both loops stay identical.
            for (int j = 0; j < lWarNPC.WAAy.Length; j++)
            {
                if (lWarNPC.WAAy[j] == 0)
                {
                    break;
                }
                lCount++;
            }

            lCount *= 3;

            lTempString = string.Format(TUITextManager.Self.GetUIText(200437).ToHtmlColor("#FFFF99"), lCount);
            this.GetComponent<TextMesh>("mStartAutoWarBtn/mEenmyFight").text = lTempString;

            mStartWarKind = 2;
        }
    }

    /// <summary>
    /// 從出征小隊到好友選取
    /// </summary>
    private void PVPTeamBuildToFriendSelect()
    {
        // Undoes FriendSelectToPVPTeamBuild: the friend select screen is shown again and the main
        // buttons are turned back on.
        TFriendSelectManager.Self.mUI.gameObject.SetActive(true);
        this.UnShow();
        TMainUIManger.Self.mUI.SwitchAllBtn(true);
        TMainUIManger.Self.mUI.RetrunBack(TFriendSelectManager.Self.mUI.gameObject, "PVPTeamBuildToFriendSelect");
    }

    /// <summary>
    /// 設定PVP怪物內容
    /// </summary>
    private System.Collections.IEnumerator SetPVPSoldierContent()
    {
        // Each slot waits for its picture before the next one starts, so slots fill in order. A
        // slot value v above zero points at ItemAy[v - 1]. For example, PvPTeam {3, 0, 0, 0, 0}
        // draws item 2 with its cost label in the first slot, and empty pictures elsewhere.
        for (int i = 0; i < GManData.mPlayer.PvPTeam.Length; i++)
        {
            if (GManData.mPlayer.PvPTeam[i] == 0)
            {
                yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetMonterPic(mPVPSoldierAy[i], 0));
                // An empty slot hides its cost label so no value from an earlier team stays
                // visible.
                mPage1CosAy[i].gameObject.SetActive(false);
            }
            else
            {
                TSaveItem lSaveItem = GManData.mPlayer.ItemAy[GManData.mPlayer.PvPTeam[i] - 1];
                TFileMonsterDataC lMonster = TFileMonster.Self.mMonster.FindData(lSaveItem.ID);
                // The weapon is found by the same item index, v - 1, and the cost label shows the
                // monster's GVR.
                yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetMonterPic(mPVPSoldierAy[i], lSaveItem.ID, true, true, lSaveItem.Lv, GManData.GetWeaponID(GManData.mPlayer.PvPTeam[i] - 1), lSaveItem.FWP, lSaveItem.EMK, lSaveItem.Mark));
                mPage1CosAy[i].text = TUITextManager.Self.GetUIText(200223) + ":" + lMonster.GVR;
                mPage1CosAy[i].gameObject.SetActive(true);
            }

            // In the pre-battle view the cost labels stay hidden whatever the slot holds.
            if (mIsGoWar)
                mPage1CosAy[i].gameObject.SetActive(false);
        }

        if (mIsGoWar)
        {
            // The friend row is drawn only in the pre-battle view, from the friend chosen on the
            // friend select screen. A friend monster with ID 0 gets an empty picture, and the
            // weapon shown comes from the first entry of its EDataAy.
            TFMonsterData[] lTFMonsterDataAy = MFriendSelect.sPVPShowData[MFriendSelect.sFriendSelectedIdx].FMonsterAy;
            for (int i = 0; i < lTFMonsterDataAy.Length; i++)
            {
                if (lTFMonsterDataAy[i].ID == 0)
                {
                    yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetMonterPic(mFPVPSoldierAy[i], 0));
                }
                else
                {
                    TFileMonsterDataC lTempMonsterData = TFileMonster.Self.mMonster.FindData(lTFMonsterDataAy[i].ID);
                    yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetMonterPic(mFPVPSoldierAy[i], lTFMonsterDataAy[i].ID, true, true, lTFMonsterDataAy[i].LV, lTFMonsterDataAy[i].EDataAy[0].ID, lTFMonsterDataAy[i].FWP, lTFMonsterDataAy[i].EMK, lTFMonsterDataAy[i].Mark));
                }
            }
        }
    }

    /// <summary>
    /// 設定DoubleBattle怪物內容
    /// </summary>
    private System.Collections.IEnumerator SetDPVPSoldierContent()
    {
        // Follows the player part of SetPVPSoldierContent for the ten-slot DBattleTeam, without
        // cost labels.
        for (int i = 0; i < GManData.mPlayer.DBattleTeam.Length; i++)
        {
            if (GManData.mPlayer.DBattleTeam[i] == 0)
            {
                yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetMonterPic(mDPVPSoldierAy[i], 0));
            }
            else
            {
                TSaveItem lSaveItem = GManData.mPlayer.ItemAy[GManData.mPlayer.DBattleTeam[i] - 1];
                TFileMonsterDataC lMonster = TFileMonster.Self.mMonster.FindData(lSaveItem.ID);
                yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetMonterPic(mDPVPSoldierAy[i], lSaveItem.ID, true, true, lSaveItem.Lv, GManData.GetWeaponID(GManData.mPlayer.DBattleTeam[i] - 1), lSaveItem.FWP, lSaveItem.EMK, lSaveItem.Mark));
            }
        }
    }

    /// <summary>
    /// 設定目前出征隊伍的Power
    /// </summary>
    private void SetContent(byte[] iTeamAy, int iKind)
    {
        // Recomputes the summary panel for one team. iKind 1 also adds the chosen friend's
        // monsters, and any other value counts only iTeamAy. lAryStats holds attack per element
        // index taken from EME or from equipment Status; only indexes 1 to 5 are displayed.
        ushort lAllCos = 0;
        int lHp = 0, lHeart = 0;
        int[] lAryStats = new int[8];
        int lFightPower = 0;

        for (int i = 0; i < iTeamAy.Length; i++)
        {
            if (iTeamAy[i] == 0)
                continue;

            // Team entries hold item index plus one, and empty entries were skipped above.
            TSaveItem lSaveItem = GManData.mPlayer.ItemAy[iTeamAy[i] - 1];
            TFileMonsterDataC lMonster = TFileMonster.Self.mMonster.FindData(lSaveItem.ID);

            // Each stat adds the monster's level-scaled value and then its matching equipment
            // slot: EquipAy[1] feeds HP, EquipAy[2] feeds heart, and EquipAy[0] feeds attack.
            // Equipment entries are also index plus one into EItemAy, with 0 meaning nothing
            // equipped.
            lHp += Puzzle.CalcStats(lMonster.HP, lMonster.MHP, lMonster.HPM, lSaveItem.Lv, lMonster.MLV, lSaveItem.Mark);
            if (lSaveItem.EquipAy[1] != 0)
            {
                TSaveEItem lSaveEItem = GManData.mPlayer.EItemAy[lSaveItem.EquipAy[1] - 1];
                TFileEquipDataC lFileEquipDataC = TEquip.Self.mData.FindData(lSaveEItem.ID);
                TWeaponRefineStatusAdd lRefineAdd = TWeaponRefineData.Self.mWeaponRefineData.FindData(lSaveEItem.AddLv);
                lHp += Puzzle.CalcToolStats(lFileEquipDataC, lRefineAdd, lSaveEItem);
            }

            lHeart += Puzzle.CalcStats(lMonster.REB, lMonster.MRE, lMonster.REM, lSaveItem.Lv, lMonster.MLV, lSaveItem.Mark);
            if (lSaveItem.EquipAy[2] != 0)
            {
                TSaveEItem lSaveEItem = GManData.mPlayer.EItemAy[lSaveItem.EquipAy[2] - 1];
                TFileEquipDataC lFileEquipDataC = TEquip.Self.mData.FindData(lSaveEItem.ID);
                TWeaponRefineStatusAdd lRefineAdd = TWeaponRefineData.Self.mWeaponRefineData.FindData(lSaveEItem.AddLv);
                lHeart += Puzzle.CalcToolStats(lFileEquipDataC, lRefineAdd, lSaveEItem);
            }

            int lTemp = Puzzle.CalcStats(lMonster.ATB, lMonster.MAT, lMonster.ATM, lSaveItem.Lv, lMonster.MLV, lSaveItem.Mark);
            // Attack goes into the bucket for the monster's element and into lFightPower whatever
            // the element. For example, a monster with EME 2 and attack 300, holding a weapon with
            // Status 2 worth 50, adds 350 to lAryStats[2] and 350 to lFightPower.
            lAryStats[(int)lMonster.EME] += lTemp;
            lFightPower += lTemp;
            if (lSaveItem.EquipAy[0] != 0)
            {
                TSaveEItem lSaveEItem = GManData.mPlayer.EItemAy[lSaveItem.EquipAy[0] - 1];
                TFileEquipDataC lFileEquipDataC = TEquip.Self.mData.FindData(lSaveEItem.ID);
                TWeaponRefineStatusAdd lRefineAdd = TWeaponRefineData.Self.mWeaponRefineData.FindData(lSaveEItem.AddLv);

                int lPower = Puzzle.CalcToolStats(lFileEquipDataC, lRefineAdd, lSaveEItem);

                // The weapon bonus goes into its own Status bucket, which may differ from the
                // monster's element.
                lAryStats[(int)lFileEquipDataC.Status] += lPower;
                lFightPower += lPower;
            }

            // lAllCos sums each monster's GVR, the same value the per-slot cost label shows.
            lAllCos += lMonster.GVR;

            // Only the first slot sets the formation name and text, from the monster table entry
            // whose id is FMT + 9000. If the first slot is empty, these labels keep their earlier
            // text.
            if (i == 0)
            {
                TFileMonsterDataC lTemp2 = TFileMonster.Self.mMonster.FindData(lMonster.FMT + 9000);
                mFormationName.text = TUITextManager.Self.GetUIText(lTemp2.NameID).ToHtmlColor("#99CC33ff");
                mFormationContent.text = TUITextManager.Self.GetUIText((int)lTemp2.EXP).ToNewline(56);
            }
        }

        // The friend part follows the player part but reads level, mark and equipment straight
        // from the friend data. For each equipped item it builds a TSaveEItem so CalcToolStats
        // gets the same input it gets for the player. Friend equipment with ID 0 is skipped.
        if (iKind == 1 && MFriendSelect.sFriendSelectedIdx >= 0)
        {
            TFriendPVPTeamInfoData lFPSPVPInfoData = MFriendSelect.sPVPShowData[MFriendSelect.sFriendSelectedIdx];
            for (int i = 0; i < lFPSPVPInfoData.FMonsterAy.Length; i++)
            {
                if (lFPSPVPInfoData.FMonsterAy[i].ID == 0)
                    continue;

                TFileMonsterDataC lMonster = TFileMonster.Self.mMonster.FindData(lFPSPVPInfoData.FMonsterAy[i].ID);



                lHp += Puzzle.CalcStats(lMonster.HP, lMonster.MHP, lMonster.HPM, lFPSPVPInfoData.FMonsterAy[i].LV, lMonster.MLV, lFPSPVPInfoData.FMonsterAy[i].Mark);
                if (lFPSPVPInfoData.FMonsterAy[i].EDataAy[1].ID != 0)
                {
                    TFileEquipDataC lFileEquipDataC = TEquip.Self.mData.FindData(lFPSPVPInfoData.FMonsterAy[i].EDataAy[1].ID);
                    TWeaponRefineStatusAdd lRefineAdd = TWeaponRefineData.Self.mWeaponRefineData.FindData(lFPSPVPInfoData.FMonsterAy[i].EDataAy[1].AddLv);
                    TSaveEItem lSaveEItem = new TSaveEItem();
                    lSaveEItem.ID = lFPSPVPInfoData.FMonsterAy[i].EDataAy[1].ID;
                    lSaveEItem.AddLv = lFPSPVPInfoData.FMonsterAy[i].EDataAy[1].AddLv;
                    lSaveEItem.SLv = lFPSPVPInfoData.FMonsterAy[i].EDataAy[1].SLv;
                    lSaveEItem.Mark = lFPSPVPInfoData.FMonsterAy[i].EDataAy[1].Mark;
                    lHp += Puzzle.CalcToolStats(lFileEquipDataC, lRefineAdd, lSaveEItem);
                }

                lHeart += Puzzle.CalcStats(lMonster.REB, lMonster.MRE, lMonster.REM, lFPSPVPInfoData.FMonsterAy[i].LV, lMonster.MLV, lFPSPVPInfoData.FMonsterAy[i].Mark);
                if (lFPSPVPInfoData.FMonsterAy[i].EDataAy[2].ID != 0)
                {
                    TFileEquipDataC lFileEquipDataC = TEquip.Self.mData.FindData(lFPSPVPInfoData.FMonsterAy[i].EDataAy[2].ID);
                    TWeaponRefineStatusAdd lRefineAdd = TWeaponRefineData.Self.mWeaponRefineData.FindData(lFPSPVPInfoData.FMonsterAy[i].EDataAy[2].AddLv);
                    TSaveEItem lSaveEItem = new TSaveEItem();
                    lSaveEItem.ID = lFPSPVPInfoData.FMonsterAy[i].EDataAy[2].ID;
                    lSaveEItem.AddLv = lFPSPVPInfoData.FMonsterAy[i].EDataAy[2].AddLv;
                    lSaveEItem.SLv = lFPSPVPInfoData.FMonsterAy[i].EDataAy[2].SLv;
                    lSaveEItem.Mark = lFPSPVPInfoData.FMonsterAy[i].EDataAy[2].Mark;
                    lHeart += Puzzle.CalcToolStats(lFileEquipDataC, lRefineAdd, lSaveEItem);
                }

                int lTemp = Puzzle.CalcStats(lMonster.ATB, lMonster.MAT, lMonster.ATM, lFPSPVPInfoData.FMonsterAy[i].LV, lMonster.MLV, lFPSPVPInfoData.FMonsterAy[i].Mark);
                lAryStats[(int)lMonster.EME] += lTemp;
                lFightPower += lTemp;
                if (lFPSPVPInfoData.FMonsterAy[i].EDataAy[0].ID != 0)
                {
                    TFileEquipDataC lFileEquipDataC = TEquip.Self.mData.FindData(lFPSPVPInfoData.FMonsterAy[i].EDataAy[0].ID);
                    TWeaponRefineStatusAdd lRefineAdd = TWeaponRefineData.Self.mWeaponRefineData.FindData(lFPSPVPInfoData.FMonsterAy[i].EDataAy[0].AddLv);

                    TSaveEItem lSaveEItem = new TSaveEItem();
                    lSaveEItem.ID = lFPSPVPInfoData.FMonsterAy[i].EDataAy[0].ID;
                    lSaveEItem.AddLv = lFPSPVPInfoData.FMonsterAy[i].EDataAy[0].AddLv;
                    lSaveEItem.SLv = lFPSPVPInfoData.FMonsterAy[i].EDataAy[0].SLv;
                    lSaveEItem.Mark = lFPSPVPInfoData.FMonsterAy[i].EDataAy[0].Mark;

                    int lPower = Puzzle.CalcToolStats(lFileEquipDataC, lRefineAdd, lSaveEItem);

                    lAryStats[(int)lFileEquipDataC.Status] += lPower;
                    lFightPower += lPower;
                }

                // Friend costs count toward the total too, so in the pairing view the shown cost
                // includes the friend and is compared with the player's own LeadPower.
                lAllCos += lMonster.GVR;
            }
        }

        // The total turns red only when it goes over LeadPower; a total equal to it stays yellow.
        // For example, 48/50 and 50/50 are yellow and 51/50 is red.
        if (lAllCos > GManData.mPlayer.LeadPower)
        {
            mAllCos.text = (lAllCos.ToString() + "/" + GManData.mPlayer.LeadPower.ToString()).ToHtmlColor("#ff0000");
        }
        else
        {
            mAllCos.text = (lAllCos.ToString() + "/" + GManData.mPlayer.LeadPower.ToString()).ToHtmlColor("#FFFF99");
        }
        mHp.text = lHp.ToString().ToHtmlColor("#FFFF99");
        mHeart.text = lHeart.ToString();
        // Bucket 1 is shown as green, 2 as red, 3 as blue, 4 as dark and 5 as light. Buckets 0, 6
        // and 7 are summed but not displayed.
        mGreenAtk.text = lAryStats[1].ToString();
        mRedAtk.text = lAryStats[2].ToString();
        mBlueAtk.text = lAryStats[3].ToString();
        mBlackAtk.text = lAryStats[4].ToString();
        mLightAtk.text = lAryStats[5].ToString();

        // Kept for MonsterChange, which gives the soldier list LeadPower minus this total, plus
        // the cost of the monster in the selected slot.
        mAllLeaderCos = lAllCos;

        // The rating combines the attack total, heart and HP through GManData.GetFightPower.
        int lFightPowerData = GManData.GetFightPower(lFightPower, lHeart, lHp);

        // lTempFP counts how many thresholds in sFightRangeAy the rating reaches, read in order
        // and stopping at the first one it misses. For example, thresholds {100, 500, 2000, ...}
        // and a rating of 700 give 2, which picks sEvaluateAy[2].
        int lTempFP = 0;
        for (int i = 0; i < CSystem.sFightRangeAy.Length; i++)
        {
            if (lFightPowerData >= CSystem.sFightRangeAy[i])
            {
                lTempFP++;
            }
            else
            {
                break;
            }
        }
        // Below 10 the whole line gets one colour. At 10 or more, the evaluation text sits outside
        // the colour markup, between two coloured parts.
        if (lTempFP < 10)
        {
            mFightPower.text = (TUITextManager.Self.GetUIText(200233) + ":" + CSystem.sEvaluateAy[lTempFP] + "                                              " + TUITextManager.Self.GetUIText(200232) + ":" + lFightPowerData).ToHtmlColor("#99CC33");
        }
        else
        {
            mFightPower.text = (TUITextManager.Self.GetUIText(200233) + ":").ToHtmlColor("#99CC33") + CSystem.sEvaluateAy[lTempFP] + ("                                              " + TUITextManager.Self.GetUIText(200232) + ":" + lFightPowerData).ToHtmlColor("#99CC33");
        }

        TFilePushMapWarC lWarNPC = TFilePushWar.Self.mData.FindData(GManData.mPlayer.NPID);
        mEenmyFight.text = "(" + TUITextManager.Self.GetUIText(200244) + ":" + lWarNPC.FRM + ")";

        // The enemy rating FRM comes from the entry at the player's NPID. With FRM 1000, a rating
        // of 1000 or more tints white, 500 to 999 green, and under 500 red.
        if (lFightPowerData >= lWarNPC.FRM)
        {
            // TweenColor.Begin starts a tween toward the chosen colour, and PingPong keeps the
            // label pulsing between its start colour and that colour.
            TweenColor.Begin(mEenmyFight.gameObject, 0.8f, Color.white);
            mEenmyFight.GetComponent<TweenColor>().style = UITweener.Style.PingPong;
        }
        else if (lFightPowerData >= lWarNPC.FRM * 0.5f)
        {
            TweenColor.Begin(mEenmyFight.gameObject, 0.8f, Color.green);
            mEenmyFight.GetComponent<TweenColor>().style = UITweener.Style.PingPong;
        }
        else
        {
            TweenColor.Begin(mEenmyFight.gameObject, 0.8f, Color.red);
            mEenmyFight.GetComponent<TweenColor>().style = UITweener.Style.PingPong;
        }
    }

    /// <summary>
    /// 怪物被點選時
    /// </summary>
    /// <param name="iObj"></param>
    private void MonsterChange(GameObject iObj)
    {
        // Slot clicks do nothing in the pre-battle view.
        if (mIsGoWar)
            return;

        // The slot index comes from the MItem that Init added, so it matches the team array entry
        // for the current tab.
        mSelectIdx = iObj.gameObject.GetComponent<MItem>().mIdx;
        // The cost of the monster now in the slot counts as freed for the soldier list budget. For
        // example, with LeadPower 50, a team total of 42 and a slot monster costing 8, the list
        // gets 50 - 42 + 8 = 16.
        int lSwitchMonsterCos = 0;
        if (mState == ePVPTeam.PVPTeam)
        {
            if (GManData.mPlayer.PvPTeam[mSelectIdx] != 0)
                lSwitchMonsterCos = TFileMonster.Self.mMonster.FindData(GManData.mPlayer.ItemAy[GManData.mPlayer.PvPTeam[mSelectIdx] - 1].ID).GVR;
        }
        else if (mState == ePVPTeam.DBattleTeam)
        {
            if (GManData.mPlayer.DBattleTeam[mSelectIdx] != 0)
                lSwitchMonsterCos = TFileMonster.Self.mMonster.FindData(GManData.mPlayer.ItemAy[GManData.mPlayer.DBattleTeam[mSelectIdx] - 1].ID).GVR;
        }
        TSoldierListManager.Self.mUI.gameObject.SetActive(true);
        UnShow();
        TSoldierListManager.Self.mUI.SetCos(GManData.mPlayer.LeadPower - mAllLeaderCos + lSwitchMonsterCos);
        // Slot 0 passes a different name to RetrunBack than the other slots, so the soldier list
        // opens through PVPTeamBuildToSoldierListForLeader for it.
        if (mSelectIdx == 0)
        {
            TMainUIManger.Self.mUI.RetrunBack(TSoldierListManager.Self.mUI.gameObject, "PVPTeamBuildToSoldierListForLeader");
        }
        else
        {
            TMainUIManger.Self.mUI.RetrunBack(TSoldierListManager.Self.mUI.gameObject, "PVPTeamBuildToSoldierList");
        }

        // After this reset, ChangeToMonster empties the selected slot unless mItemIdx is set again
        // before it runs.
        mItemIdx = -1;
    }

    /// <summary>
    /// Hides the black frame and returns it to z 0 before the base hide, undoing what PVPShowUI
    /// set.
    /// </summary>
    public override void UnShow()
    {
        TMainUIManger.Self.mUI.mBlackFrame.SetActive(false);
        Extension.LocalPostion(TMainUIManger.Self.mUI.mBlackFrame, new Vector3(-454.7236f, 670.0883f, 0f));
        base.UnShow();
    }

    /// <summary>
    /// 改變隊伍結束
    /// </summary>
    public void ChangeTeamFinish()
    {
        // Each flag is cleared before its send, so a second call sends nothing until the team is
        // edited again. Message kind 5 carries PvPTeam and kind 6 carries DBattleTeam.
        if (mIsPVPChangeData)
        {
            mIsPVPChangeData = false;
            GMsgSoliderItem.Send_PVPTeamBuild_Msg(5, GManData.mPlayer.PvPTeam);
        }
        if (mIsDBChangeData)
        {
            mIsDBChangeData = false;
            GMsgSoliderItem.Send_PVPTeamBuild_Msg(6, GManData.mPlayer.DBattleTeam);
        }
    }

    /// <summary>
    /// Page1的功能
    /// </summary>
    private void Page1Event()
    {
        // Makes the first tab active. Its button gets the bright sprite at depth 5 and the other
        // tab goes grey at depth -1. Only the five-slot row is shown, the formation rows come
        // back, and the totals are recomputed from PvPTeam.
        mState = ePVPTeam.PVPTeam;
        mPage1BtnBg.color = new Color(1f, 1f, 1f, 1f);
        mPage1BtnBg.spriteName = "PageBtn2";
        mPage1BtnBg.depth = 5;
        mPage1BtnWord.text = mPage1BtnWord.text.ToHtmlColor("#ffffff");
        mPage1Obj.SetActive(true);
        mPage3Obj.SetActive(false);

        mPage2BtnBg.color = new Color(0.47058824f, 0.47058824f, 0.47058824f, 1f);
        mPage2BtnBg.spriteName = "PageBtn";
        mPage2BtnBg.depth = -1;
        mPage2BtnWord.text = mPage2BtnWord.text.ToHtmlColor("#ffffff");
        mPage2Obj.SetActive(false);
        mPVPTeam.gameObject.SetActive(true);
        // Page3Event moves this row up, so its home position is set again here.
        Extension.LocalPostion(mPVPTeam, new Vector3(0f, 0f, 0f));
        mFPVPTeam.gameObject.SetActive(false);
        mDPVPTeam.gameObject.SetActive(false);
        SetListFrame(1);
        // iKind 0 keeps the friend out of the totals even if a friend is still selected.
        SetContent(GManData.mPlayer.PvPTeam, 0);

        mPanel.Refresh();
    }

    /// <summary>
    /// Page2的功能
    /// </summary>
    private void Page2Event()
    {
        // Mirror of Page1Event for the ten-slot team: the second tab is bright, only the
        // DBattleTeam rows are shown, the formation rows are hidden, and the totals come from
        // DBattleTeam.
        mState = ePVPTeam.DBattleTeam;
        mPage2BtnBg.color = new Color(1f, 1f, 1f, 1f);
        mPage2BtnBg.spriteName = "PageBtn2";
        mPage2BtnBg.depth = 5;
        mPage2BtnWord.text = mPage2BtnWord.text.ToHtmlColor("#ffffff");
        mPage2Obj.SetActive(true);

        mPage1BtnBg.color = new Color(0.47058824f, 0.47058824f, 0.47058824f, 1f);
        mPage1BtnBg.spriteName = "PageBtn";
        mPage1BtnBg.depth = -1;
        mPage1BtnWord.text = mPage1BtnWord.text.ToHtmlColor("#ffffff");
        mPage1Obj.SetActive(false);
        mPage3Obj.SetActive(false);

        mPVPTeam.gameObject.SetActive(false);
        mFPVPTeam.gameObject.SetActive(false);
        mDPVPTeam.gameObject.SetActive(true);
        SetListFrame(2);
        SetContent(GManData.mPlayer.DBattleTeam, 0);

        mPanel.Refresh();
    }

    /// <summary>
    /// Page3的功能
    /// </summary>
    private void Page3Event()
    {
        // The pairing view keeps mState at PVPTeam because the player's part is the five-slot
        // team. Both rows are shown, moved apart in y, and the totals include the friend through
        // iKind 1.
        mState = ePVPTeam.PVPTeam;
        mPage1Obj.SetActive(false);
        mPage2Obj.SetActive(false);
        mPage3Obj.SetActive(true);

        mPVPTeam.gameObject.SetActive(true);
        Extension.LocalPostion(mPVPTeam, new Vector3(0f, 8.267914f, 0f));
        mFPVPTeam.gameObject.SetActive(true);
        Extension.LocalPostion(mFPVPTeam, new Vector3(0f, -9.357546f, 0f));
        mDPVPTeam.gameObject.SetActive(false);
        // The formation rows are hidden here too, although SetContent still rewrites their text
        // from the first slot.
        SetListFrame(2);
        SetContent(GManData.mPlayer.PvPTeam, 1);

        mPanel.Refresh();
    }

    /// <summary>
    /// 設定列表框
    /// </summary>
    private void SetListFrame(int iPage)
    {
        /*
        0:無
        1:1Page
        2:2Page
         */
        if (iPage == 1)
        {
            // Page 1 shows the formation rows with the list frame at its home position. Page 2
            // hides them and lowers the frame by 99. Any other value changes nothing.
            mFormationWord.gameObject.SetActive(true);
            mFormationName.gameObject.SetActive(true);
            mFormationContent.gameObject.SetActive(true);
            mWhiteFrameObj.gameObject.SetActive(true);
            Extension.LocalPostion(mListFrameObj, new Vector3(0f, 0f, 215f));
        }
        else if (iPage == 2)
        {
            mFormationWord.gameObject.SetActive(false);
            mFormationName.gameObject.SetActive(false);
            mFormationContent.gameObject.SetActive(false);
            mWhiteFrameObj.gameObject.SetActive(false);
            Extension.LocalPostion(mListFrameObj, new Vector3(0f, -99f, 215f));
        }
    }

    /// <summary>
    /// 開始戰鬥的事件
    /// </summary>
    private void StartWarEvent()
    {
        // A manual start clears the auto flag and asks to enter the war at the player's NPID. It
        // passes false, the same value the solo auto path passes, while the with-friend path
        // passes true.
        PuzzleConst.SiegePvEAuto = false;
        GMsgWar.Send_IntoSiegeWar_Msg(GManData.mPlayer.NPID, false);
    }

    /// <summary>
    /// Acts on the kind that ButtonPosAdjustment set. Kind 0 matches no case, so nothing happens.
    /// </summary>
    public void StartAutoWarEvent()
    {
        switch (mStartWarKind)
        {
            case 1:
                // Solo auto needs a player LV of at least LvAutoSinglePvE. Below that, a message
                // built from the same text as the button caption is shown, and nothing is sent.
                if (GManData.mPlayer.LV < PuzzleConst.LvAutoSinglePvE)
                {
                    string lTempString = string.Format(TUITextManager.Self.GetUIText(200436), PuzzleConst.LvAutoSinglePvE);
                    MInfoBox.Self.ShowMessage(lTempString, string.Empty, null);
                }
                else
                {
                    PuzzleConst.SiegePvEAuto = true;
                    GMsgWar.Send_IntoSiegeWar_Msg(GManData.mPlayer.NPID, false);
                }
                break;
            case 2:
                // With-friend auto needs NPID2 to be greater than NPID. Otherwise a message is
                // shown and nothing is sent.
                if (GManData.mPlayer.NPID2 <= GManData.mPlayer.NPID)
                {
                    string lTempString = TUITextManager.Self.GetUIText(200438);
                    MInfoBox.Self.ShowMessage(lTempString, string.Empty, null);
                }
                else
                {
                    // Recounts the diamond cost the same way ButtonPosAdjustment does, and the
                    // player needs at least that many diamonds. For example, a cost of 9 passes
                    // with 9 diamonds and shows the message with 8.
                    TFilePushMapWarC lWarNPC = TFilePushWar.Self.mData.FindData(GManData.mPlayer.NPID);
                    byte lCount = 0;

                    for (int j = 0; j < lWarNPC.WAAy.Length; j++)
                    {
                        if (lWarNPC.WAAy[j] == 0)
                        {
                            break;
                        }
                        lCount++;
                    }

                    lCount *= 3;

                    if (lCount > GManData.mPlayer.KeepData.Diamond)
                    {
                        string lTempString = string.Format(TUITextManager.Self.GetUIText(200437), lCount);
                        MInfoBox.Self.ShowMessage(lTempString, string.Empty, null);
                    }
                    else
                    {
                        // This path leaves SiegePvEAuto false and passes true to the send.
                        PuzzleConst.SiegePvEAuto = false;
                        GMsgWar.Send_IntoSiegeWar_Msg(GManData.mPlayer.NPID, true);
                    }
                }
                break;
        }
            
        
    }

    /// <summary>
    /// 到遊戲
    /// </summary>
    public void ToGameProcess()
    {
        // Calls base.UnShow and then does the black frame reset that the override would do. It
        // shows the NPCs only when their manager exists, then hands control back under the ToGame
        // name.
        base.UnShow();
        TMainUIManger.Self.mUI.mBlackFrame.SetActive(false);
        Extension.LocalPostion(TMainUIManger.Self.mUI.mBlackFrame, new Vector3(-454.7236f, 670.0883f, 0f));
        if (MNpcManager.Self != null)
        {
            MNpcManager.Self.Visible(true);
        }
        TMainUIManger.Self.mUI.RetrunBack(TMainUIManger.Self.mUI.gameObject, "ToGame");
    }

    /// <summary>
    /// 改變怪物
    /// </summary>
    private void ChangeToMonster()
    {
        // Applies the soldier list's choice to the slot at mSelectIdx in the current tab's team. A
        // negative mItemIdx empties that slot. Otherwise the stored value is mItemIdx + 1, so item
        // 4 is saved as 5.
        if (mItemIdx < 0)
        {
            //卸下舊怪
            if (mState == ePVPTeam.PVPTeam)
            {
                GManData.mPlayer.PvPTeam[mSelectIdx] = 0;
                mIsPVPChangeData = true;

                // In SiegePvE, a first-tab change raises mIsWeapChange on the main UI; second-tab
                // changes here do not.
                if (MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE)
                {
                    TMainUIManger.Self.mUI.mIsWeapChange = true;
                }
            }
            else
            {
                GManData.mPlayer.DBattleTeam[mSelectIdx] = 0;
                mIsDBChangeData = true;
            }

            SoldierListToPVPTeamBuild();
            return;
        }

        byte lItemIdx = (byte)(mItemIdx + 1);

        byte[] iTeamAy;

        if (mState == ePVPTeam.PVPTeam)
        {
            iTeamAy = GManData.mPlayer.PvPTeam;
        }
        else
        {
            iTeamAy = GManData.mPlayer.DBattleTeam;
        }

        // A monster already anywhere in the same team, even in the selected slot itself, is
        // rejected, and the screen is rebuilt with no change and no dirty flag.
        for (int i = 0; i < iTeamAy.Length; i++)
        {
            if (iTeamAy[i] == lItemIdx)
            {
                Debug.Log("不能使用同一隻的武將出征");
                SoldierListToPVPTeamBuild();
                return;
            }
        }

        if (mState == ePVPTeam.PVPTeam)
        {
            GManData.mPlayer.PvPTeam[mSelectIdx] = lItemIdx;
            mIsPVPChangeData = true;

            if (MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE)
            {
                TMainUIManger.Self.mUI.mIsWeapChange = true;
            }
        }
        else
        {
            GManData.mPlayer.DBattleTeam[mSelectIdx] = lItemIdx;
            mIsDBChangeData = true;
        }

        // Every path ends with SoldierListToPVPTeamBuild, which rebuilds either the editing view
        // or the pre-battle view according to mIsGoWar.
        SoldierListToPVPTeamBuild();
    }

    /// <summary>
    /// 改變PVP隊伍資料
    /// </summary>
    public void ChangePVPTeamData()
    {
        // Clone makes a separate array, so later edits to PvPTeam leave this copy unchanged.
        mTempPVPTeam = (byte[])GManData.mPlayer.PvPTeam.Clone();
    }

    /// <summary>
    /// 改變DB隊伍資料
    /// </summary>
    public void ChangeDBTeamData()
    {
        // Same as ChangePVPTeamData, for DBattleTeam.
        mTempDBTeam = (byte[])GManData.mPlayer.DBattleTeam.Clone();
    }

    /// <summary>
    /// 重置PVP隊伍資料
    /// </summary>
    public void ResetPVPTeamData()
    {
        // Needs ChangePVPTeamData to have run first, since mTempPVPTeam is set only there. The
        // saved array itself is put back in place.
        GManData.mPlayer.PvPTeam = mTempPVPTeam;
    }

    /// <summary>
    /// 重置DB隊伍資料
    /// </summary>
    public void ResetDBTeamData()
    {
        // Needs ChangeDBTeamData to have run first, since mTempDBTeam is set only there.
        GManData.mPlayer.DBattleTeam = mTempDBTeam;
    }

    /// <summary>
    /// 隊伍全卸
    /// </summary>
    private void TeamAllUnload()
    {
        // Clears every slot except index 0, so the monster in the first slot stays. It then
        // redraws both teams and the current tab.
        if (mState == ePVPTeam.PVPTeam)
        {
            for (int i = 1; i < GManData.mPlayer.PvPTeam.Length; i++)
            {
                GManData.mPlayer.PvPTeam[i] = 0;
            }
            mIsPVPChangeData = true;
        }
        else
        {
            for (int i = 1; i < GManData.mPlayer.DBattleTeam.Length; i++)
            {
                GManData.mPlayer.DBattleTeam[i] = 0;
            }
            mIsDBChangeData = true;
        }
        MGameSys.DoStartCoroutine(SetNowTeamContent());
    }

    private System.Collections.IEnumerator SetNowTeamContent()
    {
        // Both teams are redrawn even though only one changed. Then the tab for mState recomputes
        // the totals.
        yield return MGameSys.DoStartCoroutine(this.SetPVPSoldierContent());
        yield return MGameSys.DoStartCoroutine(this.SetDPVPSoldierContent());
        if (mState == ePVPTeam.PVPTeam)
        {
            Page1Event();
        }
        else
        {
            Page2Event();
        }
    }

    /// <summary>
    /// Bound as the second button in BackBtn. It opens the soldier list under the
    /// PVPTeamBuildToSoldierListForTeam name, and ChangeTeamData is the method here that takes a
    /// whole list of indexes.
    /// </summary>
    private void ChoiceTeamMonster()
    {
        TSoldierListManager.Self.mUI.gameObject.SetActive(true);
        UnShow();
        TMainUIManger.Self.mUI.RetrunBack(TSoldierListManager.Self.mUI.gameObject, "PVPTeamBuildToSoldierListForTeam");
    }

    /// <summary>
    /// 改變隊伍的資料
    /// </summary>
    /// <param name="mIdxAy"></param>
    public void ChangeTeamData(int[] mIdxAy)
    {
        // Empties the current tab's team and then fills it from the start with each index plus
        // one. For example, {2, 7} on a PvPTeam of length 5 gives {3, 8, 0, 0, 0}. Entries past
        // the end of mIdxAy stay 0, and the dirty flag is set even if the team did not change.
        if (mState == ePVPTeam.PVPTeam)
        {
            for (int i = 0; i < GManData.mPlayer.PvPTeam.Length; i++)
            {
                GManData.mPlayer.PvPTeam[i] = 0;
            }

            for (int i = 0; i < mIdxAy.Length; i++)
            {
                GManData.mPlayer.PvPTeam[i] = (byte)(mIdxAy[i] + 1);
            }

            mIsPVPChangeData = true;

            if (MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE)
            {
                TMainUIManger.Self.mUI.mIsWeapChange = true;
            }
        }
        else
        {
            for (int i = 0; i < GManData.mPlayer.DBattleTeam.Length; i++)
            {
                GManData.mPlayer.DBattleTeam[i] = 0;
            }

            for (int i = 0; i < mIdxAy.Length; i++)
            {
                GManData.mPlayer.DBattleTeam[i] = (byte)(mIdxAy[i] + 1);
            }

            mIsDBChangeData = true;
        }
    }
}
