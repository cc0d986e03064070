/*
 * Shows a system bulletin board when entering the lobby. Init places the panel above the screen,
 * wires the OK button and shows entry 0 of the static mSystemBulletinAy, then ShowBulletin drops
 * the panel into view. Each OK click moves to the next entry and resizes the frames to fit its
 * line count. After the last entry the panel shrinks away, and FinishBtn shows the NPCs again,
 * sets the lobby state to None, sets mIsWelcomeFinish and calls LoginToLobbyFinish.
 */
using UnityEngine;

public class MWelcomeUI : MBaseUI 
{
    private UIButtonMessage mOkBtn;
    private TweenScale mScale;
    private Vector3 mOriScale;
    private TweenPosition mTweenPos;

    /// <summary>
    /// Shared by all instances; ReSize only grows it, and Init reads index 0 without checking the
    /// length.
    /// </summary>
    public static string[] mSystemBulletinAy;
    private TextMesh mText;
    private int mNowBulletinNum = 0;
    private UISlicedSprite mInnerFrame;
    private UISlicedSprite mOuterFrame;

    /// <summary>
    /// True when no welcome is pending: Init sets it false and FinishBtn sets it back once the last
    /// bulletin is closed.
    /// </summary>
    public static bool mIsWelcomeFinish = true;
	
	public void Init( )
    {        
        mIsWelcomeFinish = false;
        GetComponent<UISprite>("Welcome").LocalPostion(new Vector3(-27.98508f, 341.6788f, -9.442383f));

        // Starts at y = 600 so ShowBulletin can tween the panel down to y = -142.5607 over one
        // second.
        transform.localPosition = new Vector3(44.67773f, 600, -442.9243f);

        mInnerFrame = GetComponent<UISlicedSprite>("InfoFrame");
        mInnerFrame.LocalPostion(new Vector3(-261.4145f, 243.1313f, -8.736603f));

        mOuterFrame = GetComponent<UISlicedSprite>("WoodFrame");

        mTweenPos = AddComponent<TweenPosition>();
        mTweenPos.enabled = false;
        mTweenPos.method = UITweener.Method.BounceIn;

        mOriScale = transform.localScale;

        mOkBtn = AddComponent<UIButtonMessage>("OkBtn");
        mOkBtn.trigger = UIButtonMessage.Trigger.OnClick;
        mOkBtn.target = gameObject;
        mOkBtn.functionName = "OkBtnEvent";
        BoxCollider t = mOkBtn.GetComponent<BoxCollider>();
        // Gives the OK button a 500 x 700 hit area centred 250 units up.
        t.size = new Vector3(500f, 700f, 1f);
        t.center = new Vector3(0f, 250f, 0f);

        TextMesh aHelpWordTxt = mOkBtn.GetComponent<TextMesh>("Word");        
        aHelpWordTxt.text = TUITextManager.Self.GetUIText(200014);
        TDynamicTextManager.Self.AddFont(aHelpWordTxt);
        
        TMainUIManger.sLobbyState = eLobby.Welcome;
        MNpcManager.Self.Visible(false);
        gameObject.SetActive(true);
        mScale = AddComponent<TweenScale>();

        mText = GetComponent<TextMesh>("Word");
        TDynamicTextManager.Self.AddFont(mText);
        mText.anchor = TextAnchor.MiddleLeft;
        // Index 0 must exist; TWelcomeManager.Init skips loading when the array is null or empty.
        mText.text = mSystemBulletinAy[0];
        SetBulletinBoardWidth(0);
        ShowBulletin();
    }


    public void Free()
    {
        Object.Destroy(gameObject);
    }

