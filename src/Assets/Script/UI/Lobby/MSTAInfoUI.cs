/*
 * Drives the STAInfo panel. It shows three item frames, each with a reply count, an owned count
 * from UGEAy and a use button, plus a store button and a cancel button. Init builds the layout
 * once by cloning the first frame twice, and UpdateUGE refreshes the counts and the info text each
 * time the panel opens. The three use buttons only send a server message with kind 0 to 2.
 * AddUGECount applies a confirmed use locally by adding energy, removing one item and refreshing.
 * The store button closes the panel and hands over to the secret store, creating its manager on
 * first use.
 */
using UnityEngine;

public class MSTAInfoUI : MBaseUI
{

    /// <summary>
    /// The first item frame is also the template that aFrame_2 and aFrame_3 are cloned from, so its
    /// texts and button must be set before cloning.
    /// </summary>
    public GameObject aFrame;
    public GameObject aFrame_2;
    public GameObject aFrame_3;
    public MSTAInfoUI()
    {
    }

    public void Init()
    {
        this.aFrame = base.FindChild("Frame").gameObject;
        // Texts are set on the template first so that both clones inherit them, and each clone
        // then overrides only its picture, reply count and button function.
        this.aFrame.GetComponent<TextMesh>("Word_STAPlus").text = TUITextManager.Self.GetUIText(0x2810).ToHtmlColor("#66ff00");
        this.aFrame.GetComponent<TextMesh>("Word_Total").text = TUITextManager.Self.GetUIText(0x2805).ToHtmlColor("#000000");
        this.aFrame.GetComponent<TextMesh>("UseBtn/Word").text = TUITextManager.Self.GetUIText(0x2806);
        UIButtonMessage uIButtonMessage = this.AddComponent<UIButtonMessage>("Frame/UseBtn");
        uIButtonMessage.trigger = UIButtonMessage.Trigger.OnClick;
        uIButtonMessage.target = base.gameObject;
        uIButtonMessage.functionName = "STABtnEvent_1";
        this.aFrame.GetComponent<TextMesh>("Word_STAPlus_Num").text = TEnergyItemManager.Self.GetReplyCount(1).ToString().ToHtmlColor("#66ff00");
        // The clone is expected to carry the UseBtn UIButtonMessage added above, because only its
        // functionName is changed here and the trigger and target are left as on the template.
        this.aFrame_2 = GBuild.BuildGameObject(this.aFrame);
        this.AddChild(this.aFrame_2.gameObject);
        this.aFrame_2.GetComponent<UISprite>("STAPic").spriteName = "STAPlusTool_0002";
        this.aFrame_2.GetComponent<TextMesh>("Word_STAPlus_Num").text = TEnergyItemManager.Self.GetReplyCount(2).ToString().ToHtmlColor("#66ff00");
        this.aFrame_2.LocalScale(Vector3.one);
        this.aFrame_2.LocalPostion(new Vector3(-78f, 174.7f, 9.1f));
        UIButtonMessage uIButtonMessage1 = this.aFrame_2.GetComponent<UIButtonMessage>("UseBtn");
        uIButtonMessage1.functionName = "STABtnEvent_2";
        this.aFrame_3 = GBuild.BuildGameObject(this.aFrame);
        this.AddChild(this.aFrame_3.gameObject);
        this.aFrame_3.GetComponent<UISprite>("STAPic").spriteName = "STAPlusTool_0003";
        this.aFrame_3.GetComponent<TextMesh>("Word_STAPlus_Num").text = TEnergyItemManager.Self.GetReplyCount(3).ToString().ToHtmlColor("#66ff00");
        this.aFrame_3.LocalScale(Vector3.one);
        this.aFrame_3.LocalPostion(new Vector3(96f, 174.7f, 9.1f));
        UIButtonMessage uIButtonMessage2 = this.aFrame_3.GetComponent<UIButtonMessage>("UseBtn");
        uIButtonMessage2.functionName = "STABtnEvent_3";
        UIButtonMessage uIButtonMessage3 = this.AddComponent<UIButtonMessage>("StoreBtn");
        uIButtonMessage3.trigger = UIButtonMessage.Trigger.OnClick;
        uIButtonMessage3.target = base.gameObject;
        uIButtonMessage3.functionName = "StoreBtnEvent";
        UIButtonMessage uIButtonMessage4 = this.AddComponent<UIButtonMessage>("CancelBtn");
        uIButtonMessage4.trigger = UIButtonMessage.Trigger.OnClick;
        uIButtonMessage4.target = base.gameObject;
        uIButtonMessage4.functionName = "CancelBtnEvent";
        this.GetComponent<TextMesh>("Word_Title").text = TUITextManager.Self.GetUIText(0x2802).ToHtmlColor("#000000");
        this.GetComponent<TextMesh>("Word_Info").text = TUITextManager.Self.GetUIText(0x2803).ToHtmlColor("#000000");
        this.GetComponent<TextMesh>("CancelBtn/Word").text = TUITextManager.Self.GetUIText(0xa);
        this.GetComponent<TextMesh>("StoreBtn/Word").text = TUITextManager.Self.GetUIText(0x2801);
        this.GetComponent<UISlicedSprite>("WoodFrame").atlas = this.GetComponent<UISlicedSprite>("InfoFrame").atlas;
        this.GetComponent<UISlicedSprite>("WoodFrame").spriteName = "InfoFrame";
    }

