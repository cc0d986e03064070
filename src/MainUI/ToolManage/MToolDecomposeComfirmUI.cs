/*
 * Confirmation dialog for breaking tools down into five materials. Init sets the fixed texts,
 * shows a "0" pair for each material, creates ten empty icon slots, sets the five material sprites
 * and makes cancel hide the dialog. Each SetTool run loads one slot's picture from the player's
 * equipment array. SetInfo shows each material's count after the breakdown: the tool list's
 * pending gain plus the player's stock, capped at 255. Show and UnShow toggle the dialog together
 * with the shared black frame. Clear hides all slots.
 */
using UnityEngine;
using System.Collections;

public class MToolDecomposeComfirmUI : MBaseUI
{
    #region Field
    UIButtonMessage mCancelBtnEvent;
    UIButtonMessage mOkBtnEvent;

    //========================================
    // 材料數

    TextMesh mWord_Num_1_1, mWord_Num_1_2;
    TextMesh mWord_Num_2_1, mWord_Num_2_2;
    TextMesh mWord_Num_3_1, mWord_Num_3_2;
    TextMesh mWord_Num_4_1, mWord_Num_4_2;
    TextMesh mWord_Num_5_1, mWord_Num_5_2;
    //========================================

    GameObject[] mToolIcons;
    UIGrid mGridPanel;
    #endregion

