/*
 * Pause overlay component. Init wires the two buttons, fills the static labels and lays out the
 * panel once. SetRoleData stores the run figures, and Show freezes time through Time.timeScale,
 * then writes those figures and the current war names via RefreshSceneInfo. ToGame restores the
 * saved time scale and hides the overlay; ToReturnGame hides it and invokes the ReturnGame
 * callback.
 */
using UnityEngine;
public class MPauseGameUI : MBaseUI
{
    public delegate void OnReturnGame();
    /// <summary>
    /// Invoked by ToReturnGame if a handler is set; when left null, that button only hides the
    /// overlay.
    /// </summary>
    public OnReturnGame ReturnGame;

    int _Exp;
    int _Gold;
    int _Soldier;
    int _SecondWar_Num;

    /// <summary>
    /// Time scale in effect before Show set it to 0, put back by ToGame.
    /// </summary>
    public float mOldTimeScale = 0;
    public void Init()
    {
        BoxCollider aCollider = Extension.AddComponent<BoxCollider>(this, "Frame/Bg");

        aCollider.center = new Vector3(0f, 0f, 0f);
        aCollider.size = new Vector3(707.7001f, 1082.867f, 1f);


        GameObject aGO = this.FindChild("ResumeBtn").gameObject;
        // UIButtonMessage calls the method named by its string on the target, so renaming ToGame
        // or ToReturnGame breaks these buttons.
        UIButtonMessage aBtnMessage = aGO.AddComponent<UIButtonMessage>();
        aBtnMessage.target = this.gameObject;
        aBtnMessage.functionName = "ToGame";


        aGO = this.FindChild("GiveUpBtn").gameObject;
        aBtnMessage = aGO.AddComponent<UIButtonMessage>();
        aBtnMessage.target = this.gameObject;
        aBtnMessage.functionName = "ToReturnGame";

        TextMesh aTextMesh = this.GetComponent<TextMesh>("Word_Title");
        TDynamicTextManager.Self.AddFont(aTextMesh);
        aTextMesh.text = TUITextManager.Self.GetUIText(235012);

        aTextMesh = this.GetComponent<TextMesh>("Word_EXP");
        TDynamicTextManager.Self.AddFont(aTextMesh);
        aTextMesh.text = TUITextManager.Self.GetUIText(235013);

        aTextMesh = this.GetComponent<TextMesh>("Word_Coin");
        TDynamicTextManager.Self.AddFont(aTextMesh);
        aTextMesh.text = TUITextManager.Self.GetUIText(235014);

        aTextMesh = this.GetComponent<TextMesh>("Word_Soldier");
        TDynamicTextManager.Self.AddFont(aTextMesh);
        aTextMesh.text = TUITextManager.Self.GetUIText(235015);

        aTextMesh = this.GetComponent<TextMesh>("GiveUpBtn/Word");
        TDynamicTextManager.Self.AddFont(aTextMesh);
        aTextMesh.text = TUITextManager.Self.GetUIText(235016);

        aTextMesh = this.GetComponent<TextMesh>("ResumeBtn/Word");
        TDynamicTextManager.Self.AddFont(aTextMesh);
        aTextMesh.text = TUITextManager.Self.GetUIText(235017);

        ////移除ShowUI
        Extension.FindChild(this.gameObject, "SettingBtn").gameObject.SetActive(false);
        // With SettingBtn hidden, both buttons and the explanation frame are moved to fixed
        // positions.
        Extension.LocalPostion(Extension.FindChild(this.gameObject, "GiveUpBtn").gameObject, new Vector3(181.2354f, -275.445f, -10f));
        Extension.LocalPostion(Extension.FindChild(this.gameObject, "ResumeBtn").gameObject, new Vector3(181.2354f, -346.8987f, -10f));
        Extension.LocalPostion(Extension.FindChild(this.gameObject, "Frame/SortExplan").gameObject, new Vector3(178.2825f, 313.8848f, -10f));

        // Resets the stored figures to 0, so a Show before any SetRoleData displays zeros.
        SetRoleData();
    }

    public void Free()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Only stores the values; the labels change on the next Show, when RefreshSceneInfo reads
    /// them.
    /// </summary>
    public void SetRoleData(int Exp = 0, int Gold = 0, int Soldier = 0, int SecondWar_Num = 0)
    {
        _Exp = Exp;
        _Gold = Gold;
        _Soldier = Soldier;
        _SecondWar_Num = SecondWar_Num;
    }