    public void Free()
    {
        Destroy(base.gameObject);
    }

    public void ToSTAInfo()
    {
        // Counts and the info text are refreshed before the panel becomes visible, so they reflect
        // the player data at the moment it opens.
        this.UpdateUGE();
        TSTAInfoManager.Self.mUI.gameObject.SetActive(true);
        TMainUIManger.Self.mUI.mBlackFrame.SetActive(true);
        TMainUIManger.Self.mUI.mBlackFrame.LocalPostion(new Vector3(-454.7236f, 670.0883f, -144.5728f));
    }

    public void STABtnEvent_1()
    {
        // Each use button sends only its zero-based kind (0 for the first frame, 1 and 2 for the
        // clones), and local values change only later through AddUGECount.
        GMsgStore.Send_AddSTA_Msg(0);
    }

    public void STABtnEvent_2()
    {
        GMsgStore.Send_AddSTA_Msg(1);
    }

    public void STABtnEvent_3()
    {
        GMsgStore.Send_AddSTA_Msg(2);
    }

    /// <summary>
    /// Before switching the lobby to the Store state, the current UI is hidden, the black frame and
    /// top-right buttons are turned off, the green bar is shown and NPCs are hidden.
    /// </summary>
    public void StoreBtnEvent()
    {
        if (TMainUIManger.Self.mUI.mNowUI != null)
        {
            TMainUIManger.Self.mUI.mNowUI.UnShow();
        }
        TMainUIManger.Self.mUI.mBlackFrame.SetActive(false);
        TMainUIManger.Self.mUI.mGreenBar.gameObject.SetActive(true);
        TMainUIManger.Self.mUI.RightTopThreeBtn(false);
        TMainUIManger.Self.mUI.MarqueeOriginalSize();
        TMainUIManger.sLobbyState = eLobby.Store;
        if (MNpcManager.Self != null)
        {
            MNpcManager.Self.Visible(false);
        }
        TSTAInfoManager.Self.mUI.gameObject.SetActive(false);
        // If the secret-store manager does not exist yet it is created and its bundle loaded,
        // otherwise the existing panel is refreshed and shown.
        if (TSecretStoreManager.Self == null)
        {
            MGameSys.DoStartCoroutine(TSecretStoreManager.Init());
        }
        else
        {
            TSecretStoreManager.Self.mUI.StoreToSecretStore();
        }
    }

    public void CancelBtnEvent()
    {
        TMainUIManger.Self.mUI.mBlackFrame.SetActive(false);
        TSTAInfoManager.Self.mUI.gameObject.SetActive(false);
    }

    public void UpdateUGE()
    {
        // Each frame shows UGEAy at the same zero-based index as its button kind, so UGEAy needs
        // at least three entries.
        this.aFrame.GetComponent<TextMesh>("Word_Total_Num").text = GManData.mPlayer.UGEAy[0].ToString().ToHtmlColor("#000000");
        this.aFrame_2.GetComponent<TextMesh>("Word_Total_Num").text = GManData.mPlayer.UGEAy[1].ToString().ToHtmlColor("#000000");
        this.aFrame_3.GetComponent<TextMesh>("Word_Total_Num").text = GManData.mPlayer.UGEAy[2].ToString().ToHtmlColor("#000000");
        string str = TUITextManager.Self.GetUIText(0x2803);
        // Only when energy is below the maximum is a second line added with a full-recovery time,
        // which replaces %Date% in a text template.
        if (GManData.mPlayer.Energy < GManData.mPlayer.MaxEnergy)
        {
            // Counts 300 seconds for each missing point after the current one, plus the seconds
            // left in the current 300-second cycle; for example, with MaxEnergy 50, Energy 47 and
            // 120 seconds showing, this gives 300*2 + 120 = 720.
            int num2 = 300 * ((GManData.mPlayer.MaxEnergy - GManData.mPlayer.Energy) - 1) + (((int)MGameSys.Self.mEngeryTime.mNowShowTime.TotalSeconds) % 300);
            TDateTime aTDateTime5 = GManData.mSeverTime;
            aTDateTime5.AddSeconds(num2);
            string newValue = TUITextManager.Self.GetUIText(0x280c);
            newValue = newValue.Replace("%Date%", aTDateTime5.DotNETDateTime.ToString("yyyy/MM/dd HH:mm:ss"));
            str = str + "\n" + newValue;
        }
        this.GetComponent<TextMesh>("Word_Info").text = str.ToHtmlColor("#000000");
    }

    /// <summary>
    /// iKind is the zero-based kind sent by the use buttons; kind k adds GetReplyCount(k + 1)
    /// energy and removes one item of kind k, and any other value changes nothing but still
    /// refreshes the display.
    /// </summary>
    public void AddUGECount(byte iKind)
    {
        switch (iKind)
        {
            case 0:
                GManData.AddEnergy(TEnergyItemManager.Self.GetReplyCount(1));
                GManData.AddEngeryItem(iKind, -1);
                break;
            case 1:
                GManData.AddEnergy(TEnergyItemManager.Self.GetReplyCount(2));
                GManData.AddEngeryItem(iKind, -1);
                break;
            case 2:
                GManData.AddEnergy(TEnergyItemManager.Self.GetReplyCount(3));
                GManData.AddEngeryItem(iKind, -1);
                break;
        }
        this.UpdateUGE();
    }
}
