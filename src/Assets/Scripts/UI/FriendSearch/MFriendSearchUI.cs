/*
 * Lets the player search for another player either by numeric ID or by name. mInputkind picks the
 * mode; chginputkind, wired to the top bar's right button, flips the mode, swaps every label, and
 * clears the input. MyValidate limits typing to digits in ID mode. Update redraws the visible
 * TextMesh from the UIInput each frame with a blinking cursor. SendSearchBtnEvent builds the query
 * and refuses a search for the player's own ID or name before sending.
 */
using UnityEngine;
using System;

public class MFriendSearchUI : MBaseUI
{
    string mInputKindName;

    /// <summary>
    /// Starts in ID mode, matching the labels Init sets.
    /// </summary>
    private byte mInputkind = (byte)TSubMsgFriendData.ESHFRIEND.ID;
    private TextMesh mYourIDWord;
    private UIButtonMessage SearchBtn;
    public UIInput mInput;
    public TextMesh mInputText;
    private float mCursorBlinkTime;
    private TextMesh mTitleWord, mWord_1, mSearchWord;
    GameObject MoreSearchBtn;

    public void Init()
    {
        mYourIDWord = this.GetComponent<TextMesh>("Frame/Word_YourID");
        mYourIDWord.text = GManData.mPlayer.ManID.ToString().ToHtmlColor("#990000");
        TDynamicTextManager.Self.AddFont(mYourIDWord);

        mInput = this.GetComponent<UIInput>("Frame/Input");
        // Up to 10 characters. In ID mode a 10-digit value above 2147483647 will not fit the
        // Convert.ToInt32 call in SendSearchBtnEvent.
        mInput.maxChars = 10;
        mInput.validator = MyValidate;
        mInputText = mInput.GetComponent<TextMesh>("Word");
        mInputText.text = string.Empty;
        TDynamicTextManager.Self.AddFont(mInputText);

        SearchBtn = this.AddComponent<UIButtonMessage>("Frame/SearchBtn");
        SearchBtn.target = gameObject;
        SearchBtn.functionName = "SendSearchBtnEvent";
        TextMesh searchBtnWord = this.GetComponent<TextMesh>("Frame/SearchBtn/Word");
        searchBtnWord.text = TUITextManager.Self.GetUIText(10184);
        TDynamicTextManager.Self.AddFont(searchBtnWord);

        mTitleWord = this.GetComponent<TextMesh>("Frame/Title_Word");
        mTitleWord.text = TUITextManager.Self.GetUIText(200037).ToHtmlColor("#000000");
        TDynamicTextManager.Self.AddFont(mTitleWord);

        mWord_1 = this.GetComponent<TextMesh>("Frame/Word_1");
        mWord_1.text = TUITextManager.Self.GetUIText(200038);
        TDynamicTextManager.Self.AddFont(mWord_1);

        mSearchWord = this.GetComponent<TextMesh>("Frame/Word_2");
        mSearchWord.text = TUITextManager.Self.GetUIText(200039);
        TDynamicTextManager.Self.AddFont(mSearchWord);

        MoreSearchBtn = gameObject.FindChild("SearchBtn").gameObject;
        MoreSearchBtn.SetActive(false);

        // A label created under the input and positioned at a local offset of 10000, 10000.
        GameObject labelObj = new GameObject("InputLabel");
        labelObj.transform.parent = mInput.transform;
        UILabel aLabel = labelObj.AddComponent<UILabel>();
        aLabel.LocalScale(new Vector3(50, 50, 1));
        aLabel.LocalPostion(new Vector3(10000, 10000, 0));

        // Label for the mode-switch button, passed to BackBtn in ToFriendSearch and replaced on
        // each switch.
        mInputKindName = TUITextManager.Self.GetUIText(10269);
        mCursorBlinkTime = 0;
    }

