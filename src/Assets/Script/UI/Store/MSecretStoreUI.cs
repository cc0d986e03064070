using UnityEngine;

/// <summary>
/// Describes one secret-store row: GoodsCount is the label shown beside the picture, Name is the
/// row title, and Kind is the value sent to the server when that row is bought.
/// </summary>
public struct TSecretStoreData
{

    public string GoodsCount;
    public string Name;
    public byte Kind;

    public TSecretStoreData(string iGoodsCount, string iName, byte iKind)
    {
        this.GoodsCount = iGoodsCount;
        this.Name = iName;
        this.Kind = iKind;
    }
}

/// <summary>
/// Builds and runs the secret-store list of three purchasable rows. Init turns the bundle's single
/// row into row 0 and BuildContent clones it into the other rows. BuildContent then fills every row
/// from mSecretStoreDataAy and sets each row's picture. The Set*Price methods rewrite each row's
/// price text and purchase counter from player data; they run at build time and on every
/// StoreToSecretStore. A click sends the clicked row's Kind to the server, and SecretStoreToStore
/// returns to the store panel.
/// </summary>
public class MSecretStoreUI : MBaseUI
{

    private UIButtonMessage[] mBuyGoodsEventAy;
    private TextMesh[] mGoodsCountAy;
    public TextMesh[] mPriceAy;
    private MItem[] mMItemAy;
    private TextMesh[] mGoodsWordAy;
    private TextMesh[] mPriceWordAy;
    private TextMesh[] mBuyWord;
    /// <summary>
    /// Sets the length of every per-row array and the number of rows built, so mSecretStoreDataAy
    /// must have at least this many entries or BuildContent indexes past its end.
    /// </summary>
    private int mMaxCount = 3;
    /// <summary>
    /// Field initializers run when the component is constructed, so TUITextManager.Self must
    /// already exist when AddComponent&lt;MSecretStoreUI&gt; is called; rows 0, 1 and 2 send Kind
    /// 1, 3 and 4.
    /// </summary>
    private TSecretStoreData[] mSecretStoreDataAy = new TSecretStoreData[] {
    new TSecretStoreData("+All", TUITextManager.Self.GetUIText(0x30dce), 1), 
    new TSecretStoreData("+5", TUITextManager.Self.GetUIText(0x30dcf), 3), 
    new TSecretStoreData("+5", TUITextManager.Self.GetUIText(0x30dd0), 4) };
    public MSecretStoreUI()
    {
    }

    public void Init()
    {
        // The template's BuyBtn collider is turned off, so clicks on the row are caught by the
        // row-wide collider that is resized below.
        this.GetComponent<BoxCollider>("Frame/Frame/BuyBtn").enabled = false;
        this.GetComponent<UIDraggablePanel>("Frame").enabled = false;
        this.FindChild("Frame/Frame_Banner").gameObject.SetActive(false);
        this.mBuyGoodsEventAy = new UIButtonMessage[this.mMaxCount];
        this.mGoodsCountAy = new TextMesh[this.mMaxCount];
        this.mPriceAy = new TextMesh[this.mMaxCount];
        this.mMItemAy = new MItem[this.mMaxCount];
        this.mGoodsWordAy = new TextMesh[this.mMaxCount];
        this.mPriceWordAy = new TextMesh[this.mMaxCount];
        this.mBuyWord = new TextMesh[this.mMaxCount];
        // The bundle's "Frame/Frame" object itself becomes row 0; its MItem and button message are
        // added before cloning so that the later rows copy them.
        this.mBuyGoodsEventAy[0] = this.AddComponent<UIButtonMessage>("Frame/Frame");
        this.mBuyGoodsEventAy[0].trigger = UIButtonMessage.Trigger.OnClick;
        this.mBuyGoodsEventAy[0].target = base.gameObject;
        this.mBuyGoodsEventAy[0].functionName = "BuyGoodsEvent";
        this.mMItemAy[0] = this.mBuyGoodsEventAy[0].AddComponent<MItem>();
        // A 620 by 130 collider matches the 130-unit row spacing used in BuildContent, so each
        // click lands on exactly one row.
        this.mBuyGoodsEventAy[0].GetComponent<BoxCollider>().size = new Vector3(620f, 130f, 1f);
        this.mBuyGoodsEventAy[0].FindChild("Word_Label_1").gameObject.SetActive(false);
        this.mBuyGoodsEventAy[0].FindChild("Label_1").gameObject.SetActive(false);
        this.mBuyGoodsEventAy[0].FindChild("Word_Label_2").gameObject.SetActive(false);
        this.mBuyGoodsEventAy[0].FindChild("Label_2").gameObject.SetActive(false);
        this.BuildContent();
        this.SetWordPosition();
    }
    public void Free()
    {
        Destroy(base.gameObject);
    }