    public void Init()
    {
        mCancelBtnEvent = this.AddComponent<UIButtonMessage>("CancelBtn");
        mOkBtnEvent = this.AddComponent<UIButtonMessage>("OkBtn");

        // 移除按鈕移動腳本
        Destroy(mCancelBtnEvent.GetComponent<UIButtonOffset>());
        Destroy(mOkBtnEvent.GetComponent<UIButtonOffset>());

        // 取消按鈕
        TextMesh aWord = this.GetComponent<TextMesh>("CancelBtn/Word");
        TDynamicTextManager.Self.AddFont(aWord);
        aWord.text = TUITextManager.Self.GetUIText(10031).ToHtmlColor("#FFFFFF");

        // 確寫按鈕
        aWord = this.GetComponent<TextMesh>("OkBtn/Word");
        TDynamicTextManager.Self.AddFont(aWord);
        aWord.text = TUITextManager.Self.GetUIText(10037).ToHtmlColor("#FFFFFF");

        // 標題文字
        aWord = this.GetComponent<TextMesh>("Word_Title");
        TDynamicTextManager.Self.AddFont(aWord);
        aWord.text = TUITextManager.Self.GetUIText(200443).ToHtmlColor("#000000");

        // 黑底白字
        aWord = this.GetComponent<TextMesh>("Word");
        TDynamicTextManager.Self.AddFont(aWord);
        aWord.text = TUITextManager.Self.GetUIText(200447).ToHtmlColor("#990000ff");
        // With a lower-centre anchor, the text is placed by its bottom middle point, so extra
        // lines extend upward.
        aWord.anchor = TextAnchor.LowerCenter;

        // 數字
        mWord_Num_1_1 = this.GetComponent<TextMesh>("Word_Num_1_1");
        TDynamicTextManager.Self.AddFont(mWord_Num_1_1);
        // The counters show "0" until SetInfo writes the real values.
        mWord_Num_1_1.text = "0".ToHtmlColor("#FFFFFF");
        mWord_Num_1_2 = this.GetComponent<TextMesh>("Word_Num_1_2");
        TDynamicTextManager.Self.AddFont(mWord_Num_1_2);
        mWord_Num_1_2.text = "0".ToHtmlColor("#FFFFFF");
        mWord_Num_2_1 = this.GetComponent<TextMesh>("Word_Num_2_1");
        TDynamicTextManager.Self.AddFont(mWord_Num_2_1);
        mWord_Num_2_1.text = "0".ToHtmlColor("#FFFFFF");
        mWord_Num_2_2 = this.GetComponent<TextMesh>("Word_Num_2_2");
        TDynamicTextManager.Self.AddFont(mWord_Num_2_2);
        mWord_Num_2_2.text = "0".ToHtmlColor("#FFFFFF");
        mWord_Num_3_1 = this.GetComponent<TextMesh>("Word_Num_3_1");
        TDynamicTextManager.Self.AddFont(mWord_Num_3_1);
        mWord_Num_3_1.text = "0".ToHtmlColor("#FFFFFF");
        mWord_Num_3_2 = this.GetComponent<TextMesh>("Word_Num_3_2");
        TDynamicTextManager.Self.AddFont(mWord_Num_3_2);
        mWord_Num_3_2.text = "0".ToHtmlColor("#FFFFFF");
        mWord_Num_4_1 = this.GetComponent<TextMesh>("Word_Num_4_1");
        TDynamicTextManager.Self.AddFont(mWord_Num_4_1);
        mWord_Num_4_1.text = "0".ToHtmlColor("#FFFFFF");
        mWord_Num_4_2 = this.GetComponent<TextMesh>("Word_Num_4_2");
        TDynamicTextManager.Self.AddFont(mWord_Num_4_2);
        mWord_Num_4_2.text = "0".ToHtmlColor("#FFFFFF");
        mWord_Num_5_1 = this.GetComponent<TextMesh>("Word_Num_5_1");
        TDynamicTextManager.Self.AddFont(mWord_Num_5_1);
        mWord_Num_5_1.text = "0".ToHtmlColor("#FFFFFF");
        mWord_Num_5_2 = this.GetComponent<TextMesh>("Word_Num_5_2");
        TDynamicTextManager.Self.AddFont(mWord_Num_5_2);
        mWord_Num_5_2.text = "0".ToHtmlColor("#FFFFFF");

        // 物件頭像
        mGridPanel = this.GetComponent<UIGrid>("Frame");
        // Ten slots are created, so iIdx in SetTool must be 0 to 9, since it is not checked.
        mToolIcons = new GameObject[10];
        for (int i = 0; i < 10; ++i)
        {
            // The index is zero-padded to three digits. For example, i = 7 gives "Tool_007".
            mToolIcons[i] = new GameObject("Tool_" + string.Format("{0:000}", i));
            mToolIcons[i].transform.parent = mGridPanel.transform;

            mToolIcons[i].transform.localScale = Vector3.one;
            mToolIcons[i].transform.localPosition = Vector3.zero;
        }

        // 材料
        UISprite lSprite = this.GetComponent<UISprite>("Treasure_1/Treasure");
        // The material sprites are set once here and no other method changes them.
        lSprite.spriteName = "ThingPic_0012";
        lSprite = this.GetComponent<UISprite>("Treasure_2/Treasure");
        lSprite.spriteName = "ThingPic_0013";
        lSprite = this.GetComponent<UISprite>("Treasure_3/Treasure");
        lSprite.spriteName = "ThingPic_0014";
        lSprite = this.GetComponent<UISprite>("Treasure_4/Treasure");
        lSprite.spriteName = "ThingPic_0015";
        lSprite = this.GetComponent<UISprite>("Treasure_5/Treasure");
        lSprite.spriteName = "ThingPic_0016";

        // 預設動作
        SetCancelBtnEvent(this.gameObject, "UnShow");
    }

    public void Free()
    {
        Destroy(this.gameObject);
    }

    public override void Show()
    {
        this.gameObject.SetActive(true);

        // The grid is laid out again every time the dialog opens.
        mGridPanel.Reposition();

        TMainUIManger.Self.mUI.mBlackFrame.SetActive(true);
        // The shared black frame is moved to a fixed local position each time the dialog opens.
        TMainUIManger.Self.mUI.mBlackFrame.LocalPostion(new Vector3(-454.7236f, 670.0883f, -144.5728f));
    }

    public override void UnShow()
    {
        this.gameObject.SetActive(false);
        // Hiding the dialog also hides the shared black frame.
        TMainUIManger.Self.mUI.mBlackFrame.SetActive(false);
    }

    public void SetOkBtnEvent(GameObject iTarget, string iFuncName)
    {
        mOkBtnEvent.target = iTarget;
        mOkBtnEvent.functionName = iFuncName;
    }

