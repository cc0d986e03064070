/*
 * Drives the equipment refine panel: it shows a chosen item's stats before and after raising its
 * refine level, the coin and five material costs of that step, and arrows that change the target
 * level. Init runs once first; it caches text meshes, builds model holders and clones the mix
 * button into the two arrows. SetToolInfo loads the item and its pictures, adds a count label to
 * each material holder, then calls SetTargetLV, which each arrow press reruns to recompute costs,
 * colours, arrow visibility and whether the mix button is enabled. Confirming the mix sends the
 * mix message.
 */
using UnityEngine;
using System.Collections;

public class MToolPowerMixUI : MBaseUI
{
    //Component
    private UIButtonMessage mMixBtnEvent;       //合成按鈕

    private TextMesh mWord_Name;                //名稱
    private TextMesh mWord_LvBefore;            //現在等級
    private TextMesh mWord_HpBefore;            //現在生命
    private TextMesh mWord_SLvBefore;           //強度
    private TextMesh mWord_AtkBefore;           //現在攻擊
    private TextMesh mWord_RHpBefore;           //現在抗性
    private TextMesh mWord_Cost;                //花費幣數

    private TextMesh mWord_LvAfter;             //強化後等級
    private TextMesh mWord_HpAfter;             //強化後生命
    private TextMesh mWord_SLvAfter;            //強化後強度
    private TextMesh mWord_AtkAfter;            //強化後攻擊
    private TextMesh mWord_RHpAfter;            //強化後抗性

    private GameObject mSoldierBefore;          //武器模型
    private GameObject mSoldierAfter;           //武器模型
    /// <summary>
    /// Five material picture holders; SetToolInfo gives each a "Num" label that SetTargetLV fills
    /// with needed over owned.
    /// </summary>
    private GameObject[] mSoldierSub;           //材料模型

    private int mSubCount;

    //Index
    public int mIndexMain;                      //選中的道具
    /// <summary>
    /// Save record read at mIndexMain; SetTargetLV reads its ID and AddLv, so SetToolInfo must run
    /// before any arrow press.
    /// </summary>
    public TSaveEItem mCurrent;

    //Cost
    public int mTargetLv;
    /// <summary>
    /// Per-material amount for the current step, filled by SetTargetLV; a negative table difference
    /// is stored as 256.
    /// </summary>
    public int[] mMaterialCost;                 //需要的材料
    /// <summary>
    /// Coin difference between the refine table's totals at the target level and at the current
    /// level.
    /// </summary>
    public int mCost;                           //幣值

    //Btn
    private UIButtonMessage mRightBtn;      //升等箭頭
    private UIButtonMessage mLeftBtn;       //降等箭頭

