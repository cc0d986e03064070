using UnityEngine;
using System.Collections;

// FB 功能: 以登入後的 access token 取得自己的 FB 資料 (Uid, Name)
// 此處的 FB 登入是本機替身, token 為 "local|UID|NAME", 由 token 讀出使用者, 不經 Graph API
public class FacebookFun : MonoBehaviour
{
	public struct TFBUserData
	{
		public string Uid;
		public string Name;
	}
	
	public static FacebookFun Self;
	public TFBUserData mSelfData;
	private string mAccessToken = string.Empty;
	
	void Awake()
	{
		Self = this;
	}
	
	public void SetAccessToken(string iToken)
	{
		mAccessToken = iToken;
	}
	
	public IEnumerator GetSelfInfo()
	{
		mSelfData = new TFBUserData();
		string[] aAy = mAccessToken.Split('|');
		if (aAy.Length == 3)
		{
			mSelfData.Uid = aAy[1];
			mSelfData.Name = aAy[2];
		}
		yield break;
	}
}