    public void SetCancelBtnEvent(GameObject iTarget, string iFuncName)
    {
        mCancelBtnEvent.target = iTarget;
        mCancelBtnEvent.functionName = iFuncName;
    }

    public IEnumerator SetTool(int iIdx, int iItemIdx)
    {
        if (iItemIdx < 0) yield break;
        // An out-of-range index into the equipment array ends the coroutine, and no slot changes.
        if (iItemIdx >= GManData.mPlayer.EItemAy.Length) yield break;

        TSaveEItem lItem = GManData.mPlayer.EItemAy[iItemIdx];

        // 取得頭像並更新選取區的folder
        yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetEquipPic(mToolIcons[iIdx],
            lItem.ID, true, true, lItem.AddLv, lItem.Mark));
        // The slot is activated only after the picture coroutine has finished.
        mToolIcons[iIdx].SetActive(true);
    }

    public void SetInfo()
    {
        // Both this array and the player's material array are read at indexes 0 to 4 without
        // checks, so each needs at least five entries.
        int[] lMaterialGet = TToolListManager.Self.mUI.mMaterialGet;

        // 材料1
        if (lMaterialGet[0] > 0)
        {
            mWord_Num_1_1.text = Mathf.Min(255, lMaterialGet[0] + GManData.mPlayer.MtarialAy[0])
                .ToString().ToHtmlColor("#80FC7A");
            mWord_Num_1_2.text = "/255";
        }
        else {
            mWord_Num_1_1.text = GManData.mPlayer.MtarialAy[0].ToString();
            mWord_Num_1_2.text = "/255";
        }

        // 材料2
        if (lMaterialGet[1] > 0)
        {
            // Same rule as the first material, for index 1.
            mWord_Num_2_1.text = Mathf.Min(255, lMaterialGet[1] + GManData.mPlayer.MtarialAy[1])
                .ToString().ToHtmlColor("#80FC7A");
            mWord_Num_2_2.text = "/255";
        }
        else
        {
            mWord_Num_2_1.text = GManData.mPlayer.MtarialAy[1].ToString();
            mWord_Num_2_2.text = "/255";
        }

        // 材料3
        if (lMaterialGet[2] > 0)
        {
            // Same rule as the first material, for index 2.
            mWord_Num_3_1.text = Mathf.Min(255, lMaterialGet[2] + GManData.mPlayer.MtarialAy[2])
                .ToString().ToHtmlColor("#80FC7A");
            mWord_Num_3_2.text = "/255";
        }
        else
        {
            mWord_Num_3_1.text = GManData.mPlayer.MtarialAy[2].ToString();
            mWord_Num_3_2.text = "/255";
        }

        // 材料4
        if (lMaterialGet[3] > 0)
        {
            // Same rule as the first material, for index 3.
            mWord_Num_4_1.text = Mathf.Min(255, lMaterialGet[3] + GManData.mPlayer.MtarialAy[3])
                .ToString().ToHtmlColor("#80FC7A");
            mWord_Num_4_2.text = "/255";
        }
        else
        {
            mWord_Num_4_1.text = GManData.mPlayer.MtarialAy[3].ToString();
            mWord_Num_4_2.text = "/255";
        }

        // 材料5
        if (lMaterialGet[4] > 0)
        {
            // Same rule as the first material, for index 4.
            mWord_Num_5_1.text = Mathf.Min(255, lMaterialGet[4] + GManData.mPlayer.MtarialAy[4])
                .ToString().ToHtmlColor("#80FC7A");
            mWord_Num_5_2.text = "/255";
        }
        else
        {
            mWord_Num_5_1.text = GManData.mPlayer.MtarialAy[4].ToString();
            mWord_Num_5_2.text = "/255";
        }
    }

    public void Clear()
    {
        for (int i = 0; i < 10; ++i)
        {
            // Clear only deactivates the slots. Their pictures stay until SetTool loads new ones.
            mToolIcons[i].SetActive(false);
        }
    }
}
