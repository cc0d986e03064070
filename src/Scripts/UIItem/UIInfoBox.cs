/*
 * TInfoBoxData bundles an info box's settings: its type, texts, OK and cancel callbacks, and three
 * display flags. MsgBox keeps one static event for the alert button. The Show overloads that take
 * a callback subscribe it and then call the matching overload without one. BtnEvent invokes every
 * subscriber with an empty string and then clears the event, so each callback runs at most once.
 */
using UnityEngine;
public struct TInfoBoxData
{
    public eBoxType BoxType;
    public string OkText;
    public string CancelText;
    public string TitleText;
    public string ContentText;
    public bool IsTitle;
    public bool IsBlack;
    public bool IsTextMiddle;
    public TOnEvent OkEvent;
    public TOnEvent CancelEvent;

    /// <summary>
    /// Only the first five arguments are required; by default there are no callbacks, no title, the
    /// black flag is on and text is not centred.
    /// </summary>
    public TInfoBoxData(eBoxType iBoxType, string iOkText, string iCancelText, string iTitleText, string iContentText, TOnEvent iOkEvent = null, TOnEvent iCancelEvent = null, bool iIsTitle = false, bool iIsBlack = true, bool iIsTextMiddle = false)
    {
        this.BoxType = iBoxType;
        this.OkText = iOkText;
        this.CancelText = iCancelText;
        this.TitleText = iTitleText;
        this.ContentText = iContentText;
        this.OkEvent = iOkEvent;
        this.CancelEvent = iCancelEvent;
        this.IsTitle = iIsTitle;
        this.IsBlack = iIsBlack;
        this.IsTextMiddle = iIsTextMiddle;
    }
}
public class MsgBox
{
    /// <summary>
    /// Subscriptions accumulate through +=, so callbacks from several Show calls made before a
    /// click all fire on that click.
    /// </summary>
    public static event TOnString mOnAlertBtnClick;
    /// <summary>
    /// 一按確定
    /// </summary>
    /// <param name="iStrText">文字內容</param>
    public static void Show(string iStrText)
    {
    }
    private static void DoAlertBtnClick(string iBtnText)
    {
        if (mOnAlertBtnClick != null)
        {
            mOnAlertBtnClick(iBtnText);
        }
        // Clearing after invoking makes subscriptions one-shot, so the next Show starts with no
        // leftover callbacks.
        mOnAlertBtnClick = null;
    }
    /// <summary>
    /// 一按確定
    /// </summary>
    /// <param name="iMsgKeyID"></param>
    public static void Show(int iMsgKeyID)
    {
    }
    /// <summary>
    /// 一按確定
    /// </summary>
    /// <param name="iMsgKeyID">訊息索引</param>
    /// <param name="iOnOKBtnClick">Ok 按鈕事件</param>
    public static void Show(int iMsgKeyID, TOnString iOnOKBtnClick)
    {
        mOnAlertBtnClick += iOnOKBtnClick;
        Show(iMsgKeyID);
    }
    /// <summary>
    /// 一按確定
    /// </summary>
    /// <param name="iMsgText">訊息索引</param>
    /// <param name="iOnOKBtnClick">Ok 按鈕事件</param>
    public static void Show(string iMsgText, TOnString iOnOKBtnClick)
    {
        mOnAlertBtnClick += iOnOKBtnClick;
        Show(iMsgText);
    }
    /// <summary>
    /// 一按確定＋自訂文字
    /// </summary>
    /// <param name="iMsgText">訊息索引</param>
    /// <param name="iBtnText">自訂文字</param>
    public static void Show(string iMsgText,string iBtnText)
    {
    }

    /// <summary>
    /// Passes an empty string as the button text to every subscriber.
    /// </summary>
    public static void BtnEvent()
    {
        DoAlertBtnClick(string.Empty);
    }
    /// <summary>
    /// 一按確定＋自訂文字
    /// </summary>
    /// <param name="iMsgKeyID">訊息索引</param>
    /// <param name="iOKBtnTextKeyID">自訂文字索引</param>
    public static void Show(int iMsgKeyID, int iOKBtnTextKeyID)
    {
    }
    /// <summary>
    /// 一按確定＋自訂文字
    /// </summary>
    /// <param name="iMsgKeyID">訊息索引</param>
    /// <param name="iOKBtnTextKeyID">自訂文字索引</param>
    /// <param name="iOnOKBtnClick">Ok事件</param>
    public static void Show(int iMsgKeyID, int iOKBtnTextKeyID, TOnString iOnOKBtnClick)
    {
        mOnAlertBtnClick += iOnOKBtnClick;
        Show(iMsgKeyID, iOKBtnTextKeyID);
    }
}