    /// <summary>
    /// Wires the fixed parts of the panel once, found by child paths of the built object, so
    /// renaming a child breaks the lookup. The mix button handler is set first because that button
    /// is later the template for both arrows.
    /// </summary>
    public void Init()
    {

        {//創建按鈕
            TextMesh BtnTitle = Extension.GetComponent<TextMesh>(this.gameObject, "MixBtn/Word");
            BtnTitle.text = TUITextManager.Self.GetUIText(10253);       //強化

            // Presses on MixBtn send ToolPowerMixEvent to this object.
            mMixBtnEvent = Extension.AddComponent<UIButtonMessage>(this.gameObject, "MixBtn");
            mMixBtnEvent.target = this.gameObject;
            mMixBtnEvent.functionName = "ToolPowerMixEvent";
        }

        {//名字
            TextMesh tTitle;
            tTitle = Extension.GetComponent<TextMesh>(this.gameObject, "Frame_1/Word_LV");
            tTitle.text = TUITextManager.Self.GetUIText(10007);         //等級:

            tTitle = Extension.GetComponent<TextMesh>(this.gameObject, "Frame_1/Word_HP");
            tTitle.text = TUITextManager.Self.GetUIText(10033);         //生命:

            tTitle = Extension.GetComponent<TextMesh>(this.gameObject, "Frame_1/Word_SLV");
            tTitle.text = TUITextManager.Self.GetUIText(200326);        //強度:

            tTitle = Extension.GetComponent<TextMesh>(this.gameObject, "Frame_1/Word_ATK");
            tTitle.text = TUITextManager.Self.GetUIText(10034);         //攻擊:

            tTitle = Extension.GetComponent<TextMesh>(this.gameObject, "Frame_1/Word_ANA");
            tTitle.text = TUITextManager.Self.GetUIText(10035);         //抗性:
        }

        {//Status文字
            mWord_Name = Extension.GetComponent<TextMesh>(this.gameObject, "Frame_1/Word_Name");
            mWord_Name.anchor = TextAnchor.MiddleLeft;
            mWord_Name.transform.localPosition = new Vector3(-44, -41, -128);

            mWord_LvBefore = Extension.GetComponent<TextMesh>(this.gameObject, "Frame_1/Word_LV_Num");
            mWord_HpBefore = Extension.GetComponent<TextMesh>(this.gameObject, "Frame_1/Word_HP_Num");
            mWord_SLvBefore = Extension.GetComponent<TextMesh>(this.gameObject, "Frame_1/Word_SLV_Num");
            mWord_AtkBefore = Extension.GetComponent<TextMesh>(this.gameObject, "Frame_1/Word_ATK_Num");
            mWord_RHpBefore = Extension.GetComponent<TextMesh>(this.gameObject, "Frame_1/Word_ANA_Num");

            GameObject tObj;
            //刪除技能欄
            tObj = this.FindChild("Frame_1/GradientFrame_1").gameObject;
            tObj.SetActive(false);
            tObj = this.FindChild("Frame_1/GradientFrame_2").gameObject;
            tObj.SetActive(false);

            tObj = this.FindChild("Frame_1/Word_LSK").gameObject;
            tObj.SetActive(false);
            tObj = this.FindChild("Frame_1/Word_SK").gameObject;
            tObj.SetActive(false);
        }

        {
            TextMesh tTitle;
            tTitle = Extension.GetComponent<TextMesh>(this.gameObject, "MixBtn/Word_Coins");
            tTitle.text = TUITextManager.Self.GetUIText(10038);         //幣

            tTitle = Extension.GetComponent<TextMesh>(this.gameObject, "Frame_2/Word_Necessary");
            tTitle.text = TUITextManager.Self.GetUIText(10254);         //需求材料:

            mWord_Cost = Extension.GetComponent<TextMesh>(this.gameObject, "MixBtn/Word_Coins_Num");
        }

        {
            TextMesh tTitle;

            tTitle = Extension.GetComponent<TextMesh>(this.gameObject, "Frame_3/Word_LV");
            // After-side captions are tinted with HTML colour strings; the strength caption uses
            // another text ID and red.
            tTitle.text = Extension.ToHtmlColor(TUITextManager.Self.GetUIText(10007), "#0022FF");     //等級:

            tTitle = Extension.GetComponent<TextMesh>(this.gameObject, "Frame_3/Word_HP");
            tTitle.text = Extension.ToHtmlColor(TUITextManager.Self.GetUIText(10033), "#0022FF");     //生命:

            tTitle = Extension.GetComponent<TextMesh>(this.gameObject, "Frame_3/Word_SLV");
            tTitle.text = Extension.ToHtmlColor(TUITextManager.Self.GetUIText(25914), "#FF2200");     //強度:

            tTitle = Extension.GetComponent<TextMesh>(this.gameObject, "Frame_3/Word_ATK");
            tTitle.text = Extension.ToHtmlColor(TUITextManager.Self.GetUIText(10034), "#0022FF");     //攻擊:

            tTitle = Extension.GetComponent<TextMesh>(this.gameObject, "Frame_3/Word_ANA");
            tTitle.text = Extension.ToHtmlColor(TUITextManager.Self.GetUIText(10035), "#0022FF");     //抗性:

            tTitle = Extension.GetComponent<TextMesh>(this.gameObject, "Frame_3/Word_After");
            tTitle.text = Extension.ToHtmlColor(TUITextManager.Self.GetUIText(10255), "#FFFFFF");     //強化後

            mWord_LvAfter = Extension.GetComponent<TextMesh>(this.gameObject, "Frame_3/Word_LV_Num");
            mWord_HpAfter = Extension.GetComponent<TextMesh>(this.gameObject, "Frame_3/Word_HP_Num");
            mWord_SLvAfter = Extension.GetComponent<TextMesh>(this.gameObject, "Frame_3/Word_SLV_Num");
            mWord_SLvAfter.gameObject.SetActive(false);                                                   //強度目前不需
            mWord_AtkAfter = Extension.GetComponent<TextMesh>(this.gameObject, "Frame_3/Word_ATK_Num");
            mWord_RHpAfter = Extension.GetComponent<TextMesh>(this.gameObject, "Frame_3/Word_ANA_Num");

            GameObject tObj;
            //刪除技能欄
            tObj = this.FindChild("Frame_3/GradientFrame_1").gameObject;
            tObj.SetActive(false);
            tObj = this.FindChild("Frame_3/GradientFrame_2").gameObject;
            tObj.SetActive(false);

            tObj = this.FindChild("Frame_3/Word_LSK").gameObject;
            tObj.SetActive(false);
            tObj = this.FindChild("Frame_3/Word_SK").gameObject;
            tObj.SetActive(false);

            tObj = this.FindChild("Frame_3/LineFrame_1_3").gameObject;
            tObj.SetActive(false);
        }

        {//創建模型
            //武器
            mSoldierBefore = new GameObject("SoldierBefore");
            mSoldierBefore.transform.parent = this.transform;
            mSoldierBefore.LocalScale(new Vector3(0.8f, 0.8f, 0.8f));
            mSoldierBefore.LocalPostion(new Vector3(-196, 134, 0));

            mSoldierAfter = new GameObject("SoldierAfter");
            mSoldierAfter.transform.parent = this.transform;
            mSoldierAfter.LocalScale(new Vector3(0.8f, 0.8f, 0.8f));
            mSoldierAfter.LocalPostion(new Vector3(-196, -188, 0));

            //材料
            mSoldierSub = new GameObject[5];

            // Holder i sits at x = -196 + 100*i, giving -196, -96, 4, 104 and 204 in one row
            // between the before and after models.
            for (int i = 0; i < 5; i++)
            {
                mSoldierSub[i] = new GameObject("SoldierSubIcon_" + i);
                mSoldierSub[i].transform.parent = this.transform;
                mSoldierSub[i].LocalScale(new Vector3(0.8f, 0.8f, 0.8f));
                mSoldierSub[i].LocalPostion(new Vector3(-196 + 100 * i, -8, 0));
            }

        }

        {//創建按鈕 強化
            // The left arrow is a clone of the mix button, so it keeps its label, background
            // sprite and collider; the coin texts and the offset and sound components are removed,
            // and the background becomes a 76x76 ArrowUp sprite.
            GameObject tObj = GBuild.BuildGameObject(mMixBtnEvent.gameObject);
            tObj.transform.parent = this.transform;
            tObj.LocalPostion(new Vector3(-256, -286, 70));
            tObj.LocalScale(Vector3.one);

            GameObject.Destroy(tObj.GetComponent<UIButtonOffset>());
            GameObject.Destroy(tObj.GetComponent<UIButtonSound>());
            GameObject.Destroy(Extension.FindChild(tObj, "Word_Coins").gameObject);
            GameObject.Destroy(Extension.FindChild(tObj, "Word_Coins_Num").gameObject);

            TextMesh tWord = Extension.GetComponent<TextMesh>(tObj, "Word");
            tWord.text = string.Empty;
            tWord.transform.localPosition = new Vector3(22, -4, -50);

            UISprite tArrow = Extension.GetComponent<UISprite>(tObj, "Background");
            tArrow.LocalScale(new Vector3(76, 76, 1));
            tArrow.spriteName = "ArrowUp";
            ((BoxCollider)tObj.collider).center = new Vector3(20, 0, 0);
            ((BoxCollider)tObj.collider).size = new Vector3(50, 75, 0);

            // The clone's own UIButtonMessage is retargeted, so presses call MinusLvEvent instead
            // of the mix handler.
            mLeftBtn = tObj.GetComponent<UIButtonMessage>();
            mLeftBtn.target = this.gameObject;
            mLeftBtn.functionName = "MinusLvEvent";
        }

        {//創建按鈕 強化
            // The right arrow is cloned from the left one, so it inherits the arrow sprite and
            // collider size. Destroy only takes effect at the end of the frame, so the left arrow
            // still holds the offset, sound and coin children when copied, and they are removed
            // again here.
            GameObject tObj = GBuild.BuildGameObject(mLeftBtn.gameObject);
            GameObject.Destroy(tObj.GetComponent<UIButtonOffset>());
            GameObject.Destroy(tObj.GetComponent<UIButtonSound>());
            GameObject.Destroy(Extension.FindChild(tObj, "Word_Coins").gameObject);
            GameObject.Destroy(Extension.FindChild(tObj, "Word_Coins_Num").gameObject);
            tObj.transform.parent = this.transform;
            tObj.LocalPostion(new Vector3(256, -286, 70));
            tObj.LocalScale(Vector3.one);
            // A 180 degree turn around Z points the arrow the other way; the collider centre is
            // moved to 5 to fit the turned shape.
            tObj.transform.localEulerAngles = new Vector3(0, 0, 180);

            TextMesh tWord = Extension.GetComponent<TextMesh>(tObj, "Word");
            tWord.text = string.Empty;
            tWord.transform.localPosition = new Vector3(22 , 0, -50);
            ((BoxCollider)tObj.collider).center = new Vector3(5, 0, 0);
            mRightBtn = tObj.GetComponent<UIButtonMessage>();
            mRightBtn.target = this.gameObject;
            mRightBtn.functionName = "PlusLvEvent";
        }

        // Cost state starts at zero until SetToolInfo selects an item.
        mTargetLv = 0;
        mMaterialCost = new int[5];
        for (int i = 0; i < 5; i++)
        { mMaterialCost[i] = 0; }
        mCost = 0;
    }

