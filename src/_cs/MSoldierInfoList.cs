/*
 * Shows a detail screen for one soldier: stat panels, a 3D model standing in a formation room, and
 * a moving 3D camera. Init runs once and builds the text references, weapon icons, picture
 * holders, skill touch targets and a hidden model. SetContent then fills all of them for one item,
 * saves the camera pose and moves the camera. Each of the three *ToSoldierInfoList entry points
 * makes this the current UI and shows the panel after a short delay. The matching
 * SoldierInfoListTo* method reopens the previous screen and calls UnShow, which restores the saved
 * camera and removes the room. mItem is assigned only in SetContent, and the show coroutines and
 * SkillContent read it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MSoldierInfoList : MBaseUI
{
    /// <summary>
    /// The item being displayed, cast from SetContent's argument; its ID keys the monster-data
    /// lookups in the show coroutines and SkillContent.
    /// </summary>
    TSaveItem mItem;

    /// <summary>
    /// Avatar on the "Soldier" object created in Init; SetContent scales the model from its
    /// mOrigScale.
    /// </summary>
    Avatar mModel;
    /// <summary>
    /// Added to the same object as mModel and kept inactive until SetContent; Update and TouchNPC
    /// play animations on it, and UnShow hides it again.
    /// </summary>
    public SangoAvatar mSoldier;
    /// <summary>
    /// Room instance built from the loaded bundle in SetContent; UnShow and Free destroy it.
    /// </summary>
    public GameObject mFormation;
    /// <summary>
    /// Seconds since the last idle animation; the entry methods and SetContent reset it to zero.
    /// </summary>
    float mTimeCount;

    /** 保存鏡頭資訊**/
    public Vector3 mCameraPos;
    /// <summary>
    /// Together with mCameraPos, captured at the start of SetContent before the camera is moved,
    /// and written back to the camera in UnShow.
    /// </summary>
    public Vector3 mCameraRot;

    /**  2D UI from File  **/
    TextMesh mSoldierType;    //兵種
    /// <summary>
    /// Eight sprites: index 0 comes from the prefab, and Init clones indices 1 to 7 from it;
    /// SetContent picks each sprite name from the item's EMK value.
    /// </summary>
    UISprite[] mWeaponAy;     //武器

    /// <summary>
    /// Empty holder that SetContent fills with the soldier portrait.
    /// </summary>
    GameObject mSoldierPic;
    /// <summary>
    /// Empty holder filled with the formation picture; it sits at the same local position as
    /// mFormationSkillPic, so that touch target covers it.
    /// </summary>
    GameObject mFormationPic;   //兵法陣
    /// <summary>
    /// One holder per equipment slot: 0 weapon (attack bonus), 1 HP bonus, 2 heal bonus.
    /// </summary>
    GameObject[] mItemPicAy;    //裝備
    /// <summary>
    /// Touch target tagged MItem index 5; SkillContent shows the formation text for it.
    /// </summary>
    UIEventListener mFormationSkillPic;    //兵法陣技能
    /// <summary>
    /// Touch target tagged MItem index 0, which SkillContent maps to the monster's LK skill.
    /// </summary>
    UIEventListener mSoldierSkillPic;      //領導技能
    /// <summary>
    /// Touch target tagged MItem index 1, which SkillContent maps to the NK skill.
    /// </summary>
    UIEventListener mNWarSkillPic;         //可戰鬥技能
    /// <summary>
    /// Three touch targets tagged 2, 3 and 4. SkillContent shows a skill only for index 2 (ACK); 3
    /// and 4 reach its "none" box, and SetContent leaves those two slots empty.
    /// </summary>
    UIEventListener[] mPWarSkillPicAy;     //攻擊技能

    TextMesh mHpNum;	//體力
    TextMesh mAtkNum;   //攻擊
    TextMesh mHeartNum; //治療
    TextMesh mLvNum;    //等级
    TextMesh mMaxLvNum; //战力
    TextMesh mCosNum;	//花費 

    TextMesh mHpPlusNum;   //額外體力加成
    TextMesh mAtkPlusNum;  //額外攻擊加成
    TextMesh mHeartPlusNum;//額外治療加成

    TextMesh mLeadSkillName;//領導技能
    TextMesh mNWarSkillName;//戰爭技能
    TextMesh[] mPWarSkillNameAy;//攻擊技能

    /// <summary>
    /// Pool of idle animations that Update draws from at random.
    /// </summary>
    eSangoAnim[] mAnimAy = new eSangoAnim[]{
        eSangoAnim.Smile,    eSangoAnim.Wave, eSangoAnim.Dull     ,eSangoAnim.Cheer ,
        eSangoAnim.Angry ,eSangoAnim.Kiss,eSangoAnim.SitDown,eSangoAnim.Surprise,
        eSangoAnim.Lol,eSangoAnim.Pride
    };

    /// <summary>
    /// UI text IDs passed to GetUIText, indexed by the monster's GRP value, for the left half of
    /// the soldier-type label.
    /// </summary>
    int[] mTypeAy = new int[] {0,200254,200255,200256,200257,200207,200403,200259};
    /// <summary>
    /// UI text IDs indexed by the monster's SKD value, for the right half of the soldier-type
    /// label.
    /// </summary>
    int[] mSoldierKindAy = {0,200260,200261,200246,200262,200263,200264,200258,200402,200403};
    /// <summary>
    /// Rich-text opening color tags indexed by an equipment's Status. SetContent closes each with
    /// &lt;/color&gt; around the bonus text.
    /// </summary>
    string[] mColorAy = new string[] {"<color=#FFFFFF>","<color=#00FF34>","<color=#FF0000>","<color=#00A9FF>","<color=#C2FFFF>",
        "<color=#FFEB04>","<color=#FF63E9>","<color=#778899>"};

    /// <summary>
    /// Touch animations for body types MG, LG, MB and LB; Shy is listed twice, so a uniform draw
    /// picks it twice as often as any single entry.
    /// </summary>
    eSangoAnim[] mAnimTouchAy = { 
            eSangoAnim.Kiss, eSangoAnim.Shy, eSangoAnim.Cheer, eSangoAnim.Pride, eSangoAnim.Smile,
            eSangoAnim.Angry, eSangoAnim.Provoke, eSangoAnim.Surprise, eSangoAnim.Salute, eSangoAnim.Atk1,
            
            eSangoAnim.Atk2, eSangoAnim.Bust, eSangoAnim.Cry, eSangoAnim.Dash, eSangoAnim.Dodge,
            eSangoAnim.Fear, eSangoAnim.Jump, eSangoAnim.Lol, eSangoAnim.Orz,eSangoAnim.Shy,
            eSangoAnim.sleep, eSangoAnim.SpAtk1, eSangoAnim.SpAtk2, eSangoAnim.SpAtk3, eSangoAnim.Wave, 
        };

    /// <summary>
    /// Touch animations for body type "SC".
    /// </summary>
    eSangoAnim[] mAnimMTouchAy = { 
            eSangoAnim.Ready,eSangoAnim.Playertouch ,eSangoAnim.Atk2,eSangoAnim.Atk1,eSangoAnim.SpAtk1
        };

    /// <summary>
    /// Does nothing until Init has created the model and SetContent has activated it. After that,
    /// it adds frame time and plays a random idle animation once more than 8 seconds have passed.
    /// </summary>
    void Update()
    {
        if(mSoldier == null)
            return;

        if (mSoldier.gameObject.activeSelf == false)
            return;

        mTimeCount += Time.deltaTime;
        if (mTimeCount > 8)
        {
            // The counter resets only when an animation starts, so animations follow each other at
            // intervals of a little over 8 seconds.
            int aIndex = Random.Range(0, mAnimAy.Length - 1);
            MGameSys.DoStartCoroutine(mSoldier.PlayAnim(mAnimAy[aIndex]));
            mTimeCount = 0;
        }
    }

    /// <summary>
    /// Must run before SetContent, which writes to every field set here. It resolves child
    /// TextMeshes by path and registers each one with TDynamicTextManager before it gets text. It
    /// also creates the model and the touch targets.
    /// </summary>
    public void Init()
    {
        //右侧文字
        mLeadSkillName = GetComponent<TextMesh>("LeaderSkill/Word_Skill");
        // The leader skill name is pinned to a fixed local offset under its parent, like the three
        // attack names below.
        mLeadSkillName.gameObject.LocalPostion(new Vector3(2.529648f, -40.01926f, -17.54318f));
        TDynamicTextManager.Self.AddFont(mLeadSkillName);
        mNWarSkillName = GetComponent<TextMesh>("WarSkill/Word_Skill");
        TDynamicTextManager.Self.AddFont(mNWarSkillName);
        // Three attack-skill name labels, Word_Skill_1 to Word_Skill_3, placed left, center and
        // right at the same height.
        mPWarSkillNameAy = new TextMesh[3];
        for (int i = 0; i < 3; i++)
        {
            mPWarSkillNameAy[i] = GetComponent<TextMesh>("AttackSkill/Word_Skill_" + (i + 1));
            TDynamicTextManager.Self.AddFont(mPWarSkillNameAy[i]);
        }
        mPWarSkillNameAy[0].gameObject.LocalPostion(new Vector3(-109.5058f, -40.01926f, -17.5399f));//Left 
        mPWarSkillNameAy[1].gameObject.LocalPostion(new Vector3(-0.5942535f, -40.01926f, -17.5399f));
        mPWarSkillNameAy[2].gameObject.LocalPostion(new Vector3(107.1787f, -40.01926f, -17.5399f));

        mHpNum = GetComponent<TextMesh>("InfoList/Word_HP_Num");
        TDynamicTextManager.Self.AddFont(mHpNum);
        mAtkNum = GetComponent<TextMesh>("InfoList/Word_ATK_Num");
        TDynamicTextManager.Self.AddFont(mAtkNum);
        mHeartNum = GetComponent<TextMesh>("InfoList/Word_ANA_Num");
        TDynamicTextManager.Self.AddFont(mHeartNum);
        mLvNum = GetComponent<TextMesh>("InfoList/Word_LV_Num");
        TDynamicTextManager.Self.AddFont(mLvNum);
        mMaxLvNum = GetComponent<TextMesh>("InfoList/Word_MaxLV_Num");
        TDynamicTextManager.Self.AddFont(mMaxLvNum);
        mCosNum = GetComponent<TextMesh>("InfoList/Word_Cost_Num");
        TDynamicTextManager.Self.AddFont(mCosNum);
        mHpPlusNum = GetComponent<TextMesh>("InfoList/Word_HP_Num_Plus");
        TDynamicTextManager.Self.AddFont(mHpPlusNum);
        mAtkPlusNum = GetComponent<TextMesh>("InfoList/Word_ATK_Num_Plus");
        TDynamicTextManager.Self.AddFont(mAtkPlusNum);
        mHeartPlusNum = GetComponent<TextMesh>("InfoList/Word_ANA_Num_Plus");
        TDynamicTextManager.Self.AddFont(mHeartPlusNum);

        // The model is created as a separate root object and is not parented to this panel, which
        // is why Free destroys it on its own.
        mModel = new GameObject("Soldier").AddComponent<Avatar>();
        mSoldier = mModel.AddComponent<SangoAvatar>();
        mSoldier.gameObject.SetActive(false);
        // A 100×200×100 collider centered 100 units up covers the standing figure, so touches
        // reach the UIEventListener, whose onClick calls TouchNPC.
        BoxCollider aBC = mSoldier.gameObject.AddComponent<BoxCollider>();
        aBC.center = new Vector3(0, 100, 0);
        aBC.size = new Vector3(100, 200, 100);
        UIEventListener aSoldierUE = mSoldier.gameObject.AddComponent<UIEventListener>();
        aSoldierUE.onClick = TouchNPC;

        // Fixed labels: each takes its text from a UI text ID with a trailing colon, except the
        // three skill titles, which have no colon.
        TextMesh aDressBtnWord0 = GetComponent<TextMesh>("TitleInfo/Word_Dress");
        TDynamicTextManager.Self.AddFont(aDressBtnWord0);
        aDressBtnWord0.text = TUITextManager.Self.GetUIText(200245) + ":";
        TextMesh aHpBtnWord0 = GetComponent<TextMesh>("InfoList/Word_HP");
        TDynamicTextManager.Self.AddFont(aHpBtnWord0);
        aHpBtnWord0.text = TUITextManager.Self.GetUIText(200238) + ":";
        TextMesh aLvBtnWord0 = GetComponent<TextMesh>("InfoList/Word_LV");
        TDynamicTextManager.Self.AddFont(aLvBtnWord0);
        aLvBtnWord0.text = TUITextManager.Self.GetUIText(200162) + ":";
        TextMesh aMaxLvBtnWord0 = GetComponent<TextMesh>("InfoList/Word_MaxLV");
        TDynamicTextManager.Self.AddFont(aMaxLvBtnWord0);
        aMaxLvBtnWord0.text = TUITextManager.Self.GetUIText(200228) + ":";
        TextMesh aHeartBtnWord0 = GetComponent<TextMesh>("InfoList/Word_ANA");
        TDynamicTextManager.Self.AddFont(aHeartBtnWord0);
        aHeartBtnWord0.text = TUITextManager.Self.GetUIText(200247) + ":";
        TextMesh aAtkBtnWord0 = GetComponent<TextMesh>("InfoList/Word_ATK");
        TDynamicTextManager.Self.AddFont(aAtkBtnWord0);
        aAtkBtnWord0.text = TUITextManager.Self.GetUIText(200246) + ":";
        TextMesh aCostBtnWord0 = GetComponent<TextMesh>("InfoList/Word_Cost");
        TDynamicTextManager.Self.AddFont(aCostBtnWord0);
        aCostBtnWord0.text = TUITextManager.Self.GetUIText(200223) + ":";
        TextMesh aLeadBtnWord0 = GetComponent<TextMesh>("LeaderSkill/Word_Title");
        TDynamicTextManager.Self.AddFont(aLeadBtnWord0);
        aLeadBtnWord0.text = TUITextManager.Self.GetUIText(200248);
        TextMesh aWarBtnWord0 = GetComponent<TextMesh>("WarSkill/Word_Title");
        TDynamicTextManager.Self.AddFont(aWarBtnWord0);
        aWarBtnWord0.text = TUITextManager.Self.GetUIText(200249);
        TextMesh aAttackBtnWord0 = GetComponent<TextMesh>("AttackSkill/Word_Title");
        TDynamicTextManager.Self.AddFont(aAttackBtnWord0);
        aAttackBtnWord0.text = TUITextManager.Self.GetUIText(200250);

        mSoldierType = GetComponent<TextMesh>("TitleInfo/Word_SoldierType");
        TDynamicTextManager.Self.AddFont(mSoldierType);
        mWeaponAy = new UISprite[8];
        mWeaponAy[0] = GetComponent<UISprite>("TitleInfo/Weapon");
        
        GameObject aWaeponPack = FindChild("TitleInfo").gameObject;
        // Index 0 is left as the template. Each clone i is parented under TitleInfo, scaled to 30,
        // and shifted 23·i along x from slot 0. For example, slot 3 sits 69 units to its right.
        for (int i = 0; i < mWeaponAy.Length;i++)
        {
            if (i != 0)
            {
                mWeaponAy[i] = GBuild.BuildGameObject(mWeaponAy[0].gameObject).GetComponent<UISprite>();
                aWaeponPack.AddChild(mWeaponAy[i].gameObject);
                mWeaponAy[i].LocalScale(new Vector3(30, 30, 30));
                mWeaponAy[i].LocalPostion(new Vector3(mWeaponAy[0].transform.localPosition.x + 23 * i,
                    mWeaponAy[0].transform.localPosition.y, mWeaponAy[0].transform.localPosition.z));
            }
        }

        // Empty holders parented to the panel, at unit scale and fixed positions; SetContent loads
        // pictures into them.
        mSoldierPic = new GameObject("SoldierPic");
        AddChild(mSoldierPic);
        mSoldierPic.LocalScale(Vector3.one);
        mSoldierPic.LocalPostion(new Vector3(-242.4456f,-151.3835f,-95.82534f));

        mFormationPic = new GameObject("FormationPic");
        AddChild(mFormationPic);
        mFormationPic.LocalScale(Vector3.one);
        mFormationPic.LocalPostion(new Vector3(-108.2352f, -151.3835f, -95.82534f));

        // The three equipment holders sit 109 units apart: x is 35.15, 144.15 and 253.15.
        mItemPicAy = new GameObject[3];
        for (int i = 0; i < 3;i++)
        {
            mItemPicAy[i] = new GameObject("ItemPic");
            AddChild(mItemPicAy[i]);
            mItemPicAy[i].LocalScale(Vector3.one);
            mItemPicAy[i].LocalPostion(new Vector3(35.1536f + 109 * i, -151.3835f, -95.82534f));
        }

        // Each skill target follows this pattern. A UIEventListener gets a 100×100 collider pushed
        // to z −140 and an onPress that calls SkillContent. An MItem gets the index SkillContent
        // switches on. The target is then scaled to 0.8.
        mFormationSkillPic = new GameObject("mFormationSkillPic").AddComponent<UIEventListener>();
        aBC = mFormationSkillPic.AddComponent<BoxCollider>();
        aBC.size = new Vector3(100, 100, 1);
        aBC.center = new Vector3(0, 10, -140);
        mFormationSkillPic.onPress = SkillContent;
        mFormationSkillPic.AddComponent<MItem>().mIdx = 5;
        AddChild(mFormationSkillPic.gameObject);
        mFormationSkillPic.LocalScale(new Vector3(0.8f, 0.8f, 1));
        mFormationSkillPic.LocalPostion(new Vector3(-108.2352f, -151.3835f, -95.82534f));

        //领导技能
        mSoldierSkillPic = new GameObject("SoldierSkillPic").AddComponent<UIEventListener>();
        aBC = mSoldierSkillPic.AddComponent<BoxCollider>();
        aBC.size = new Vector3(100, 100, 1);
        aBC.center = new Vector3(0, 10, -140);
        mSoldierSkillPic.onPress = SkillContent;
        // Index 0 is the leader skill.
        mSoldierSkillPic.AddComponent<MItem>().mIdx = 0;

        AddChild(mSoldierSkillPic.gameObject);
        mSoldierSkillPic.LocalScale(new Vector3(0.8f, 0.8f, 1));
        mSoldierSkillPic.LocalPostion(new Vector3(-235.8054f, -403.635f, -95.82534f));

        //战争技能
        mNWarSkillPic = new GameObject("NWarSkillPic").AddComponent<UIEventListener>();
        // Index 1 is the war skill.
        mNWarSkillPic.onPress = SkillContent;
        mNWarSkillPic.AddComponent<MItem>().mIdx = 1;
        aBC = mNWarSkillPic.AddComponent<BoxCollider>();
        aBC.size = new Vector3(100, 100, 1);
        aBC.center = new Vector3(0, 10, -140);
        AddChild(mNWarSkillPic.gameObject);
        mNWarSkillPic.LocalScale(new Vector3(0.8f, 0.8f, 1));
        mNWarSkillPic.LocalPostion(new Vector3(-97.85827f, -403.635f, -95.82534f));

        //攻击技能
        mPWarSkillPicAy = new UIEventListener[3];
        // Attack-skill targets get indices 2 + i, that is 2, 3 and 4, placed at x = 38.93 + 112·i.
        for (int i = 0; i < 3; i++)
        {
            mPWarSkillPicAy[i] = new GameObject("PWarSkillPic").AddComponent<UIEventListener>();
            aBC = mPWarSkillPicAy[i].AddComponent<BoxCollider>();
            aBC.size = new Vector3(100, 100, 1);
            aBC.center = new Vector3(0, 10, -140);
            mPWarSkillPicAy[i].onPress = SkillContent;
            mPWarSkillPicAy[i].AddComponent<MItem>().mIdx = 2 + i;
            AddChild(mPWarSkillPicAy[i].gameObject);
            mPWarSkillPicAy[i].LocalScale(new Vector3(0.8f, 0.8f, 1));
            mPWarSkillPicAy[i].LocalPostion(new Vector3(38.92907f + 112 * i, -403.635f, -95.82534f));
        }

        // Both the press-scale effect and the button component of SkillBtn are turned off.
        GetComponent<UIButtonScale>("SkillBtn").enabled = false;
        GetComponent<UIButton>("SkillBtn").enabled = false;
    }

    /// <summary>
    /// Destroys the panel, the separate model root and the formation room, then clears both
    /// references.
    /// </summary>
    public void Free()
    {
        Destroy(gameObject);
        Destroy(mSoldier.gameObject);
        Destroy(mFormation.gameObject);

        mSoldier = null;
        mFormation = null;
    }

    /// <summary>
    /// Picks the animation pool by the model's mBodyType. "SC" draws from mAnimMTouchAy, and MG,
    /// LG, MB and LB draw from mAnimTouchAy. Any other body type does nothing. Unlike Update, the
    /// animation runs on this component's StartCoroutine.
    /// </summary>
    void TouchNPC(GameObject go)
    {
        int aIndex = 0;
        if (mSoldier.mBodyType == "SC")
        {
            aIndex = UnityEngine.Random.Range(0, mAnimMTouchAy.Length-1);
            StartCoroutine(mSoldier.PlayAnim(mAnimMTouchAy[aIndex]));
            return;
        }
        else if (mSoldier.mBodyType == "MG" || mSoldier.mBodyType == "LG")
        {
            aIndex = UnityEngine.Random.Range(0, mAnimTouchAy.Length-1);
            StartCoroutine(mSoldier.PlayAnim(mAnimTouchAy[aIndex]));
            return;
        }
        else if (mSoldier.mBodyType == "MB" || mSoldier.mBodyType == "LB")
        {
            aIndex = UnityEngine.Random.Range(0, mAnimTouchAy.Length);
            StartCoroutine(mSoldier.PlayAnim(mAnimTouchAy[aIndex]));
            return;
        }
    }

    /// <summary>
    /// The three entry methods differ only in which show coroutine they start, and that choice
    /// fixes where the back button returns.
    /// </summary>
    public void SoldierListToSoldierInfoList()
    {
        TMainUIManger.Self.mUI.mNowUI = this;
        mTimeCount = 0;
        MGameSys.DoStartCoroutine(SoldierListShowUI());
    }

    public void FriendHelpToSoldierInfoList()
    {
        TMainUIManger.Self.mUI.mNowUI = this;
        mTimeCount = 0;
        MGameSys.DoStartCoroutine(FriendHelpShowUI());
    }

    public void SoldierBookToSoldierInfoList()
    {
        TMainUIManger.Self.mUI.mNowUI = this;
        mTimeCount = 0;
        MGameSys.DoStartCoroutine(SoldierBookShowUI());
    }

    /// <summary>
    /// Waits 0.2 s, then hides the cutscene UI in SiegePvE mode (UnShow shows it again) and shows
    /// the panel with the MoveToSoldier callback name. The back button's key matches the method
    /// that returns to the soldier list.
    /// </summary>
    IEnumerator SoldierListShowUI()
    {
        yield return new WaitForSeconds(0.2f);
        if(MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE)
        {
            TCutsceneMgr.Self.mCutsceneUI.gameObject.SetActive(false);
        }
        Show(gameObject, "MoveToSoldier");
        // Reads mItem, so SetContent must have run for this item first; the header gets the
        // monster name, star count, EMK and MCN.
        TFileMonsterDataC aData = TFileMonster.Self.mMonster.FindData(mItem.ID);
        TMainUIManger.Self.BackBtn("SoldierInfoListToSoldierList", gameObject, TUITextManager.Self.GetUIText(aData.NameID),
            (int)aData.STAR, mItem.EMK, aData.MCN, string.Empty, null, string.Empty, 0);
    }

    IEnumerator FriendHelpShowUI()
    {
        // Same sequence as SoldierListShowUI, except the back key returns to the friend-help
        // screen.
        yield return new WaitForSeconds(0.2f);
        if (MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE)
        {
            TCutsceneMgr.Self.mCutsceneUI.gameObject.SetActive(false);
        }
        Show(gameObject, "MoveToSoldier");
        TFileMonsterDataC aData = TFileMonster.Self.mMonster.FindData(mItem.ID);
        TMainUIManger.Self.BackBtn("SoldierInfoListToFriendHelp", gameObject, TUITextManager.Self.GetUIText(aData.NameID),
            (int)aData.STAR, mItem.EMK, aData.MCN, string.Empty, null, string.Empty, 0);
    }

    IEnumerator SoldierBookShowUI()
    {
        // Same sequence again, with a back key naming the soldier-book return method.
        yield return new WaitForSeconds(0.2f);
        if (MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE)
        {
            TCutsceneMgr.Self.mCutsceneUI.gameObject.SetActive(false);
        }
        Show(gameObject, "MoveToSoldier");
        TFileMonsterDataC aData = TFileMonster.Self.mMonster.FindData(mItem.ID);
        TMainUIManger.Self.BackBtn("SoldierInfoListToSoldierBook", gameObject, TUITextManager.Self.GetUIText(aData.NameID),
            (int)aData.STAR, mItem.EMK, aData.MCN, string.Empty, null, string.Empty, 0);
    }

    /// <summary>
    /// The previous screen is reactivated before UnShow, and RetrunBack then receives that object
    /// with the same key the back button was built with.
    /// </summary>
    public void SoldierInfoListToSoldierList()
    {
        TSoldierListManager.Self.mObj.SetActive(true);
        UnShow();
        TMainUIManger.Self.mUI.RetrunBack(TSoldierListManager.Self.mObj, "SoldierInfoListToSoldierList");
    }

    public void SoldierInfoListToFriendHelp()
    {
        // Same pattern for the friend-help screen.
        TFriendHelpManager.Self.mUI.gameObject.SetActive(true);
        UnShow();
        TMainUIManger.Self.mUI.RetrunBack(TFriendHelpManager.Self.mUI.gameObject, "SoldierInfoListToFriendHelp");
    }

    public void SoldierInfoListToSoldierBook()
    {
        // Same pattern for the soldier-book screen, passing "ToSoliderBook" as the key.
        TSoldierBookManager.Self.mUI.gameObject.SetActive(true);
        UnShow();
        TMainUIManger.Self.mUI.RetrunBack(TSoldierBookManager.Self.mUI.gameObject, "ToSoliderBook");
    }

    /// <summary>
    /// Reverses what SetContent and the show coroutines changed. It restores the STA-button flag,
    /// the cutscene UI in SiegePvE, and the camera's field of view, position and angles. It hides
    /// the model, destroys the room and shows the lobby map again, then unloads unused assets.
    /// </summary>
    public override void UnShow()
    {
        TMainUIManger.Self.mUI.mIsSTABtn = true;
        if (MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE)
        {
            TCutsceneMgr.Self.mCutsceneUI.gameObject.SetActive(true);
        }
        // Runs before the camera is restored, so a FOV or height tween still running on
        // MGameSys.Self cannot overwrite the restored values.
        MGameSys.Self.StopAllCoroutines();
        MGameSys.Self.mCamera3D.fov = 60;
        MGameSys.Self.mCamera3D.transform.position = mCameraPos;
        MGameSys.Self.mCamera3D.transform.eulerAngles = mCameraRot;
        mSoldier.gameObject.SetActive(false);
        Destroy(mFormation);
        mFormation = null;
        MLobbyMap.Self.mMapObj.gameObject.SetActive(true);
        Resources.UnloadUnusedAssets();
        base.UnShow();
    }

    /// <summary>
    /// 设置侍卫详细讯息
    /// <param name="iItem">四星伙伴讯息</param> 
    /// </summary>
    public IEnumerator SetContent(TFMonsterData iItem)
    {
        // SetContent clears this flag and UnShow sets it back to true. The camera pose is saved
        // before anything below moves it, because UnShow writes these fields back.
        TMainUIManger.Self.mUI.mIsSTABtn = false;
        mTimeCount = 0;


        mCameraPos = MGameSys.Self.mCamera3D.transform.position;
        mCameraRot = MGameSys.Self.mCamera3D.transform.eulerAngles;

        mItem = (TSaveItem)iItem;
        TFileMonsterDataC aMonsterData = TFileMonster.Self.mMonster.FindData(mItem.ID);
        // The formation is stored as a monster record at FMT + 9000; for example, FMT 3 reads
        // record 9003. Its BDT value names the room bundle to load.
        TFileMonsterDataC aFormation = TFileMonster.Self.mMonster.FindData(aMonsterData.FMT + 9000); 
        yield return MGameSys.DoStartCoroutine(PuzzleConst.LoadRoom(aFormation.BDT.ToString()));
        // LoadRoom leaves its result in PuzzleConst.mBundleRoom. On null the coroutine ends here,
        // and the camera, map and labels stay unchanged.
        if (PuzzleConst.mBundleRoom == null)
            yield break;

        mFormation = GBuild.BuildGameObject(PuzzleConst.mBundleRoom);
        // The shared slot is cleared after instantiating, so a later load never reuses this room.
        PuzzleConst.mBundleRoom = null;
        // The room is dropped to y = −10, and the camera is set to a fixed pose turned 180° to
        // face it.
        mFormation.transform.position = new Vector3(mFormation.transform.position.x, -10f, mFormation.transform.position.z);
        MGameSys.Self.mCamera3D.transform.position = new Vector3(0.05945577f, -9.475364f, 4.982884f);
        MGameSys.Self.mCamera3D.transform.eulerAngles = new Vector3(3, 180, 0);

        if(MLobbyMap.Self != null)
            MLobbyMap.Self.mMapObj.gameObject.SetActive(false);

        //武器
        for (int i = 0; i < mWeaponAy.Length; i++)
        {
            // Slots that GMark.Is reports as set in EMK get "WeaponSort_<i+1><EME>", and the rest
            // end in 0. For example, slot index 2 with EME 4 becomes "WeaponSort_34".
            if (GMark.Is(mItem.EMK, i))
            {
                mWeaponAy[i].spriteName = "WeaponSort_" + (i + 1) + aMonsterData.EME;
            }
            else
                mWeaponAy[i].spriteName = "WeaponSort_" + (i + 1) + 0;
        }


        // Builds "group:kind" text. GRP must stay within 0–7 and SKD within 0–9, the bounds of the
        // two ID arrays.
        mSoldierType.text = TUITextManager.Self.GetUIText(mTypeAy[(int)aMonsterData.GRP]) + ":" + TUITextManager.Self.GetUIText(mSoldierKindAy[(int)aMonsterData.SKD]);

        // The model is activated before SetNPCID loads it; the second argument comes from flag 1
        // of the item's Mark.
        mSoldier.gameObject.SetActive(true);
        yield return  MGameSys.DoStartCoroutine(mSoldier.SetNPCID(iItem.ID, GMark.Is(iItem.Mark,1)));
        yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetMonterPic(mFormationPic, aMonsterData.FMT + 9000));

        // Labels and bonus totals start at zero, so an empty slot shows "(+0)" and adds nothing to
        // fight power below.
        mAtkPlusNum.text = "(+0)";
        mHpPlusNum.text = "(+0)";
        mHeartPlusNum.text = "(+0)";
        int aAtkPlus = 0;
        int aHpPlus = 0;
        int aHeartPlus = 0;

        // Slot 0 gives the attack bonus and also puts the weapon on the model, slot 1 gives HP and
        // slot 2 gives heal. Each bonus comes from CalcToolStats, using the equipment record, the
        // refine record keyed by AddLv, and a TSaveEItem copy of the slot's ID, AddLv, SLv and
        // Mark.
        for (int i = 0; i < 3; i++)
        {
            if(iItem.EDataAy[i].ID != 0)
            {
                TFileEquipDataC aItmeData = TEquip.Self.mData.FindData(iItem.EDataAy[i].ID);
                TWeaponRefineStatusAdd aWeaponRefineData = TWeaponRefineData.Self.mWeaponRefineData.FindData(iItem.EDataAy[i].AddLv);
                if (i == 0)
                {
                    yield return  MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetEquipPic(mItemPicAy[i].gameObject, iItem.EDataAy[i].ID, true, true, iItem.EDataAy[i].AddLv, iItem.EDataAy[i].Mark));
                    yield return  MGameSys.DoStartCoroutine(mSoldier.SetWeapon(iItem.EDataAy[i].ID));
                    TSaveEItem aEItem = new TSaveEItem();
                    aEItem.ID = iItem.EDataAy[i].ID;
                    aEItem.AddLv = iItem.EDataAy[i].AddLv;
                    aEItem.SLv = iItem.EDataAy[i].SLv;
                    aEItem.Mark = iItem.EDataAy[i].Mark;
                    aAtkPlus = Puzzle.CalcToolStats(aItmeData, aWeaponRefineData, aEItem);
                    mAtkPlusNum.text = mColorAy[(int)aItmeData.Status] + "(+" + aAtkPlus + ")</color>";
                }
                else if(i == 1)
                {
                    yield return  MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetEquipPic(mItemPicAy[i].gameObject, iItem.EDataAy[i].ID, true, true, iItem.EDataAy[i].AddLv, iItem.EDataAy[i].Mark));
                    TSaveEItem aEItem = new TSaveEItem();
                    aEItem.ID = iItem.EDataAy[i].ID;
                    aEItem.AddLv = iItem.EDataAy[i].AddLv;
                    aEItem.SLv = iItem.EDataAy[i].SLv;
                    aEItem.Mark = iItem.EDataAy[i].Mark;
                    aHpPlus = Puzzle.CalcToolStats(aItmeData, aWeaponRefineData, aEItem);
                    mHpPlusNum.text = mColorAy[(int)aItmeData.Status] + "(+" + aHpPlus + ")</color>";
                }
                else if(i == 2)
                {
                    yield return  MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetEquipPic(mItemPicAy[i].gameObject, iItem.EDataAy[i].ID, true, true, iItem.EDataAy[i].AddLv, iItem.EDataAy[i].Mark));
                    TSaveEItem aEItem = new TSaveEItem();
                    aEItem.ID = iItem.EDataAy[i].ID;
                    aEItem.AddLv = iItem.EDataAy[i].AddLv;
                    aEItem.SLv = iItem.EDataAy[i].SLv;
                    aEItem.Mark = iItem.EDataAy[i].Mark;
                    aHeartPlus = Puzzle.CalcToolStats(aItmeData, aWeaponRefineData, aEItem);
                    mHeartPlusNum.text = mColorAy[(int)aItmeData.Status] + "(+" + aHeartPlus + ")</color>";
                }
            }
            else
            {
                // Empty slot: the holder gets picture ID 0 with the first flag false.
                yield return  MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetEquipPic(mItemPicAy[i], 0, false, true, 0, 0));
            }
        }

        /** 3D侍卫形象**/
        yield return  MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetMonterPic(mSoldierPic, iItem.ID, true, true, iItem.LV, iItem.EDataAy[0].ID, iItem.FWP, iItem.EMK, iItem.Mark));
        
        //领导技能
        yield return  MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetSkillPic(mSoldierSkillPic.gameObject, aMonsterData.LK));
        //战争技能
        yield return  MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetSkillPic(mNWarSkillPic.gameObject, aMonsterData.NK));
        //攻击技能
        yield return  MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetSkillPic(mPWarSkillPicAy[0].gameObject, aMonsterData.ACK));
        
        // A skill ID of 0 shows the "none" text; otherwise the name comes from the skill record's
        // NameID.
        if (aMonsterData.LK != 0)
            mLeadSkillName.text = TUITextManager.Self.GetUIText(TFileSkill.Self.mSkill.FindData(aMonsterData.LK).NameID);
        else
            mLeadSkillName.text = TUITextManager.Self.GetUIText(200231);  //無
        if (aMonsterData.NK != 0)
            mNWarSkillName.text = TUITextManager.Self.GetUIText(TFileSkill.Self.mSkill.FindData(aMonsterData.NK).NameID);
        else
            mNWarSkillName.text = TUITextManager.Self.GetUIText(200231);
        if (aMonsterData.ACK != 0)
            mPWarSkillNameAy[0].text = TUITextManager.Self.GetUIText(TFileSkill.Self.mSkill.FindData(aMonsterData.ACK).NameID);
        else
            mPWarSkillNameAy[0].text = TUITextManager.Self.GetUIText(200231);
        
        // Attack slots 1 and 2 are always cleared to a blank picture and the "none" name; only ACK
        // fills slot 0.
        for (int i = 1; i < 3; i++)
        {
            yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetSkillPic(mPWarSkillPicAy[i].gameObject, 0));
            mPWarSkillNameAy[i].text = TUITextManager.Self.GetUIText(200231);
        }

        // After the idle animation starts, the model is placed at a fixed spot in front of the
        // room and scaled to 0.005 times its original scale.
        yield return  MGameSys.DoStartCoroutine(mSoldier.PlayAnim(eSangoAnim.Idle));
        mSoldier.transform.position = new Vector3(0.08979602f, -9.918825f, -0.8375121f);
        mSoldier.transform.localScale = new Vector3(0.005f * mModel.mOrigScale.x, 
            0.005f * mModel.mOrigScale.y, 0.005f * mModel.mOrigScale.z);

        /** 人物狀態數值計算 */
        int aAtk = Puzzle.CalcStats(
            aMonsterData.ATB, 
            aMonsterData.MAT, 
            aMonsterData.ATM, 
            iItem.LV,
            aMonsterData.MLV,
            iItem.Mark);

        // Attack above, and HP and heal here, all use CalcStats with the monster's base value, max
        // value and multiplier, plus the item level, the monster's MLV and the item's Mark.
        int aHp = Puzzle.CalcStats(
            (int)aMonsterData.HP,
            (int)aMonsterData.MHP, 
            aMonsterData.HPM,
            iItem.LV,
            aMonsterData.MLV,
            iItem.Mark);

        int aHeart = Puzzle.CalcStats(
            aMonsterData.REB,
            aMonsterData.MRE,
            aMonsterData.REM,
            iItem.LV,
            aMonsterData.MLV,
            iItem.Mark);

        //右边文字
        mHpNum.text = aHp.ToString("F0");//"Hp数值";
        // These are ints, so "F0" prints them with no decimals.
        mHeartNum.text = aHeart.ToString("F0");
        mAtkNum.text = aAtk.ToString("F0");
        
        // Level cap: NLLV plus strength level × LLVR, capped at MLLV. For example, NLLV 50,
        // strength 2, LLVR 5 and MLLV 70 give min(60, 70) = 60.
        int aMaxLv = Mathf.Min(aMonsterData.NLLV + (GManData.GetStrengthLv(mItem.EMK) * aMonsterData.LLVR),(int)aMonsterData.MLLV);//等級上限
        //MAX
        if (iItem.LV == aMaxLv)
        {
            // At the cap the label reads MAX, colored red when the soldier has any strength level.
            mLvNum.text = "MAX";
            if (GManData.GetStrengthLv(mItem.EMK) > 0)
                mLvNum.text = mLvNum.text.ToHtmlColor("#ff0000");
        }else{
            // Below the cap the label is "LV/cap". When strengthened it becomes "LV/NLLV(cap)"
            // with the cap in red, for example "45/50(60)".
            mLvNum.text = iItem.LV + "/" + aMaxLv;//"等级数值";
            if (GManData.GetStrengthLv(mItem.EMK) > 0)
                mLvNum.text = iItem.LV + "/" + aMonsterData.NLLV + "(" + aMaxLv.ToString().ToHtmlColor("#ff0000") + ")";  
        }
       
        // Fight power adds each equipment bonus to its base stat. Cost is the monster's GVR value.
        mMaxLvNum.text = GManData.GetFightPower(aAtk + aAtkPlus, aHeart + aHeartPlus, aHp + aHpPlus).ToString();
        mCosNum.text = aMonsterData.GVR.ToString();//"费用数值";


    }

    /// <summary>
    /// Starts two 1.5-second tweens that run together: field of view to 29 and camera height to
    /// −9.402264.
    /// </summary>
    void MoveToSoldier()
    {
        MGameSys.DoStartCoroutine(MoveFov(1.5f, 29));
        MGameSys.DoStartCoroutine(MoveCameraY(1.5f, -9.402264f));
    }

    /// <summary>
    /// FunMono.Line produces the values from the current FOV to iFov across iTime. The start is
    /// read once when the loop begins, and each value is applied before yielding a frame.
    /// </summary>
    public IEnumerator MoveFov(float iTime, float iFov)
    {
        foreach (float aFov in FunMono.Line(MGameSys.Self.mCamera3D.fov, iFov, iTime))
        {
            MGameSys.Self.mCamera3D.fov = aFov;
            yield return true;
        }
    }

    public IEnumerator MoveCameraY(float iTime, float iY)
    {
        // Only y is tweened; x and z are re-read on every step, so other changes to those axes are
        // kept.
        Vector3 aPos = MGameSys.Self.mCamera3D.transform.position;
        foreach (float aY in FunMono.Line(aPos.y, iY, iTime))
        {
            MGameSys.Self.mCamera3D.transform.position = new Vector3(MGameSys.Self.mCamera3D.transform.position.x, aY,
                MGameSys.Self.mCamera3D.transform.position.z);
            yield return true;
        }
    }

    /// <summary>
    /// Releasing the press closes the box. A press looks up the monster and switches on the
    /// target's MItem index: 0 LK, 1 NK, 2 ACK, and 5 the formation when FMT is non-zero. It shows
    /// "name:\n" followed by the description wrapped by ToNewline(26).
    /// </summary>
    void SkillContent(GameObject iObj, bool iPress)
    {
        if (iPress == false)
        {
            MInfoBox.Self.CloseInfoBox();
            return;
        }

        TFileMonsterDataC aMonstData = TFileMonster.Self.mMonster.FindData(mItem.ID);
        TFileSkillDataC aSkillData;
        int aIdx = iObj.GetComponent<MItem>().mIdx;

        if (aIdx == 0)
        {
            if (aMonstData.LK != 0)
            {
                aSkillData = TFileSkill.Self.mSkill.FindData(aMonstData.LK);
                MInfoBox.Self.ShowBox(new TInfoBoxData(eBoxType.NoBtn, string.Empty, string.Empty, string.Empty,
                    TUITextManager.Self.GetUIText(aSkillData.NameID) + 
                    ":\n" + 
                    TUITextManager.Self.GetUIText(aSkillData.DPTID).ToNewline(26)));
                return;
            }
        }
        else if (aIdx == 1)
        {
            if (aMonstData.NK != 0)
            {
                aSkillData = TFileSkill.Self.mSkill.FindData(aMonstData.NK);
                MInfoBox.Self.ShowBox(new TInfoBoxData(eBoxType.NoBtn, string.Empty, string.Empty, string.Empty,
                    TUITextManager.Self.GetUIText(aSkillData.NameID) + 
                    ":\n" + 
                    TUITextManager.Self.GetUIText(aSkillData.DPTID).ToNewline(26)));
                return;
            }
        }
        else if (aIdx == 2)
        {
            if (aMonstData.ACK != 0)
            {
                aSkillData = TFileSkill.Self.mSkill.FindData(aMonstData.ACK);
                MInfoBox.Self.ShowBox(new TInfoBoxData(eBoxType.NoBtn, string.Empty, string.Empty, string.Empty,
                    TUITextManager.Self.GetUIText(aSkillData.NameID) + 
                    ":\n" +
                    TUITextManager.Self.GetUIText(aSkillData.DPTID).ToNewline(26)));
                return;
            }
        }
        else if (aIdx == 5 && aMonstData.FMT != 0)  //兵法陣技能
        {
            // The formation's description text ID is read from its EXP field, cast to int.
            TFileMonsterDataC iFormation = TFileMonster.Self.mMonster.FindData(aMonstData.FMT + 9000);
            MInfoBox.Self.ShowBox(new TInfoBoxData(eBoxType.NoBtn, string.Empty, string.Empty, string.Empty,
                TUITextManager.Self.GetUIText(iFormation.NameID) + 
                ":\n" +
                TUITextManager.Self.GetUIText((int)iFormation.EXP).ToNewline(26)));
            return;
        }
        // Reached for indices 3 and 4, for a zero skill ID, or for index 5 with FMT 0; it shows
        // "none:" followed by "none".
        MInfoBox.Self.ShowBox(new TInfoBoxData(eBoxType.NoBtn, string.Empty, string.Empty, string.Empty,
            TUITextManager.Self.GetUIText(200231) +
            ":\n" +
            TUITextManager.Self.GetUIText(200231))); //無
    }
}