    void Update()
    {
        if (mInput == null)
        {
            return;
        }
        if (mInputText == null)
        {
            return;
        }
        // Concatenating with an empty string turns a null input text into an empty string, and
        // that value is written back to the input.
        string text = string.Empty + mInput.text;
        mInput.text = text;

        // The timer runs upward from about -0.5 to 0.5 and then drops by 1. The cursor shows only
        // while the timer is at or above 0, so it is about half a second on and half a second off.
        mCursorBlinkTime += Time.deltaTime;
        if (mCursorBlinkTime > 0.5f)
        {
            mCursorBlinkTime--;
        }
        if (mInput.selected && mCursorBlinkTime >= 0f)
        {
            // While selected, the cursor is drawn as a leading space plus a trailing bar.
            text = " " + text + "|";
        }
        mInputText.text = text.ToHtmlColor("#000000");
	}

    public void Free()
    {
        Destroy(gameObject);
    }
    public void ToFriendSearch()
    {
        TMainUIManger.Self.mUI.mNowUI = this;
        Show();
        TMainUIManger.Self.BackBtn("FriendSearchToFriendMenu", gameObject, TUITextManager.Self.GetUIText(10179), "chginputkind", gameObject, mInputKindName);
    }
    public void FriendSearchToFriendMenu()
    {
        TFriendMenuManager.Self.mUI.gameObject.SetActive(true);
        UnShow();
        TMainUIManger.Self.mUI.RetrunBack(TFriendMenuManager.Self.mUI.gameObject, "ToFriendMenu");
    }

    public void SendSearchBtnEvent()
    {
        // An empty input sends nothing.
        if (mInput.text != string.Empty)
        {
            string UserName = (string)GManData.mPlayer.Name;
            string aBaseName = mInput.text;
            string aName = string.Empty;
            int aID = 0;

            if (mInputkind == (byte)TSubMsgFriendData.ESHFRIEND.ID)
            {
                // Converts the digit string to an int; validation allows only digits, but a value
                // too large for int throws.
                aID = Convert.ToInt32(aBaseName);
            }
            else
            {
                aName = aBaseName;
            }
            
            // In name mode aID stays 0, and in ID mode aName stays empty, so only the active
            // mode's value is effectively compared with the player's own.
            if ((aName == UserName) || (aID == GManData.mPlayer.ManID))
            {
                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200075), string.Empty);
                return;
            }

            GMsgFriend.Send_SearchManData_Msg(mInputkind, aID, aName);
        }
    }
    public void chginputkind()
    {
        // Each call flips between ID and NAME mode and swaps the shown own ID or name, the title
        // and both hint texts to match.
        if (mInputkind == (byte)TSubMsgFriendData.ESHFRIEND.ID)
        {
            mInputkind = (byte)TSubMsgFriendData.ESHFRIEND.NAME;
            mInputKindName = TUITextManager.Self.GetUIText(10270);
            mYourIDWord.text = ((string)GManData.mPlayer.Name).ToHtmlColor("#990000");
            mTitleWord.text = TUITextManager.Self.GetUIText(200368).ToHtmlColor("#000000");
            mWord_1.text = TUITextManager.Self.GetUIText(200367);
            mSearchWord.text = TUITextManager.Self.GetUIText(200369);
        }
        else
        {
            mInputkind = (byte)TSubMsgFriendData.ESHFRIEND.ID;
            mInputKindName = TUITextManager.Self.GetUIText(10269);
            mYourIDWord.text = GManData.mPlayer.ManID.ToString().ToHtmlColor("#990000");
            mTitleWord.text = TUITextManager.Self.GetUIText(200037).ToHtmlColor("#000000");
            mWord_1.text = TUITextManager.Self.GetUIText(200038);
            mSearchWord.text = TUITextManager.Self.GetUIText(200039);
        }
        // Clearing the input keeps text typed under one mode's rules from carrying into the other.
        mInput.text = string.Empty;
        // Re-registers the right button so that its caption shows the new mode name.
        TMainUIManger.Self.mUI.SetRightBtn(gameObject, "chginputkind", mInputKindName);
    }
    public char MyValidate(string text, char ch)
    {
        // Returning the character accepts it, and returning '\0' rejects it. Name mode accepts any
        // character, while ID mode accepts only '0' to '9'.
        if (mInputkind == (byte)TSubMsgFriendData.ESHFRIEND.NAME)
        {
            return ch;
        }
        if ((mInputkind == (byte)TSubMsgFriendData.ESHFRIEND.ID) && (ch >= '0') && (ch <= '9'))
        {
            return ch;
        }
        return '\0';
    }
}
