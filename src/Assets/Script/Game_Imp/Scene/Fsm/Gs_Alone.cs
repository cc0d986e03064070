/*
 * Builds and tears down two screens for handling equipment items: a list UI with a panel docked
 * inside it, and a decompose screen. TToolListManager.Init runs as a coroutine through MGameSys;
 * it loads the SellSoldier bundle and then the SoldierList bundle, and each load's callback builds
 * and initialises one UI. Only after both callbacks have assigned mUI and mPanelUI can it parent
 * the panel under the list, so the two loads must finish in that order. The decompose screen shows
 * one item's stats and the materials it would yield, then asks for confirmation before it sends
 * the decompose message.
 */
using UnityEngine;
using System.Collections;

public class TToolListManager
{
    public static TToolListManager Self = null;

    public MToolList mUI = null;
    public MToolPanelUI mPanelUI = null;
    //初始化
    public static IEnumerator Init()
    {
        // A second Init while the singleton exists returns at once, so Init can be called more
        // than once without building the UI twice.
        if (Self != null)
            yield break;
        // Self is set before the loads start, so an overlapping Init call exits early, and the
        // load callbacks run as instance methods on this same object.
        Self = new TToolListManager();
        yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.SellSoldier, Self.SellSoldierFinishData));
        yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.SoldierList, Self.SoldierToolFinishData));
        // Both callbacks have run by this point. The panel goes under the list and is placed at
        // (5,0,-100), the same value the panel stores as both its shown and hidden position.
        Self.mUI.AddChild(Self.mPanelUI.gameObject);
        Self.mPanelUI.LocalPostion(new Vector3(5, 0, -100));
    }
    //释放
    public static IEnumerator Free()
    {
        // Free with no manager does nothing. The steps below detach, reset and free the list's
        // atlases and bundle first, and clear Self last so that a later Init can rebuild
        // everything.
        if (Self == null)
            yield break;
        Self.mUI.RemoveParent();
        Self.mUI.ReSet();
        GAltasManger.FreeAltasBundle(Self.mUI.gameObject);
        GAssetDLoad.FreeBundle(CBundle.SoldierList);
        Self.mUI.Free();
        Self = null;
    }

    /// <summary>
    /// Load callback for the list. The first yield waits one frame before the bundle's objects are
    /// instantiated.
    /// </summary>
    IEnumerator SoldierToolFinishData(Object[] iBundle)
    {
        yield return true;
        GameObject aObj = Extension.Build(iBundle, "SoldierList", "SoldierList");
        mUI = aObj.AddComponent<MToolList>();


        // Moves the new object 1000 units along x, the same x as HidePos below, while its atlases
        // are attached.
        aObj.transform.Translate(1000, 0, 0);

        // The object is active only while PlugBackAlta runs. It is then switched off, so the list
        // stays hidden until something activates it, as ToolDecomposeToToolList does.
        aObj.SetActive(true);
        yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(aObj));
        aObj.SetActive(false);

        // After reparenting under Anchor2D, the scale is reset to one. The two positions are then
        // stored: mOrinPos at x≈17.3 and HidePos at x=1000, both at z=100.
        MGameSys.Self.Anchor2D.AddChild(mUI.gameObject);

        mUI.LocalScale(Vector3.one);
        mUI.mOrinPos = new Vector3(17.30968f, 0, 100);
        mUI.HidePos = new Vector3(1000, 0, 100);

        mUI.Init();
    }

    /// <summary>
    /// Load callback for the panel. It follows the same pattern as the list callback, but its shown
    /// and hidden positions are identical, and it is deactivated only after its own Init.
    /// </summary>
    IEnumerator SellSoldierFinishData(Object[] iBundle)
    {
        yield return true;
        GameObject aObj = Extension.Build(iBundle, "SellSoldier", "SellSoldier");
        mPanelUI = aObj.AddComponent<MToolPanelUI>();
        aObj.transform.Translate(1000, 0, 0);
        aObj.SetActive(true);
        yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(aObj));
        MGameSys.Self.Anchor2D.AddChild(aObj);

        mPanelUI.LocalScale(Vector3.one);
        mPanelUI.mOrinPos = new Vector3(5f, 0, -100);
        mPanelUI.HidePos = new Vector3(5f, 0, -100);

        mPanelUI.Init();
        aObj.SetActive(false);
    }
}


