/*
 * Gives static access to one shared TWebServiceMsg. The setters supply its URL and host
 * MonoBehaviour, and SendMsg forwards a (kind1, kind2) request with its arguments. Service errors
 * are logged with their code and kinds.
 */
using UnityEngine;

public static class GWebMsg
{
    private static TWebServiceMsg mMsg;
    static GWebMsg()
    {
        mMsg = new TWebServiceMsg();
        mMsg.mOnError = DoError;
    }
    public static string WebServiceURL
    {
        set { mMsg.mWebServiceURL = value; }
    }
    public static MonoBehaviour SystemMono
    {
        set { mMsg.mSysMono = value; }
    }
    private static void DoError(int iError, byte iKind1, byte iKind2)
    {
        Debug.Log("Web Service Error [" + iError + "] Kind1 : " + iKind1 + ", Kind2 : " + iKind2);
    }
    /// <summary>
    /// Forwards with a null per-call error handler.
    /// </summary>
    public static void SendMsg(byte iKind1, byte iKind2, params object[] iMsgAy)
    {
        SendMsg(null, iKind1, iKind2, iMsgAy);
    }
    public static void SendMsg(TOnIntByte2 iErrEvt, byte iKind1, byte iKind2, params object[] iMsgAy)
    {
        mMsg.SendMsg(iErrEvt, iKind1, iKind2, iMsgAy);
    }
}
