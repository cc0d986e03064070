/*
 * Drives one soldier icon cell. Initialize sizes its collider, binds optional child objects by
 * name and clones the USE label twice into Info and Num labels; the Switch and Show methods then
 * toggle those children and rewrite the shared LV label. Each Switch method checks its own child
 * for null, so an icon missing that child ignores the call, but the two clones and mNumWord exist
 * only if USE was found. The mDarken, mLocked and mUsed flags only record state set through these
 * methods; nothing here reads them.
 */
using UnityEngine;

public class MSoldierIcon : MonoBehaviour
{
    //Children
    public UIButtonMessage mBtnMsg;
    public GameObject mBlackBg;
    public GameObject mCardBg;
    public GameObject mFrame;
    public GameObject mSoldier;
    public GameObject mUseIcon;
    public GameObject mInfoIcon;
    public UILabel mNumWord;
    public UILabel mLVText;
    public UILabel mStength;
    //Temporary
    public bool mDarken = false;
    public bool mLocked = false;
    public int mIndex;
    public uint mSerial;
    public bool mUsed = false;

    public void Initialize()
    {
        // A collider is added when missing, then given a 100 by 100 box centred at (-10, 5, -55)
        // in local space.
        if (this.collider == null)
            this.AddComponent<BoxCollider>();
        (this.collider as BoxCollider).center = new Vector3(-10, 5, -55);
        (this.collider as BoxCollider).size = new Vector3(100, 100, 0);

        Transform aObj;
        aObj = gameObject.FindChild("BlackBg");
        if (aObj != null)
            mBlackBg = aObj.gameObject;
        aObj = gameObject.FindChild("CardBg");
        if (aObj != null)
            mCardBg = aObj.gameObject;
        aObj = gameObject.FindChild("Frame");
        if (aObj != null)
            mFrame = aObj.gameObject;
        aObj = gameObject.FindChild("Soldier");
        if (aObj != null)
            mSoldier = aObj.gameObject;
        aObj = gameObject.FindChild("USE");
        if (aObj != null)
            mUseIcon = aObj.gameObject;
        // Both clones copy the USE object, so they carry its UILabel; Info sits 28.5 units above
        // USE and Num sits exactly on it, and both take USE's scale.
        if (mUseIcon != null)
        {
            mInfoIcon = GBuild.BuildGameObject(mUseIcon);
            mInfoIcon.transform.parent = this.transform;
            mInfoIcon.LocalPostion(mUseIcon.transform.localPosition + new Vector3(0, 28.5f, 0));
            mInfoIcon.LocalScale(mUseIcon.transform.localScale);
            mInfoIcon.name = "Info";

            mNumWord = GBuild.BuildGameObject(mUseIcon).GetComponent<UILabel>();
            mNumWord.transform.parent = this.transform;
            mNumWord.LocalPostion(mUseIcon.transform.localPosition);
            mNumWord.LocalScale(mUseIcon.transform.localScale);
            mNumWord.name = "Num";
        }
        aObj = gameObject.FindChild("LV");
        if (aObj != null)
        {
            mLVText = aObj.gameObject.GetComponent<UILabel>();
            mStength = this.GetComponent<UILabel>("Strenth");
        }
        // Any UIPanel on the icon is destroyed, and Initialize leaves every flag false.
        if (gameObject.GetComponent<UIPanel>() != null)
            Destroy(gameObject.GetComponent<UIPanel>());
        mBtnMsg = gameObject.GetComponent<UIButtonMessage>();
        mDarken = false;
        mLocked = false;
        mUsed = false;
    }

    public void SetParent(GameObject iParent)
    {
        transform.parent = iParent.transform;
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
    }
    
    public void SwitchBlackBg(bool iSwitch)
    {
        if (mBlackBg != null)
            mBlackBg.SetActive(iSwitch);
    }
    
    public void SwitchCardBg(bool iSwitch)
    {
        if (mCardBg != null)
            mCardBg.SetActive(iSwitch);
    }
    
    public void SwitchFrame(bool iSwitch)
    {
        if (mFrame != null)
            mFrame.SetActive(iSwitch);
    }
    
    public void SwitchSoldier(bool iSwitch)
    {
        if (mSoldier != null)
            mSoldier.SetActive(iSwitch);
    }
    
    /// <summary>
    /// Num is hidden in both cases; turning on sets USE to UI text 100003 in yellow. This relies on
    /// mNumWord, which Initialize builds whenever USE exists.
    /// </summary>
    public void SwitchUseIcon(bool iSwitch)
    {
        if (mUseIcon != null)
        {
            if (iSwitch)
            {
                mNumWord.gameObject.SetActive(false);
                mUseIcon.GetComponent<UILabel>().text = TUITextManager.Self.GetUIText(100003);
                mUseIcon.GetComponent<UILabel>().color = Color.yellow;
            }
            mNumWord.gameObject.SetActive(false);
            mUseIcon.SetActive(iSwitch);
        }
    }

