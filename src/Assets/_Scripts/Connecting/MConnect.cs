/*
 * Drives the connecting overlay: a panel with a spinner, a title and a message that tracks connect
 * attempts and their timeouts. Open is reference-counted, so the overlay hides only when every
 * show has been matched by a hide. In kind 0, Update counts toward a time limit and also runs two
 * delayed failure paths, one set by LinkFail and one by HavePlayerFail. Both end in ConnectFail,
 * which reconnects at once for the first three failures. After more than three failures it instead
 * shows a box whose button calls ReConnect. Init must run before the first Update, because Update
 * reads the child objects it looks up.
 */
using UnityEngine;

public class MConnect : MonoBehaviour
{
    const float cLimitTime = 10f;
    const float cLimtHavePlayerTime = 20f;
    BoxCollider mBox = null;
    UISprite mBackObj = null;
    TextMesh mTitle = null;
    TextMesh mContent = null;
    UIPanel mPanel = null;
    /// <summary>
    /// Timeout for kind 0 in seconds. It is cLimitTime after Init and after the three-second wait
    /// ends, and cLimtHavePlayerTime while HavePlayerFail's wait runs.
    /// </summary>
    float mLimtTime = cLimtHavePlayerTime;

    /// <summary>
    /// Count of unmatched Open(true) calls.
    /// </summary>
    int mCount = 0;
    float mTimeCount = 0f;

    int mKind = 0;

    float mTimeCount2 = 0f;
    //连接失败
    bool mLinkFailFlag = false;
    float mLinkTime = 0f;
    //等待第一个玩家连上
    bool mHaveFriendFailFlag = false;
    float mHaveFriendTime = 0f;

    int mFailCount = 0;
    GameObject mConnectObj = null;
    GameObject mTurnObj = null;

    GameObject mWordObj = null;
	void Update () 
    {
        if (gameObject.activeSelf)
        {
            mTimeCount2 += Time.deltaTime;
            // The spinner and words appear only after the panel has stayed active for more than
            // 1.5 seconds. Close, and a hide that brings the count to zero, reset this timer.
            if (mTimeCount2 > 1.5f && !mConnectObj.activeSelf)
            {
                mConnectObj.SetActive(true);
                mTurnObj.SetActive(true);
                mWordObj.SetActive(true);

            }


        }
        //0为链接服务器比较特独
        if (mKind != 0)
            return;
        if (gameObject.activeSelf)
        {
            mTimeCount += Time.deltaTime;
            if (mTitle != null && mTimeCount >= 6f)
                mTitle.text = ("Connecting..." + (int)(this.mTimeCount- 5f)).ToHtmlColor("#000000FF");
            if (mTimeCount > mLimtTime)
            {
                ConnectFail();
            }
        }

        if (mLinkFailFlag)
        {
            mLinkTime += Time.deltaTime;
            if (mLinkTime > 5f)
            {
                ConnectFail(TUITextManager.Self.GetUIText(200063));
            }
        }

        if (mHaveFriendFailFlag)
        {
            mHaveFriendTime += Time.deltaTime;
            if (mHaveFriendTime > 3f)
            {
                // After three seconds the normal limit returns and the socket's post-link handling
                // runs once.
                mLimtTime = cLimitTime;
                mHaveFriendFailFlag = false;
                mHaveFriendTime = 0f;

                GSocket.HandleAfterLink();
            }
        }
    }

    public void Init()
    {
        this.mLimtTime = cLimitTime;
        mPanel = GetComponent<UIPanel>();
        mBackObj = this.GetComponent<UISprite>("Bg/BlackFrame");
        mBackObj.AddComponent<BoxCollider>();
        mBox = this.AddComponent<BoxCollider>();
        mBox.size = new Vector3(1000f, 1000f, 1f);

        mTitle = this.GetComponent<TextMesh>("Word/Word_1");
        TDynamicTextManager.Self.AddFont(mTitle);
        mContent = this.GetComponent<TextMesh>("Word/Word_2");
        TDynamicTextManager.Self.AddFont(mContent);
        MLoadUI.Self.SetFlower(this.FindChild("Turn/LoadTurn").gameObject);
        mConnectObj = this.FindChild("Connecting").gameObject;
        mTurnObj = this.FindChild("Turn").gameObject;
        mWordObj = this.FindChild("Word").gameObject;
    }