    void OkBtnEvent()
    {
        // Advances while a later entry exists. With 3 entries, clicks at index 0 and 1 step
        // forward, and the click at index 2 closes the panel.
        if (mNowBulletinNum + 1 < mSystemBulletinAy.Length)
        {
            ++mNowBulletinNum;
            SetBulletinBoardWidth(mNowBulletinNum);
            mText.text = mSystemBulletinAy[mNowBulletinNum];
        }
        else
        {
            TweenScale.Begin(gameObject, 0.2f, new Vector3(0, 0, 1f));
            // The 0.2 s scale-to-zero tween calls FinishBtn on this object when it ends.
            mScale.callWhenFinished = "FinishBtn";
            mScale.eventReceiver = gameObject;
            mScale.enabled = true;
        }
    }

    void FinishBtn()
    {
        gameObject.SetActive(false);
        MNpcManager.Self.Visible(true);
        TMainUIManger.sLobbyState = eLobby.None;
        mIsWelcomeFinish = true;
        MMapChanSys.Self.LoginToLobbyFinish();
    }

    public void ShowBulletin()
    {
        if (gameObject.activeSelf == true)
        {
            TweenPosition.Begin(gameObject, 1f, new Vector3(44.67773f, -142.5607f, -442.9243f));
        }
    }

    public static void ReSize(int iSize)
    {
        // Creates the array on first use and grows it with Array.Resize, which keeps existing
        // entries; a smaller iSize never shrinks it.
        if (mSystemBulletinAy == null)
        {
            mSystemBulletinAy = new string[iSize];            
        }
        if (mSystemBulletinAy.Length < iSize)
        {
            System.Array.Resize<string>(ref mSystemBulletinAy, iSize);
        }
    }

    void SetBulletinBoardWidth(int i)
    {
        // Height grows 30 units per newline. For example, two newlines give an inner frame height
        // of 127, an outer height of 318, an OK button y of 65 and a text y of 179.
        char[] aWord = mSystemBulletinAy[i].ToCharArray();
        int aHight = 0;
        for (int j = 0; j < aWord.Length; j++)
        {
            if (aWord[j].ToString() == "\n")
                aHight++;
        }


        mInnerFrame.LocalScale(new Vector3(431.6513f, 67f + 30 * aHight, 1f));
        mOuterFrame.LocalScale(new Vector3(505.3124f, 258f + 30 * aHight, 1f));
        mOkBtn.LocalPostion(new Vector3(-46.13919f, 125f - 30*aHight, -18.6145f));
             
        mText.gameObject.LocalPostion(new Vector3(-243.875f, 209 -15*aHight, -6.503052f));
    }

    void test()
    {
        ReSize(8);
        mSystemBulletinAy[0] = "歡迎來到三國Touch";
        mSystemBulletinAy[1] = "歡迎來到三國Touch\n歡迎來到三國Touch";
        mSystemBulletinAy[2] = "歡迎來到三國Touch\n歡迎來到三國Touch\n歡迎來到三國Touch";
        mSystemBulletinAy[3] = "歡迎來到三國Touch\n歡迎來到三國Touch\n歡迎來到三國Touch\n歡迎來到三國Touch";
        mSystemBulletinAy[4] = "歡迎來到三國Touch\n歡迎來到三國Touch\n歡迎來到三國Touch\n歡迎來到三國Touch\n歡迎來到三國Touch";
        mSystemBulletinAy[5] = "歡迎來到三國Touch\n歡迎來到三國Touch\n歡迎來到三國Touch\n歡迎來到三國Touch\n歡迎來到三國Touch\n歡迎來到三國Touch";
        mSystemBulletinAy[6] = "歡迎來到三國Touch\n歡迎來到三國Touch\n歡迎來到三國Touch\n歡迎來到三國Touch\n歡迎來到三國Touch\n歡迎來到三國Touch\n歡迎來到三國Touch";
        mSystemBulletinAy[7] = "歡迎來到三國Touch\n歡迎來到三國Touch\n歡迎來到三國Touch\n歡迎來到三國Touch\n歡迎來到三國Touch\n歡迎來到三國Touch\n歡迎來到三國Touch\n歡迎來到三國Touch";
    }

}
