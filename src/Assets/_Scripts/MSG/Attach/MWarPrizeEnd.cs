/*
 * Popup that shows what a claimed prize box contained and credits it to the player. Init wires the
 * OK button, sets static labels, and builds six icon sprites. mPrizeBoxData must be filled in
 * before ToWarPrizeEnd runs. ToWarPrizeEnd then calls UpDateBox, which clears the box's mark bit
 * and redraws its button on the detail screen. It also writes the amounts and adds them to
 * GManData. OkBtnEvent hides the popup and the black frame.
 */
using UnityEngine;

public class MWarPrizeEnd : MBaseUI

{
  
    public TPMBoxResult mPrizeBoxData;
    //素材物品列
    private UISprite[] mMaterialAy;
    private int mMaxCount = 5;

    // Use this for initialization
    public void Init()
    {
        //確定按鈕
        this.AddComponent<UIButtonMessage>("OkBtn");
        this.GetComponent<UIButtonMessage>("OkBtn").trigger = UIButtonMessage.Trigger.OnClick;
        this.GetComponent<UIButtonMessage>("OkBtn").target = gameObject;
        this.GetComponent<UIButtonMessage>("OkBtn").functionName = "OkBtnEvent";
        this.GetComponent<TextMesh>("OkBtn/Word").text = TUITextManager.Self.GetUIText(10037);
        //寶箱結束文字
        this.GetComponent<TextMesh>("Word_Title").text = TUITextManager.Self.GetUIText(10265);
        this.GetComponent<TextMesh>("Word_Gold").text = TUITextManager.Self.GetUIText(10071);
        this.GetComponent<TextMesh>("Word_Silver").text = TUITextManager.Self.GetUIText(10073);
        //素材物品
        mMaterialAy = new UISprite[6];
        for (int i = 0; i < 6; i++)
        {
            var aPictrueObj = new GameObject("mMaterialAy" + i);
            mMaterialAy[i] = aPictrueObj.AddComponent<UISprite>();
            gameObject.AddChild(aPictrueObj);
            mMaterialAy[i].atlas = this.GetComponent<UISprite>("BigStar_1").atlas;
            if (i == 5)
                mMaterialAy[i].spriteName = "ThingPic_0001";
            else
                mMaterialAy[i].spriteName = "ThingPic_00" + (i + 12);
            mMaterialAy[i].depth = 2;
            mMaterialAy[i].LocalScale(new Vector3(100f, 100f, 1f));
            mMaterialAy[i].LocalPostion(new Vector3(-230 + 180 * (i % 3), 95 - 125 * (i / 3), 0));
        }
    }
    // 釋放記憶體
    public void Free()
    {
        Destroy(gameObject);
    }
    // Menu切換
    public void ToWarPrizeEnd()
    {
        UpDateBox();
        TWarPrizeEndManager.Self.mUI.gameObject.SetActive(true);
        TMainUIManger.Self.mUI.mBlackFrame.SetActive(true);
        TMainUIManger.Self.mUI.mBlackFrame.LocalPostion(new Vector3(-454.7236f,670.0883f,-144.5728f));
    }
    //更新寶箱物品
    public void UpDateBox()
    {
        // Clearing bit ID-1 before SetBoxPic makes that button show its _3 sprite unless it is
        // locked; ID 3 clears bit 2.
        GMark.Is(ref GManData.mPlayer.PushMapTBoxMark, mPrizeBoxData.ID - 1, false);
        TWarPrizeDetailManager.Self.mUI.SetBoxPic(mPrizeBoxData.ID);
        this.GetComponent<TextMesh>("Word_Gold_Num").text = mPrizeBoxData.MN.ToString();
        this.GetComponent<TextMesh>("Word_Silver_Num").text = mPrizeBoxData.SMN.ToString();
        this.GetComponent<TextMesh>("Word_Num_6").text = mPrizeBoxData.Diamond.ToString().ToHtmlColor("#FFFF00");
        // MaterialAy must hold at least five entries.
        for (int i = 0; i < mMaxCount; i++)
            this.GetComponent<TextMesh>("Word_Num_" + (i + 1)).text = mPrizeBoxData.MaterialAy[i].ToString().ToHtmlColor("#FFFF00");

        // Each call adds the amounts to the player's totals again.
        GManData.AddMoney(mPrizeBoxData.MN);
        GManData.AddSilver(mPrizeBoxData.SMN);
        GManData.AddDimond(mPrizeBoxData.Diamond);
        GManData.AddMtarial(mPrizeBoxData.MaterialAy);
    }
    public void OkBtnEvent()
    {
        TMainUIManger.Self.mUI.mBlackFrame.SetActive(false);
        TWarPrizeEndManager.Self.mUI.gameObject.SetActive(false);
    }
}