    public void Free()
    {
        Destroy(gameObject);
    }
    public void Open(bool iVisible, int iKind)
    {
        // Kind 2 is ignored entirely at quality level 1. Other kinds not listed below keep the
        // previous title.
        if (iKind == 2 && QualitySettings.GetQualityLevel() == 1)
        {
            return;
        }
        this.mKind = iKind;
        // Every call, including a hide, restarts the timeout count.
        mTimeCount = 0f;
        if (iKind == 0)
        {
            ChangeTitle("Connecting...", TUITextManager.Self.GetUIText(200064));
            
        }
        else if (mKind == 1)
        {
            ChangeTitle("Building.....", TUITextManager.Self.GetUIText(200062));
        }
        else if (mKind == 3)
        {
            ChangeTitle("Connecting.....", TUITextManager.Self.GetUIText(200165));
        }

        if (iVisible)
            mCount++;
        else
            mCount--;
        // Two shows followed by one hide leave the count at 1, so the overlay stays up; the second
        // hide brings it to 0 and hides it. A hide that drives the count below zero changes
        // nothing here.
        if (mCount == 0 && !iVisible)
        {
            gameObject.SetActive(iVisible);
            mConnectObj.gameObject.SetActive(false);
            mTurnObj.gameObject.SetActive(false);
            mWordObj.gameObject.SetActive(false);
            mTimeCount2 = 0f;
        }
        else if(iVisible)
            gameObject.SetActive(iVisible);
        // A show after surplus hides lifts the count back to 1.
        if (iVisible && mCount <= 0) 
            mCount = 1;
        
        mPanel.Refresh();
        SetBack();
    }
    void ChangeTitle(string iTitle,string iContent)
    {
        mTitle.text = iTitle.ToHtmlColor("#000000FF");
        mContent.text = iContent.ToHtmlColor("#FFFFFFFF");
    }

    void SetBack()
    {
        // The dark backdrop is 60% opaque only on the login scene and invisible elsewhere.
        if (MMapChanSys.Self.mScene != EScene.Login)
        {
            mBackObj.alpha = 0f;
        }
        else
            mBackObj.alpha = 0.6f;

    }


    public void Close()
    {
        mConnectObj.gameObject.SetActive(false);
        mTurnObj.gameObject.SetActive(false);
        mWordObj.gameObject.SetActive(false);
        gameObject.SetActive(false);
        mCount = 0;
        mTimeCount = 0f;
        mFailCount = 0;
        mTimeCount2 = 0f;
    }
    /// <summary>
    /// 回到登录界面
    /// </summary>
    void ToLogin()
    {
        GSocket.Disconnect();
        MGameSys.DoStartCoroutine(MMapChanSys.Self.ToLogin());
    }
    void ReConnect()
    {
        GSocket.Clear();
        Open(true, 0);
        GSocket.ReConnect();
    }
    /// <summary>
    /// 链接失败
    /// </summary>
    public void ConnectFail()
    {
        ConnectFail(TUITextManager.Self.GetUIText(200090));
    }

    public void ConnectFail(string iContent)
    {
        // Clears any pending link failure so it cannot fire again, and resets the timeout before
        // disconnecting.
        mFailCount++;
        mLinkFailFlag = false;
        mLinkTime = 0f;
        mTimeCount = 0f;
        GSocket.Disconnect();
        // The fourth failure in a row offers a manual retry; Close resets the failure count to 0.
        if (mFailCount > 3)
        {
            MInfoBox.Self.ShowBox(new TInfoBoxData(eBoxType.OnlyBtn,TUITextManager.Self.GetUIText(100005),string.Empty,TUITextManager.Self.GetUIText(100005),iContent,ReConnect,null,true,true,true));
            Close();
        }
        else
        {
            ReConnect();
        }
    }


    /// <summary>
    /// 链码服务器连接失败,这个是指连接给服务端过程失败
    /// </summary>
    public void LinkFail()
    {
        mLinkTime = 0f;
        mLinkFailFlag = true;
    }

    /// <summary>
    /// 第一位玩家连接是连接失败的时间
    /// </summary>
    public void HavePlayerFail()
    {
        GSocket.Clear();
        Open(true, 0);
        // The overlay is reopened in kind 0, and after three seconds Update calls HandleAfterLink.
        // Until then the timeout is the longer 20 seconds.
        mHaveFriendFailFlag = true;
        mHaveFriendTime = 0f;
        mLimtTime = cLimtHavePlayerTime;

    }
}