/// <summary>
/// Decompose screen for one equipment item. It shows the item's icon and stats, plus five material
/// slots with the yield and the player's stock, and it routes the Mix button through a confirmation
/// box.
/// </summary>
public class MToolDecomposeUI : MBaseUI
{
    #region Component

    private UIButtonMessage mMixBtnEvent;//合成按钮事件

    private TextMesh mWord_Name;//角色名字
    private TextMesh mWord_LvBefore;//当前等级前
    private TextMesh mWord_HpBefore;//当前生命值前
    private TextMesh mWord_SLvBefore;//当前成长前
    private TextMesh mWord_AtkBefore;//当前武力前
    private TextMesh mWord_RHpBefore;//当前恢复前
    private TextMesh mWord_Cost;//消费

    private TextMesh mWord_LvAfter;//当前等级后
    private TextMesh mWord_HpAfter;//当前生命值后
    private TextMesh mWord_SLvAfter;//当前成长后
    private TextMesh mWord_AtkAfter;//当前武力后
    private TextMesh mWord_RHpAfter;//当前恢复后

    private GameObject mSoldierBefore;//武将当前
    private GameObject mSoldierAfter;//武将合成后

    /// <summary>
    /// Five slot holders, one per material index 0–4. The same index is used by mMaterialGet and by
    /// the player's MtarialAy.
    /// </summary>
    private GameObject[] mSoldierSub;//武将吸收

    private int mSubCount = 0;//武将吸收当前选中数量
    #endregion

    #region Vars

    /// <summary>
    /// Index into GManData.mPlayer.EItemAy, set by SetToolInfo. mCurrent is the item at that index.
    /// </summary>
    public int mIndexMain;//武将当前下标
    public TSaveEItem mCurrent;

    /// <summary>
    /// Per-material yield computed by SetToolInfo. Init creates it as five zeros.
    /// </summary>
    public int[] mMaterialGet;

    #endregion

    private UIButtonMessage mRightBtn;
    private UIButtonMessage mLeftBtn;