    /// <summary>
    /// Destroys the whole panel; TToolPowerMixManager.Free calls this last, after detaching it and
    /// freeing its atlases and bundle.
    /// </summary>
    public void Free()
    {
        GameObject.Destroy(gameObject);
    }

    /// <summary>
    /// Coroutine that waits on each picture load in turn, so every "Num" label exists before
    /// SetTargetLV runs at its end.
    /// </summary>
    public IEnumerator SetToolInfo(int iIndex)
    {
        // iIndex must be a valid index into the player's EItemAy.
        mIndexMain = iIndex;
        mCurrent = GManData.mPlayer.EItemAy[mIndexMain];

        TFileEquipDataC tDataCurrent = TEquip.Self.mData.FindData(mCurrent.ID);
        // Refine entry for the item's current level; SetTargetLV looks it up again with the target
        // level's entry.
        TWeaponRefineStatusAdd tRefineDataCurrent = TWeaponRefineData.Self.mWeaponRefineData.FindData(mCurrent.AddLv);

        //模型
        {
            //武器
            yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetEquipPic(this.mSoldierBefore, mCurrent.ID, true, true, 0, mCurrent.Mark));

            //材料
            for (int i = 0; i < 5; i++)
            {
                // Material holder i gets picture ID 8011 + i, so holders 0 to 4 show IDs 8011 to
                // 8015.
                yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetEquipPic(this.mSoldierSub[i], 8011 + i, false, false, 0, 0));

                UILabel tLabel = Extension.GetComponent<UILabel>(mSoldierSub[i], "SoldierFrame/USE");
                // The "USE" label is cloned and named "Num" so SetTargetLV can reach it by the
                // path "SoldierFrame/Num"; the clone is pivoted bottom-right in the holder's
                // corner and switched on, and the original is left as it was.
                GameObject tObj = GBuild.BuildGameObject(tLabel.gameObject);
                tObj.name = "Num";                                              //從子節點裡找
                tObj.transform.parent = tLabel.transform.parent;
                tObj.transform.localScale = tLabel.transform.localScale;

                tLabel = tObj.GetComponent<UILabel>();
                tLabel.pivot = UIWidget.Pivot.BottomRight;
                tLabel.transform.localPosition = new Vector3(56, -48, -100);
                tLabel.gameObject.SetActive(true);                              //真正顯示
            }

