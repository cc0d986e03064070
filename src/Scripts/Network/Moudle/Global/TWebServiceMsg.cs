using System;
using System.Collections;
using System.Text;
using UnityEngine;

/// <summary>
/// Web 服務訊息: 以 POST 送出 (kind1, kind2, 參數), 回覆為結果碼(0 成功), 失敗時呼叫錯誤事件
/// </summary>
public class TWebServiceMsg
{
	public TOnIntByte2 mOnError;
	public string mWebServiceURL;
	public MonoBehaviour mSysMono;

	public void SendMsg(TOnIntByte2 iErrEvt, byte iKind1, byte iKind2, params object[] iMsgAy)
	{
		mSysMono.StartCoroutine(Send(iErrEvt ?? mOnError, iKind1, iKind2, iMsgAy));
	}

	IEnumerator Send(TOnIntByte2 iErrEvt, byte iKind1, byte iKind2, object[] iMsgAy)
	{
		string aForm = "kind1=" + iKind1 + "&kind2=" + iKind2;
		for (int i = 0; i < iMsgAy.Length; i++)
			aForm += "&p" + i + "=" + Uri.EscapeDataString(Convert.ToString(iMsgAy[i]));
		WWW aWWW = new WWW(mWebServiceURL, Encoding.UTF8.GetBytes(aForm));
		yield return aWWW;
		int aResult;
		if (!string.IsNullOrEmpty(aWWW.error) || !int.TryParse(aWWW.text.Trim(), out aResult))
			aResult = -1;
		if (aResult != 0 && iErrEvt != null)
			iErrEvt(aResult, iKind1, iKind2);
	}
}