    private void BuildContent()
    {
        // Starts at 1 because row 0 is the original template; with mMaxCount 3 the clones go to y
        // = -449.7029 and -579.7029.
        for (int i = 1; i < this.mMaxCount; i++)
        {
            this.mBuyGoodsEventAy[i] = GBuild.BuildGameObject(this.mBuyGoodsEventAy[0].gameObject).GetComponent<UIButtonMessage>();
            this.mBuyGoodsEventAy[i].gameObject.transform.parent = this.FindChild("Frame");
            this.mBuyGoodsEventAy[i].LocalScale(Vector3.one);
            this.mBuyGoodsEventAy[i].LocalPostion(new Vector3(0f, -319.7029f - (((float)130) * i), 0f));
            // The clone's MItem is fetched rather than added, relying on the copy made from row 0.
            this.mMItemAy[i] = this.mBuyGoodsEventAy[i].GetComponent<MItem>();
        }
        for (int k = 0; k < this.mMaxCount; k++)
        {
            // mID is the row index that BuyGoodsEvent uses to find the row's entry in
            // mSecretStoreDataAy.
            this.mMItemAy[k].mID = k;
            this.mGoodsCountAy[k] = this.mBuyGoodsEventAy[k].GetComponent<TextMesh>("Word_JewelNum");
            TDynamicTextManager.Self.AddFont(this.mGoodsCountAy[k]);
            this.mGoodsCountAy[k].text = this.mSecretStoreDataAy[k].GoodsCount.ToHtmlColor("#FFFF99");
            this.mPriceAy[k] = this.mBuyGoodsEventAy[k].GetComponent<TextMesh>("Word_CoinsNum");
            TDynamicTextManager.Self.AddFont(this.mPriceAy[k]);
            this.mPriceAy[k].gameObject.LocalPostion(new Vector3(50.76579f, -27.76012f, 4.35147f));
            this.mPriceAy[k].anchor = TextAnchor.MiddleCenter;
            this.mPriceWordAy[k] = this.mBuyGoodsEventAy[k].GetComponent<TextMesh>("Word_Prize");
            TDynamicTextManager.Self.AddFont(this.mPriceWordAy[k]);
            this.mBuyWord[k] = this.mBuyGoodsEventAy[k].GetComponent<TextMesh>("BuyBtn/Word");
            TDynamicTextManager.Self.AddFont(this.mBuyWord[k]);
            this.mBuyWord[k].text = TUITextManager.Self.GetUIText(0x30dd3);
            this.mGoodsWordAy[k] = this.mBuyGoodsEventAy[k].GetComponent<TextMesh>("Word_Jewel");
            TDynamicTextManager.Self.AddFont(this.mGoodsWordAy[k]);
            this.mBuyGoodsEventAy[k].GetComponent<UISlicedSprite>("WoodFrame").spriteName = "BigBtn";
            this.mGoodsWordAy[k].text = this.mSecretStoreDataAy[k].Name.ToHtmlColor("#FFFF99");
        }

        // Each row's picture is found through the parent of its count text, so the count text must
        // be a direct child of the row.
        UISprite aUiSprite1 = this.mGoodsCountAy[0].transform.parent.GetComponent<UISprite>("Pic");
        aUiSprite1.spriteName = "STAPlusTool_0002";
        aUiSprite1.LocalPostion(new Vector3(-300f, 52f, 0f));
        UISprite aUiSprite3 = this.mGoodsCountAy[1].transform.parent.GetComponent<UISprite>("Pic");
        aUiSprite3.spriteName = "ThingPic_0009";
        aUiSprite3.LocalPostion(new Vector3(-295f, 52f, 0f));
        UISprite aUiSprite4 = this.mGoodsCountAy[2].transform.parent.GetComponent<UISprite>("Pic");
        aUiSprite4.spriteName = "ThingPic_0010";
        aUiSprite4.LocalPostion(new Vector3(-295f, 52f, 0f));
        // All three prices are written once here, and StoreToSecretStore rewrites them each time
        // the panel opens.
        this.SetEnergyPrice();
        this.SetSLatticePrice();
        this.SetELatticePrice();
    }