    #region UI操作函数
    /// <summary>
    /// 初始化武具分解界面
    /// </summary>
    public void Init()
    {
        // Init must run before SetToolInfo, because that method writes to the TextMesh fields and
        // slot objects created here. Each label is registered with TDynamicTextManager before its
        // text is set.
        TextMesh aFont;

        aFont = Extension.GetComponent<TextMesh>(gameObject, "MixBtn/Word");
        TDynamicTextManager.Self.AddFont(aFont);
        aFont.text = TUITextManager.Self.GetUIText(10266);
        aFont.gameObject.LocalPostion(new Vector3(4.55f, -3, -120));

        // Adds a button message component for the MixBtn child. Clicks call ToolDecomposeEvent on
        // this object.
        mMixBtnEvent = gameObject.AddComponent<UIButtonMessage>("MixBtn");
        mMixBtnEvent.target = gameObject;
        mMixBtnEvent.functionName = "ToolDecomposeEvent";

        aFont = Extension.GetComponent<TextMesh>(gameObject, "Frame_1/Word_LV");
        TDynamicTextManager.Self.AddFont(aFont);
        aFont.text = TUITextManager.Self.GetUIText(10007);//等级

        aFont = Extension.GetComponent<TextMesh>(gameObject, "Frame_1/Word_HP");
        TDynamicTextManager.Self.AddFont(aFont);
        aFont.text = TUITextManager.Self.GetUIText(10033);//生命

        aFont = Extension.GetComponent<TextMesh>(gameObject, "Frame_1/Word_SLV");
        TDynamicTextManager.Self.AddFont(aFont);
        aFont.text = TUITextManager.Self.GetUIText(10032);//成长
        // The growth caption is hidden, and its value label is hidden at the end of Init, so
        // growth is not shown on this screen.
        aFont.gameObject.SetActive(false);

        aFont = Extension.GetComponent<TextMesh>(gameObject, "Frame_1/Word_ATK");
        TDynamicTextManager.Self.AddFont(aFont);
        aFont.text = TUITextManager.Self.GetUIText(10034);//武力
        aFont = Extension.GetComponent<TextMesh>(gameObject, "Frame_1/Word_ANA");
        TDynamicTextManager.Self.AddFont(aFont);
        aFont.text = TUITextManager.Self.GetUIText(10035);//恢复

        mWord_Name = Extension.GetComponent<TextMesh>(gameObject, "Frame_1/Word_Name");
        TDynamicTextManager.Self.AddFont(mWord_Name);
        mWord_Name.anchor = TextAnchor.MiddleLeft;
        mWord_Name.transform.localPosition = new Vector3(-44, -41, -128);
        mWord_LvBefore = Extension.GetComponent<TextMesh>(gameObject, "Frame_1/Word_LV_Num");
        TDynamicTextManager.Self.AddFont(mWord_LvBefore);
        mWord_HpBefore = Extension.GetComponent<TextMesh>(gameObject, "Frame_1/Word_HP_Num");
        TDynamicTextManager.Self.AddFont(mWord_HpBefore);
        mWord_SLvBefore = Extension.GetComponent<TextMesh>(gameObject, "Frame_1/Word_SLV_Num");
        TDynamicTextManager.Self.AddFont(mWord_SLvBefore);
        mWord_AtkBefore = Extension.GetComponent<TextMesh>(gameObject, "Frame_1/Word_ATK_Num");
        TDynamicTextManager.Self.AddFont(mWord_AtkBefore);
        mWord_RHpBefore = Extension.GetComponent<TextMesh>(gameObject, "Frame_1/Word_ANA_Num");
        TDynamicTextManager.Self.AddFont(mWord_RHpBefore);

        // Frame decorations and skill labels in Frame_1 are switched off.
        GameObject aObj = Extension.FindChild(this, "Frame_1/GradientFrame_1").gameObject;
        aObj.SetActive(false);
        aObj = Extension.FindChild(this, "Frame_1/GradientFrame_2").gameObject;
        aObj.SetActive(false);
        aObj = Extension.FindChild(this, "Frame_1/Word_LSK").gameObject;
        aObj.SetActive(false);
        aObj = Extension.FindChild(this, "Frame_1/Word_SK").gameObject;
        aObj.SetActive(false);
        aObj = Extension.FindChild(this, "Frame_1/LineFrame_1_3").gameObject;
        aObj.SetActive(false);


        // The coin caption is hidden here, and the cost number is hidden at the end of Init.
        aFont = Extension.GetComponent<TextMesh>(gameObject, "MixBtn/Word_Coins");
        TDynamicTextManager.Self.AddFont(aFont);
        aFont.text = TUITextManager.Self.GetUIText(10038);
        aFont.gameObject.SetActive(false);

        aFont = Extension.GetComponent<TextMesh>(gameObject, "Frame_2/Word_Necessary");
        TDynamicTextManager.Self.AddFont(aFont);
        aFont.text = TUITextManager.Self.GetUIText(10254);
        mWord_Cost = Extension.GetComponent<TextMesh>(gameObject, "MixBtn/Word_Coins_Num");
        TDynamicTextManager.Self.AddFont(mWord_Cost);

        // Captions and value labels of the "after" frame are filled in here, but Frame_3 itself is
        // deactivated further down, so all of them start hidden.
        aFont = Extension.GetComponent<TextMesh>(gameObject, "Frame_3/Word_LV");
        TDynamicTextManager.Self.AddFont(aFont);
        aFont.text = TUITextManager.Self.GetUIText(10007);

        aFont = Extension.GetComponent<TextMesh>(gameObject, "Frame_3/Word_HP");
        TDynamicTextManager.Self.AddFont(aFont);
        aFont.text = TUITextManager.Self.GetUIText(10033);

        aFont = Extension.GetComponent<TextMesh>(gameObject, "Frame_3/Word_SLV");
        TDynamicTextManager.Self.AddFont(aFont);
        aFont.text = TUITextManager.Self.GetUIText(10032);

        aFont = Extension.GetComponent<TextMesh>(gameObject, "Frame_3/Word_ATK");
        TDynamicTextManager.Self.AddFont(aFont);
        aFont.text = TUITextManager.Self.GetUIText(10034);

        aFont = Extension.GetComponent<TextMesh>(gameObject, "Frame_3/Word_ANA");
        TDynamicTextManager.Self.AddFont(aFont);
        aFont.text = TUITextManager.Self.GetUIText(10035);

        aFont = Extension.GetComponent<TextMesh>(gameObject, "Frame_3/Word_After");
        TDynamicTextManager.Self.AddFont(aFont);
        aFont.text = TUITextManager.Self.GetUIText(10255);

        mWord_LvAfter = Extension.GetComponent<TextMesh>(gameObject, "Frame_3/Word_LV_Num");
        TDynamicTextManager.Self.AddFont(mWord_LvAfter);
        mWord_HpAfter = Extension.GetComponent<TextMesh>(gameObject, "Frame_3/Word_HP_Num");
        TDynamicTextManager.Self.AddFont(mWord_HpAfter);
        mWord_SLvAfter = Extension.GetComponent<TextMesh>(gameObject, "Frame_3/Word_SLV_Num");
        TDynamicTextManager.Self.AddFont(mWord_SLvAfter);
        mWord_AtkAfter = Extension.GetComponent<TextMesh>(gameObject, "Frame_3/Word_ATK_Num");
        TDynamicTextManager.Self.AddFont(mWord_AtkAfter);
        mWord_RHpAfter = Extension.GetComponent<TextMesh>(gameObject, "Frame_3/Word_ANA_Num");
        TDynamicTextManager.Self.AddFont(mWord_RHpAfter);

        aObj = Extension.FindChild(this, "Frame_3/GradientFrame_1").gameObject;
        aObj.SetActive(false);
        aObj = Extension.FindChild(this, "Frame_3/GradientFrame_2").gameObject;
        aObj.SetActive(false);
        aObj = Extension.FindChild(this, "Frame_3/Word_LSK").gameObject;
        aObj.SetActive(false);
        aObj = Extension.FindChild(this, "Frame_3/Word_SK").gameObject;
        aObj.SetActive(false);

        // Empty holders at scale 0.8; SetToolInfo builds the item icons into them. The item before
        // decompose sits at y=134, and the after holder at y=-188 is deactivated.
        mSoldierBefore = new GameObject("SoldierBefore");
        mSoldierBefore.transform.parent = this.transform;
        mSoldierBefore.LocalScale(new Vector3(0.8f, 0.8f, 0.8f));
        mSoldierBefore.LocalPostion(new Vector3(-196f, 134f, 0));

        mSoldierAfter = new GameObject("SoldierAfter");
        mSoldierAfter.transform.parent = this.transform;
        mSoldierAfter.LocalScale(new Vector3(0.8f, 0.8f, 0.8f));
        mSoldierAfter.LocalPostion(new Vector3(-196f, -188, 0));

        mSoldierSub = new GameObject[5];
        // Lays out the five slots in a row at y=-8 with x = -196 + 100·i, which gives -196, -96,
        // 4, 104 and 204.
        for (int i = 0; i < 5; i++)
        {
            mSoldierSub[i] = new GameObject("SoldierSubIcon_" + i);
            mSoldierSub[i].transform.parent = this.transform;
            mSoldierSub[i].LocalScale(new Vector3(0.8f, 0.8f, 0.8f));
            mSoldierSub[i].LocalPostion(new Vector3(-196f + 100 * i, -8f, 0));
        }

        mMaterialGet = new int[5] { 0, 0, 0, 0, 0 };

        aObj = Extension.FindChild(this, "Frame_3").gameObject;
        aObj.SetActive(false);

        mSoldierAfter.SetActive(false);

        // Moves the Mix button and removes its UIButtonOffset and UIButtonSound components.
        mMixBtnEvent.gameObject.LocalPostion(new Vector3(0, -160, 70));
        Destroy(mMixBtnEvent.GetComponent<UIButtonOffset>());

        Destroy(mMixBtnEvent.GetComponent<UIButtonSound>());

        mWord_Cost.gameObject.SetActive(false);

        mWord_SLvBefore.gameObject.SetActive(false);
    }