            //升等後的圖
            yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetEquipPic(this.mSoldierAfter, mCurrent.ID, true, true, 0, mCurrent.Mark));
        }

        int tStats = 0;

        // One stat from equip data, current refine entry and save record fills a single line
        // picked by Kind: 1 shows it as attack, 2 as HP, 3 as resist; any other Kind shows 0 on
        // all three.
        tStats = Puzzle.CalcToolStats(tDataCurrent, tRefineDataCurrent, mCurrent);

        //文字
        {
            mWord_Name.text = TUITextManager.Self.GetUIText(tDataCurrent.NameID);          //名稱
            mWord_LvBefore.text = mCurrent.AddLv.ToString();                           //等級

            //根據武器屬性，調變更後數值
            if (tDataCurrent.Kind == 1)//攻擊型
            {
                mWord_HpBefore.text = "0";
                mWord_AtkBefore.text = tStats.ToString();
                mWord_RHpBefore.text = "0";
            }
            else if (tDataCurrent.Kind == 2)//防禦型
            {
                mWord_HpBefore.text = tStats.ToString();
                mWord_AtkBefore.text = "0";
                mWord_RHpBefore.text = "0";
            }
            else if (tDataCurrent.Kind == 3)//法術型
            {
                mWord_HpBefore.text = "0";
                mWord_AtkBefore.text = "0";
                mWord_RHpBefore.text = tStats.ToString();
            }
            else
            {
                mWord_HpBefore.text = "0";
                mWord_AtkBefore.text = "0";
                mWord_RHpBefore.text = "0";
            }
        }


        // 假如99級以下...
        if (mCurrent.AddLv < 99)
        {
            //...直接+1
            SetTargetLV(mCurrent.AddLv + 1);
        }
        else
        {
            // At the cap of 99 the target equals the current level, so the coin and material
            // differences all come out zero.
            SetTargetLV(mCurrent.AddLv);
        }
    }

    //設定目標等級
    private void SetTargetLV(int iLV)
    {
        // Recomputes the after side for level iLV: stats, coin and material costs, arrow
        // visibility and whether mixing is allowed. tCanMix starts true and each failed check
        // below clears it; the button takes its final value at the end.
        bool tCanMix = true;
        mMixBtnEvent.enabled = tCanMix;

        if (mTargetLv >= 0 && mTargetLv <= 99)
        {
            mTargetLv = iLV;
        }
        else
        {
            mTargetLv = 0;
            tCanMix = false;
        }

        TFileEquipDataC tDataCurrent = TEquip.Self.mData.FindData(mCurrent.ID);
        TWeaponRefineStatusAdd tRefineDataCurrent = TWeaponRefineData.Self.mWeaponRefineData.FindData(mCurrent.AddLv);
        // Both entries come from the refine table by level; the difference of their running totals
        // is the cost of going from the current level straight to iLV.
        TWeaponRefineStatusAdd tRefineDataAfter = TWeaponRefineData.Self.mWeaponRefineData.FindData(iLV);

        int tBonusDif = 0;
        mCost = 0;

        //計算結果
        tBonusDif = tRefineDataAfter.TotalBonus[0] - tRefineDataCurrent.TotalBonus[0];       //數值差
        // Example: totals of 100 at the current level and 350 at iLV give mCost 250, which the
        // coin label shows.
        mCost = tRefineDataAfter.TotalCost - tRefineDataCurrent.TotalCost;      //價格差

        int tStats = 0;

        // The after stat uses the iLV refine entry with the same equip data and save record,
        // placed by Kind as on the before side.
        tStats = Puzzle.CalcToolStats(tDataCurrent, tRefineDataAfter, mCurrent);

        //更新數值
        {
            // All after-side values use the same blue as their captions.
            mWord_LvAfter.text = (iLV).ToString().ToHtmlColor("#0022FF");

            //根據武器屬性，調變更後數值
            if (tDataCurrent.Kind == 1)//攻擊型
            {
                mWord_HpAfter.text = "0".ToHtmlColor("#0022FF");
                mWord_AtkAfter.text = tStats.ToString().ToHtmlColor("#0022FF");
                mWord_RHpAfter.text = "0".ToHtmlColor("#0022FF");
            }
            else if (tDataCurrent.Kind == 2)//防禦型
            {
                mWord_HpAfter.text = tStats.ToString().ToHtmlColor("#0022FF");
                mWord_AtkAfter.text = "0".ToHtmlColor("#0022FF");
                mWord_RHpAfter.text = "0".ToHtmlColor("#0022FF");
            }
            else if (tDataCurrent.Kind == 3)//法術型
            {
                mWord_HpAfter.text = "0".ToHtmlColor("#0022FF");
                mWord_AtkAfter.text = "0".ToHtmlColor("#0022FF");
                mWord_RHpAfter.text = tStats.ToString().ToHtmlColor("#0022FF");
            }
            else
            {
                mWord_HpAfter.text = "0".ToHtmlColor("#0022FF");
                mWord_AtkAfter.text = "0".ToHtmlColor("#0022FF");
                mWord_RHpAfter.text = "0".ToHtmlColor("#0022FF");
            }
        }

        //花費
        mWord_Cost.text = mCost.ToString();

        // Materials are matched by index across mSoldierSub, the refine table's TotalCrystalCost
        // and the player's MtarialAy.
        for (int i = 0; i < 5; i++)
        {
            //材料消耗差
            int tMaterailDif = tRefineDataAfter.TotalCrystalCost[i] - tRefineDataCurrent.TotalCrystalCost[i];

            //是否足夠
            if (tMaterailDif < 0)
            {
                tCanMix = false;
                // A negative difference disables mixing and is displayed as 256.
                tMaterailDif = 256;
            }

            mMaterialCost[i] = tMaterailDif;
            UILabel tCount = Extension.GetComponent<UILabel>(mSoldierSub[i], "SoldierFrame/Num");
            // Text is needed over owned: 3 needed with 10 owned reads 3/10 in white; 12 needed
            // with 10 owned reads 12/10 in red and disables mixing.
            tCount.text = mMaterialCost[i].ToString() + "/" + GManData.mPlayer.MtarialAy[i].ToString();

            if (GManData.mPlayer.MtarialAy[i] < mMaterialCost[i])
            {
                tCount.color = Color.red;
                tCanMix = false;
            }
            else
            {
                tCount.color = Color.white;
            }
        }

        //如果下一級 <= 強化後前一級 則關閉隱藏減號箭頭
        if (mTargetLv <= mCurrent.AddLv + 1)
        {
            // Example: with AddLv 5 the first target is 6, so the left arrow hides; at target 7 it
            // shows again.
            mLeftBtn.gameObject.SetActive(false);
        }
        else
        {
            mLeftBtn.gameObject.SetActive(true);
        }

        //強化等級等同於零件星數
        int tCurLv = 0;
        // Star level sets the refine cap: 1 to 5 map to 19, 39, 59, 79 and 99; any other value
        // gives 0.
        switch (tDataCurrent.StarLv)
        {
            case 1:
                tCurLv = 19;
                break;
            case 2:
                tCurLv = 39;
                break;
            case 3:
                tCurLv = 59;
                break;
            case 4:
                tCurLv = 79;
                break;
            case 5:
                tCurLv = 99;
                break;
            default:
                tCurLv = 0;
                break;
        }

        // The reachable level is the lower of player level and cap. Example: StarLv 3 with player
        // level 45 gives 45, so the right arrow hides once the target reaches 45.
        int tLV = Mathf.Min(GManData.mPlayer.LV, tCurLv);

        //如果+1 >= 強化後 則關閉隱藏嘉號箭頭，另等級會改變 
        if (mTargetLv >= tLV)
        {
            mRightBtn.gameObject.SetActive(false);
        }
        else
        {
            mRightBtn.gameObject.SetActive(true);
        }

        // Mixing is enabled only if the range, table-difference and stock checks above all passed.
        mMixBtnEvent.enabled = tCanMix;

        // Strength shows the reachable level over the star cap, e.g. "45 / 59".
        mWord_SLvBefore.text = tLV + " / " + tCurLv;


    }

    /// <summary>
    /// Shows the panel, makes it the main UI's current screen and registers ToolPowerMixToToolList
    /// as the back handler under the refine title.
    /// </summary>
    public void ToolListToToolPowerMix()
    {
        TToolPowerMixManager.Self.mUI.Show();
        TMainUIManger.Self.mUI.mNowUI = this;
        TMainUIManger.Self.BackBtn("ToolPowerMixToToolList", this.gameObject, TUITextManager.Self.GetUIText(10253));//工具強
    }

    /// <summary>
    /// Back handler: turns the tool list on, hides this panel, removes the back entry and sends a
    /// None player action.
    /// </summary>
    public void ToolPowerMixToToolList()
    {
        TToolListManager.Self.mUI.gameObject.SetActive(true);
        UnShow();

        TMainUIManger.Self.mUI.RetrunBack(TToolListManager.Self.mUI.gameObject, "ToolPowerMixToToolList");

        //清空道具選擇
        GMsgCommon.Send_PlayerAction_Msg(StatusIcon.None);
    }

    /// <summary>
    /// Lowers the target by one but never below AddLv + 1, the same bound that hides the left
    /// arrow.
    /// </summary>
    public void MinusLvEvent()
    {
        //減號
        if (mTargetLv > mCurrent.AddLv + 1)
            SetTargetLV(mTargetLv - 1);
    }

    /// <summary>
    /// Raises the target by one while it is below 99; SetTargetLV then hides this arrow once the
    /// player-level and star cap is reached.
    /// </summary>
    public void PlusLvEvent()
    {
        //加號
        if (mTargetLv < 99)
            SetTargetLV(mTargetLv + 1);
    }


    /// <summary>
    /// Opens a two-button confirm box; OK runs DoToolPowerMix, and cancel runs OnMsgBoxOk, which
    /// has an empty body.
    /// </summary>
    public void ToolPowerMixEvent()
    {
        TInfoBoxData tTInfoBoxData;
        // A struct local declared without new must have every field assigned before ShowBox gets
        // it, so a new field needs a line here.
        tTInfoBoxData.BoxType = eBoxType.TwoBtn;
        tTInfoBoxData.OkText = TUITextManager.Self.GetUIText(100001);       //確定  
        tTInfoBoxData.CancelText = TUITextManager.Self.GetUIText(100002);        //取消
        tTInfoBoxData.TitleText = TUITextManager.Self.GetUIText(10253);     //強化
        tTInfoBoxData.IsTitle = true;
        tTInfoBoxData.IsBlack = true;
        tTInfoBoxData.IsTextMiddle = false;
        tTInfoBoxData.ContentText = TUITextManager.Self.GetUIText(200286);      //請問是否要強化OOO?
        tTInfoBoxData.CancelEvent = OnMsgBoxOk;
        tTInfoBoxData.OkEvent = DoToolPowerMix;
        MInfoBox.Self.ShowBox(tTInfoBoxData);
    }

    /// <summary>
    /// Called by the confirm box's OK button; it passes no arguments to the mix message.
    /// </summary>
    public void DoToolPowerMix()
    {
        GMsgPowerMix.Send_ToolPowerMix_Msg();
    }

    public void OnMsgBoxOk()
    {
    }
}