    /// <summary>
    /// iTween picks which label carries the red text: true shows it on USE and hides Num, false
    /// shows it on Num and hides USE. Turning off hides both, and mUsed is cleared either way.
    /// </summary>
    public void SwitchUseIcon(bool iSwitch,string iText, bool iTween)
    {
        if (mUseIcon != null)
        {
            if (iSwitch)
            {
                if (iTween)
                {
                    mUseIcon.GetComponent<UILabel>().text = iText;
                    mUseIcon.GetComponent<UILabel>().color = Color.red;
                    mUseIcon.GetComponent<UILabel>().alpha = 1;
                    mNumWord.gameObject.SetActive(false);
                    mUseIcon.SetActive(true);
                }
                else
                {
                    mNumWord.text = iText;
                    mNumWord.color = Color.red;
                    mNumWord.alpha = 1;
                    mNumWord.gameObject.SetActive(true);
                    mUseIcon.SetActive(false);
                }
            }
            else
            {
                mUseIcon.SetActive(false);
                mNumWord.gameObject.SetActive(false);
            }
            mUsed = false;
        }
    }

    /// <summary>
    /// Text and red colour are written only when turning on, so turning off keeps the last text for
    /// the next show.
    /// </summary>
    public void SwitchInfoIcon(bool iSwitch, string iText, bool iTween)
    {
        if (mInfoIcon != null)
        {
            if (iSwitch)
            {
                mInfoIcon.GetComponent<UILabel>().text = iText;
                mInfoIcon.GetComponent<UILabel>().color = Color.red;
                mInfoIcon.GetComponent<UILabel>().alpha = 1;
            }
            mInfoIcon.SetActive(iSwitch);
        }
    }

    /// <summary>
    /// Alpha 0.4 dims the soldier sprite; mDarken changes only when the sprite exists, so it
    /// matches what is shown.
    /// </summary>
    public void SwitchDarken(bool iSwitch)
    {
        if (mSoldier != null)
        {
            UISprite aSprite = mSoldier.GetComponent<UISprite>();
            if (aSprite != null)
            {
                aSprite.alpha = iSwitch ? 0.4f : 1;
                mDarken = iSwitch;
            }
        }
    }
    
    /// <summary>
    /// Unlike the three-argument overload, this keeps mUsed equal to the switch.
    /// </summary>
    public void SwitchUsed(bool iSwitch)
    {
        SwitchUseIcon(iSwitch);
        mUsed = iSwitch;
    }
    
    public void Lock()
    {
        mLocked = true;
    }
    
    public void UnLock()
    {
        mLocked = false;
    }

    /// <summary>
    /// aCount is how many of the indices 0 to 7 GMark.Is reports for iBonus. For example, three
    /// such indices give the LV text plus a green +3 on the strength label. With none, the strength
    /// label is left as it was.
    /// </summary>
    public void ShowLV(int iLV, byte iBonus)
    {
        int aCount = 0;
        for (int i = 0; i < 8; i++)
        {
            if (GMark.Is(iBonus, i))
                aCount++;
        }
        if (aCount == 0)
        {
            mLVText.color = new Color(255, 255, 0);
            mLVText.text = "LV:" + iLV;
        }
        else
        {
            mLVText.color = new Color(255, 255, 0);
            mLVText.text = "LV:" + iLV;
            mStength.color = Color.green;
            mStength.text = "+" + aCount;
        }
    }

    /// <summary>
    /// ShowATK, ShowHP, ShowRHP and ShowSenTouRyoku all reuse the LV label in green, so each call
    /// replaces whatever the last Show wrote.
    /// </summary>
    public void ShowATK(int iATK)
    {
        mLVText.color = Color.green;
        mLVText.text = iATK + "";
    }

    public void ShowHP(int iHP)
    {
        mLVText.color = Color.green;
        mLVText.text = iHP + "";
    }

    public void ShowRHP(int iRHP)
    {
        mLVText.color = Color.green;
        mLVText.text = iRHP + "";
    }

    public void ShowSenTouRyoku(int iSen)
    {
        mLVText.color = Color.green;
        mLVText.text = iSen + "";
    }

    /// <summary>
    /// Groups 1 to 4 map to UI texts 10082 to 10085 in order, so group 3 shows text 10084; any
    /// other value blanks the label.
    /// </summary>
    public void ShowGroup(int iGroup)
    {
        string aString;
        switch (iGroup)
        {
            case 1:
                aString = TUITextManager.Self.GetUIText(10082);
                break;
            case 2:
                aString = TUITextManager.Self.GetUIText(10083);
                break;
            case 3:
                aString = TUITextManager.Self.GetUIText(10084);
                break;
            case 4:
                aString = TUITextManager.Self.GetUIText(10085);
                break;
            default:
                aString = string.Empty;
                break;
        }
        mLVText.color = Color.green;
        mLVText.text = aString;
    }
}