    /// <summary>
    /// 释放UI
    /// </summary>
    public void Free()
    {

        // Destroys the whole screen object along with its children.
        Destroy(gameObject);
    }

    /// <summary>
    /// 设置武具分解界面的当前武具信息
    /// </summary>
    /// <param name="iIndex">武具下标</param>
    public IEnumerator SetToolInfo(int iIndex)
    {
        // iIndex must be a valid index into EItemAy. The item's equip data is then looked up by ID
        // and its refine data by AddLv.
        mIndexMain = iIndex;
        mCurrent = GManData.mPlayer.EItemAy[mIndexMain];

        TFileEquipDataC aDataCurrent = TEquip.Self.mData.FindData(mCurrent.ID);
        TWeaponRefineStatusAdd aRefineDataCurrent = TWeaponRefineData.Self.mWeaponRefineData.FindData(mCurrent.AddLv);

        //设置Current
        yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetEquipPic(mSoldierBefore, mCurrent.ID, true, true, 0, mCurrent.Mark));
        //设置Material
        for (int i = 0; i < 5; i++)
        {
            // Material icons use the IDs 8011 + i, so slots 0–4 map to 8011–8015.
            yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetEquipPic(mSoldierSub[i], 8011 + i, false, false, 0, 0));

            UILabel aLabel;
            // Clones the slot's USE label as "Num", pivoted bottom-right at (28,-36). It shows
            // this item's yield for that material.
            aLabel = Extension.GetComponent<UILabel>(mSoldierSub[i], "SoldierFrame/USE");
            GameObject aObj = GBuild.BuildGameObject(aLabel.gameObject);//倍率
            aObj.name = "Num";
            aObj.transform.parent = aLabel.transform.parent;
            aObj.transform.localScale = aLabel.transform.localScale;
            aLabel = aObj.GetComponent<UILabel>();
            aLabel.pivot = UIWidget.Pivot.BottomRight;
            aLabel.transform.localPosition = new Vector3(28f, -36f, -75f);
            aLabel.gameObject.SetActive(true);