    void RefreshSceneInfo()
    {
        TextMesh aTextMesh = this.GetComponent<TextMesh>("Word_EXP_Num");
        TDynamicTextManager.Self.AddFont(aTextMesh);
        // Font, size, style and position are set again on each refresh, not only once in Init.
        aTextMesh.fontSize = 15;
        aTextMesh.characterSize = 15;
        aTextMesh.fontStyle = FontStyle.Bold;
        Extension.LocalPostion(aTextMesh.gameObject, new Vector3(344.6905f, -43.73214f, 0));

        aTextMesh.text = "<color=#ffCC99ff>" + _Exp.ToString() + "</color>";

        aTextMesh = this.GetComponent<TextMesh>("Word_Coin_Num");
        TDynamicTextManager.Self.AddFont(aTextMesh);
        aTextMesh.fontSize = 15;
        aTextMesh.characterSize = 15;
        aTextMesh.fontStyle = FontStyle.Bold;
        Extension.LocalPostion(aTextMesh.gameObject, new Vector3(344.6905f, -106.0578f, 0));
        aTextMesh.text = "<color=#ffCC99ff>" + _Gold.ToString() + "</color>";

        aTextMesh = this.GetComponent<TextMesh>("Word_Soldier_Num");
        TDynamicTextManager.Self.AddFont(aTextMesh);
        aTextMesh.fontSize = 15;
        aTextMesh.characterSize = 15;
        aTextMesh.fontStyle = FontStyle.Bold;
        Extension.LocalPostion(aTextMesh.gameObject, new Vector3(344.6905f, -167.1138f, 0));
        aTextMesh.text = "<color=#ffCC99ff>" + _Soldier.ToString() + "</color>";

        // In PvE the war names come from the war table entry for TFileWar.sNowWarID; otherwise
        // they come from the push-war entry keyed by the player's NPID. Both lookups are
        // dereferenced without a check, so the entry must exist.
        if (MMapChanSys.Self.mMode == ePuzzleMode.PvE)
        {
            int aNowMainWarID = TFileWar.sNowWarID;
            int aMWNID = TFileWar.Self.mWar.FindData(aNowMainWarID).MWNID;
            int aSWNID = TFileWar.Self.mWar.FindData(aNowMainWarID).SWNID;

            TextMesh aTextMesh2 = this.GetComponent<TextMesh>("Word_MainWar");
            TDynamicTextManager.Self.AddFont(aTextMesh2);
            aTextMesh2.text = "<color=#FFFFFFff>" +  TUITextManager.Self.GetUIText(aMWNID) + "</color>";

            aTextMesh2 = this.GetComponent<TextMesh>("Word_SecondWar");
            // The count is shown over a fixed 6; for example, _SecondWar_Num 3 gives "Battle 3/6"
            // after the war name.
            aTextMesh2.text = "<color=#FF9999ff>" + TUITextManager.Self.GetUIText(aSWNID) + " Battle " + _SecondWar_Num.ToString() + "/6" + "</color>";
        }
        else
        {
            TFilePushMapWarC aData = TFilePushWar.Self.mData.FindData(GManData.mPlayer.NPID);
            int aMWNID = aData.MWarNameID;
            int aSWNID = aData.SWarNameID;

            TextMesh aTextMesh2 = this.GetComponent<TextMesh>("Word_MainWar");
            TDynamicTextManager.Self.AddFont(aTextMesh2);
            aTextMesh2.text = "<color=#FFFFFFff>" + TUITextManager.Self.GetUIText(aMWNID) + "</color>";

            aTextMesh2 = this.GetComponent<TextMesh>("Word_SecondWar");
            aTextMesh2.text = "<color=#FF9999ff>" + TUITextManager.Self.GetUIText(aSWNID) + " Battle " + _SecondWar_Num.ToString() + "/6" + "</color>";
        }
    }

    public override void Show()
    {
        // The current scale must be saved before it is zeroed, or ToGame would restore 0.
        mOldTimeScale = Time.timeScale;

        Time.timeScale = 0;
        // Refreshing here, not in SetRoleData, means the overlay always shows the latest stored
        // figures.
        RefreshSceneInfo();

        base.Show();
    }

    //離開遊戲
    public void ToReturnGame()
    {
        // Time.timeScale is not written on this path; only ToGame puts mOldTimeScale back.
        UnShow();
        if (ReturnGame != null) ReturnGame();
    }

    //暫停遊戲
    public void ToPauseGame()
    {
        Show();
    }

    //回到遊戲
    public void ToGame()
    {
        Time.timeScale = mOldTimeScale;
        
        UnShow();
    }
}