    public void SetEnergyPrice()
    {
        this.mPriceWordAy[0].text = TUITextManager.Self.GetUIText(0x30dd2) + GManData.BuyEnergyNeedDiamond() + TUITextManager.Self.GetUIText(0x30e10);
        // Shows the purchases made against the limit, for example "2/5" when BEC is 2 and the
        // limit is 5.
        this.mPriceAy[0].text = GManData.mPlayer.BEC + "/" + GManData.BuyEnergeLimitCount();
    }

    public void SetSLatticePrice()
    {
        // Once the purchase count reaches the limit, a fixed message replaces the price, but the
        // counter below is still shown.
        if (GManData.mPlayer.KeepData.BuyBoxNum >= CSystem.sItemBuyLimit)
        {
            this.mPriceWordAy[1].text = TUITextManager.Self.GetUIText(0x30d6e);
        }
        else
        {
            this.mPriceWordAy[1].text = TUITextManager.Self.GetUIText(0x30dd2) + GManData.SLatticeNeedDimand() + TUITextManager.Self.GetUIText(0x30e10);
        }
        this.mPriceAy[1].text = GManData.mPlayer.KeepData.BuyBoxNum + "/" + CSystem.sItemBuyLimit.ToString();
    }

    public void SetELatticePrice()
    {
        if (GManData.mPlayer.KeepData.BuyEBoxNum >= CSystem.sEItemBuyLimit)
        {
            this.mPriceWordAy[2].text = TUITextManager.Self.GetUIText(0x30d6f);
        }
        else
        {
            this.mPriceWordAy[2].text = TUITextManager.Self.GetUIText(0x30dd2) + GManData.ELatticeNeedDimand() + TUITextManager.Self.GetUIText(0x30e10);
        }
        this.mPriceAy[2].text = GManData.mPlayer.KeepData.BuyEBoxNum + "/" + CSystem.sEItemBuyLimit;
    }

    public void StoreToSecretStore()
    {
        this.SetEnergyPrice();
        this.SetSLatticePrice();
        this.SetELatticePrice();
        // The panel is registered as the current UI before Show, so other lobby code such as the
        // STAInfo store button can hide it through mNowUI.
        TMainUIManger.Self.mUI.mNowUI = this;
        this.Show();
        // The back button calls SecretStoreToStore on this object by name, so that method name
        // must stay as it is.
        TMainUIManger.Self.BackBtn("SecretStoreToStore", base.gameObject, TUITextManager.Self.GetUIText(0x27c5));
    }

    public void SecretStoreToStore()
    {
        TStoreManager.Self.mUI.gameObject.SetActive(true);
        this.UnShow();
        TMainUIManger.Self.mUI.RetrunBack(TStoreManager.Self.mUI.gameObject, "ToStore");
    }

    /// <summary>
    /// NGUI's UIButtonMessage passes the clicked row's GameObject, and its MItem.mID selects the
    /// Kind sent to the server; no local values change here.
    /// </summary>
    public void BuyGoodsEvent(GameObject iObj)
    {
        MItem component = iObj.GetComponent<MItem>();
        GMsgStore.Send_StoreBuy_Msg(this.mSecretStoreDataAy[component.mID].Kind);
    }

    /// <summary>
    /// Runs after BuildContent in Init, so this single position replaces the per-row picture
    /// positions set there.
    /// </summary>
    private void SetWordPosition()
    {
        for (int i = 0; i < this.mMaxCount; i++)
        {
            this.mBuyGoodsEventAy[i].GetComponent<UISprite>("Pic").LocalPostion(new Vector3(-284.596f, 47.56834f, -40f));
        }
    }
}