            // A second clone, "Num2", scaled to 30 and placed lower at (37,-59). It shows the
            // player's current stock of that material.
            aLabel = Extension.GetComponent<UILabel>(mSoldierSub[i], "SoldierFrame/USE");
            aObj = GBuild.BuildGameObject(aLabel.gameObject);//倍率
            aObj.name = "Num2";
            aObj.transform.parent = aLabel.transform.parent;
            aObj.transform.localScale = new Vector3(30, 30, 1);
            aLabel = aObj.GetComponent<UILabel>();
            aLabel.pivot = UIWidget.Pivot.BottomRight;
            aLabel.transform.localPosition = new Vector3(37f, -59f, -75f);
            aLabel.gameObject.SetActive(true);
        }

        // Computes a single stat from the equip data, refine data and item. Kind then decides
        // which column shows it.
        int aStats = 0;
        aStats = Puzzle.CalcToolStats(aDataCurrent, aRefineDataCurrent, mCurrent);

        // 设置武器名称
        mWord_Name.text = TUITextManager.Self.GetUIText(aDataCurrent.NameID);
        mWord_LvBefore.text = mCurrent.AddLv.ToString();
        // Kind 1 puts the stat in attack, 2 in HP and 3 in recovery; any other kind shows all
        // zeros. For example, Kind 2 with a stat of 120 shows HP "120", attack "0" and recovery
        // "0".
        if (aDataCurrent.Kind == 1)
        {
            mWord_HpBefore.text = "0";
            mWord_AtkBefore.text = aStats.ToString();
            mWord_RHpBefore.text = "0";
        }
        else if (aDataCurrent.Kind == 2)
        {
            mWord_HpBefore.text = aStats.ToString();
            mWord_AtkBefore.text = "0";
            mWord_RHpBefore.text = "0";
        }
        else if (aDataCurrent.Kind == 3)
        {
            mWord_HpBefore.text = "0";
            mWord_AtkBefore.text = "0";
            mWord_RHpBefore.text = aStats.ToString();
        }
        else
        {
            mWord_HpBefore.text = "0";
            mWord_AtkBefore.text = "0";
            mWord_RHpBefore.text = "0";
        }

        // Each material's yield is the refine level's DecomposeBonus plus a table entry from row
        // StarLv−1, so StarLv 1 reads row 0. The Flash table is used when GMark.Is reports flag 1
        // on the item's Mark. For example, a bonus of 2 plus a table value of 3 gives 5.
        for (int iA = 0; iA < 5; iA++)
        {
            //计算分解获得
            mMaterialGet[iA] = aRefineDataCurrent.DecomposeBonus[iA];
            if (GMark.Is(mCurrent.Mark, 1))
                mMaterialGet[iA] += TWeaponRefineData.C_WeaponDecomposeGet_Flash[aDataCurrent.StarLv - 1, iA];
            else
                mMaterialGet[iA] += TWeaponRefineData.C_WeaponDecomposeGet[aDataCurrent.StarLv - 1, iA];

            UILabel aFont = Extension.GetComponent<UILabel>(mSoldierSub[iA], "SoldierFrame/Num");
            aFont.text = mMaterialGet[iA].ToString();
            // A positive yield is shown in cyan; zero or less is shown in white.
            if (mMaterialGet[iA] > 0)
                aFont.color = Color.cyan;
            else
                aFont.color = Color.white;

            aFont = Extension.GetComponent<UILabel>(mSoldierSub[iA], "SoldierFrame/Num2");
            // Shows the player's stock of this material against the fixed figure 255.
            aFont.text = GManData.mPlayer.MtarialAy[iA] + "/255";
        }
    }

    /// <summary>
    /// 武具列表跳到武具分解界面
    /// </summary>
    public void ToolListToToolDecompose()
    {
        // Shows the decompose UI, makes this screen the main UI's current screen, and registers a
        // back button with the method name ToolDecomposeToToolList, this object and title text
        // 10267.
        TToolDecomposeManager.Self.mUI.Show();
        TMainUIManger.Self.mUI.mNowUI = this;
        TMainUIManger.Self.BackBtn("ToolDecomposeToToolList", gameObject, TUITextManager.Self.GetUIText(10267));
    }

    /// <summary>
    /// 武具分解界面跳到武具列表界面
    /// </summary>
    public void ToolDecomposeToToolList()
    {

        // The list is reactivated before this screen is hidden. RetrunBack then gets the list
        // object and the same method name that was registered in ToolListToToolDecompose.
        TToolListManager.Self.mUI.gameObject.SetActive(true);
        UnShow();
        TMainUIManger.Self.mUI.RetrunBack(TToolListManager.Self.mUI.gameObject, "ToolDecomposeToToolList");
        GMsgCommon.Send_PlayerAction_Msg(StatusIcon.None);
    }
    #endregion

    #region 按钮事件

    /// <summary>
    /// 进行分解事件
    /// </summary>
    public void ToolDecomposeEvent()
    {
        // TInfoBoxData is a value type that is filled in field by field, so every field the box
        // reads has to be assigned before ShowBox.
        TInfoBoxData aData;
        aData.BoxType = eBoxType.TwoBtn;
        aData.OkText = TUITextManager.Self.GetUIText(100001);
        aData.CancelText = TUITextManager.Self.GetUIText(100002);
        aData.TitleText = TUITextManager.Self.GetUIText(10267);
        aData.IsTitle = true;
        aData.IsBlack = true;
        aData.IsTextMiddle = false;

        aData.ContentText = TUITextManager.Self.GetUIText(200285);

        // Cancel is wired to OnMsgBoxOk, whose body is empty, so cancelling runs no code here;
        // only OK leads to DoDecompose.
        aData.CancelEvent = OnMsgBoxOk;
        aData.OkEvent = DoDecompose;// 拆分武器
        MInfoBox.Self.ShowBox(aData);
    }

    public void DoDecompose()
    {
        // Sends the decompose message with no arguments; neither mIndexMain nor mCurrent is passed
        // here.
        GMsgPowerMix.Send_ToolDecompose_Msg();
    }

    /// <summary>
    /// 进行点击Cancel事件
    /// </summary>
    public void OnMsgBoxOk()
    {

    }

    #endregion
}
