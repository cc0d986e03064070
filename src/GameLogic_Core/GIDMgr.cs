/*
 * Coroutines that send an account and password to CSystem.AcountSignUpURL, read a pipe-separated
 * reply, and check it with an MD5 built from slices of the request timestamp. On success the
 * account is written to Acount.xml and the derived credentials go to GMsgLogin.SetAccountPassword.
 * GetSendBlindAcount keeps one current and one local account, while GetSignUp rotates through five
 * saved slots. GetData loads the XML and fills in missing slot arrays. AlreadySignUp later
 * restores a saved slot, but only on the same device.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

public static class GIDMgr
{
	private const string cSignupPath = "Acount.xml";
	private static Dictionary< string, int > ait = null;
	private static Dictionary<string, int> aiu = null;

	/// <summary>
	/// The request carries av (device id@kind), ap (encrypted lowercase MD5 of the password), as,
	/// os and ts (yyyyMMddHHmmss). CheckSum is the MD5 of ts[5..7] (second month digit and day),
	/// av, ts[8..11] (hour and minute), as, ap and ts[0..5] (year and month).
	/// </summary>
	public static IEnumerator GetSendBlindAcount( string iAcount, string iPassword, string iKind )
	{
		string aUrl = CSystem.AcountSignUpURL; /// 目錄檔案
		string aOs = "android"; /// 作業系統
		string aAv = CSystem.cDeviceUniqueIdentifier + "@" + iKind; /// 裝置ID@登入類型
		string aAp = GSecurity.Encrypt( iPassword.ToMD5().ToLower() ); /// MD5->小寫
		string aAs = iAcount; /// 帳號
		string aTs = DateTime.Now.ToString( "yyyyMMddHHmmss" );
		string aCheckSum = ( aTs.Substring( 5, 3 ) + aAv + aTs.Substring( 8, 4 ) + aAs + aAp + aTs.Substring( 0, 6 ) ).ToMD5().ToLower();
		
		WWW aWWW = new WWW( aUrl + "?av=" + aAv + "&ap=" + aAp + "&as=" + aAs + "&os=" + aOs + "&CheckSum=" + aCheckSum + "&ts=" + aTs );
		
		Debug.Log( aUrl );
		
		yield return aWWW;
		
		// On a transport error the WWW is disposed, UI text 200063 is shown, and the coroutine
		// stops without touching saved data.
		if( aWWW.error != null && aWWW.error != string.Empty )
		{
			string  aError = aWWW.error;
			Debug.Log( aError );
			try
			{
				aWWW.Dispose();
			}
			catch {}
			
			MInfoBox.Self.ShowMessage( TUITextManager.Self.GetUIText( 200063 ), string.Empty, null );
			yield break;
		}
		
		if( aWWW.text.Contains( "Error" ) || aWWW.text == string.Empty ) 
		{
			MInfoBox.Self.ShowMessage( TUITextManager.Self.GetUIText( 200063 ), string.Empty, null );
			yield break;
		}
		
		//0:狀態碼
		//1:acc@length
		//2:md5
		string[] aDataAy = aWWW.text.Split( new char[]{ '|' } );
		// The reply is status|account@length|md5, and the account and md5 fields are read before
		// the status is checked.
		string  aAccount = aDataAy[ 1 ];
		string aCheckMD5 = aDataAy[ 2 ];
		
		// Only status "1" saves anything; every other code just shows a message.
		switch( aDataAy[0] )
		{
		case "0":
			MInfoBox.Self.ShowMessage( "0創角重複", string.Empty, null );
			break;
		case "1":
			//md52:7碼_acc_第5-8碼_md50
			string aMD5 = ( aTs.Substring( 1, 7 ) + aAccount + aTs.Substring( 5, 4 ) + aDataAy[ 0 ] ).ToMD5().ToLower();
			
			// The expected MD5 is ts[1..7] (last three year digits, month, day) + the account
			// field + ts[5..8] + "1". A mismatch rejects the reply before anything is saved.
			if( aMD5 != aCheckMD5 ) 
			{
				MInfoBox.Self.ShowMessage( "非法帳號登入", string.Empty, null );
				yield break;
			}
			
			string[] aAccountAy = aAccount.Split( new char[]{ '@' } );
			
			// The decrypted account field has 5 leading characters skipped, and the length after
			// '@' is taken. For example, length 6 gives characters 5 to 10.
			string aUserAcount = GSecurity.Decrypt( aAccountAy[0] ).Substring( 5, aAccountAy[1].ToInt() ); 
			
			TIDSetData aData = GetData();
			
#region //渠道登入
			// For FB logins the Facebook profile name is stored instead of iAcount.
			if( iKind != "FB" )
			{
				aData.NowAcount = iAcount;
				aData.LocalAcount = iAcount;
			}
			else
			{
				aData.NowAcount = FacebookFun.Self.mSelfData.Name;
				aData.LocalAcount = FacebookFun.Self.mSelfData.Name;
			}
#endregion
			
			// Both codes store encrypted "deviceId,accountField", the format that AlreadySignUp
			// splits back apart.
			aData.NowCode = GSecurity.Encrypt( CSystem.cDeviceUniqueIdentifier + "," + aAccount ); //顯示UI上
			aData.LocalCode = GSecurity.Encrypt( CSystem.cDeviceUniqueIdentifier + "," + aAccount); 
			
			XmlSaveLoad< TIDSetData >.SaveXML( cSignupPath, aData );
			
			GMsgLogin.SetAccountPassword( aUserAcount, aUserAcount.Reverse() );
			
			// The UI managers are updated only when they exist in the current scene.
			if( TLoginManager.Self != null )
			{
				TLoginManager.Self.mUI.mUserID.text = aData.NowAcount;  //顯示於UI上
			}
			
			if( TIDSetManager.Self != null )
			{
				TIDSetManager.Self.mUI.IDSetToSeverList();
			}
			break;
		case "2":
			MInfoBox.Self.ShowMessage( "2參數有誤", string.Empty, null );
			break;
		case "3":
			MInfoBox.Self.ShowMessage( "3CheckSum有誤", string.Empty, null );
			break;
		case "4":
			MInfoBox.Self.ShowMessage( "4GSecruty", string.Empty, null );
			break;
		case "5":
			MInfoBox.Self.ShowMessage( "5密碼或帳號有誤", string.Empty, null );
			break;
		case "6":
			MInfoBox.Self.ShowMessage( "6規格不符", string.Empty, null );
			break;
		case "7":
			MInfoBox.Self.ShowMessage( "7小明無回應", string.Empty, null );
			break;
		default:
			MInfoBox.Self.ShowMessage( aDataAy[ 0 ] + "錯誤", string.Empty, null );
			break;
		}
	}
	
	////////////////////////////////////////////////////////////舊的///////////////////////////////////////////////////////////////////////
	//接收訊息
	public static IEnumerator GetSignUp( string iAcount, string iPassword, string iKind )
	{
		string aUrl = CSystem.AcountSignUpURL; /// 目錄檔案
		string  aAs = iAcount + "@" + iKind;   /// 帳號@登入類型
		
		string aTs = DateTime.Now.ToString( "yyyyMMddHHmmss" );
		
		string aAp = GSecurity.Encrypt( aTs.Substring( 8, 4 ) + iPassword + aTs.Substring( 5, 6 ) );
		
		WWW aWWW = new WWW( aUrl + "?as=" + aAs + "&ap=" + aAp + "&ts=" + aTs );
		
		Debug.Log( aUrl );
		
		yield return aWWW;
		
		if( aWWW.error != null && aWWW.error != string.Empty )
		{
			string aError = aWWW.error;
			Debug.Log( aError );
			
			try
			{
				aWWW.Dispose();
			}
			catch {}
			
			MInfoBox.Self.ShowMessage( TUITextManager.Self.GetUIText( 200063 ), string.Empty, null );
			yield break;
		}
		
		if( aWWW.text.Contains( "Error" ) || aWWW.text == string.Empty ) 
		{
			MInfoBox.Self.ShowMessage( TUITextManager.Self.GetUIText( 200063 ), string.Empty, null );
			yield break;
		}
		
		//0:狀態碼
		//1:acc@length
		//2:md5
		string[] aDataAy = aWWW.text.Split( new char[]{ '|' } );
		string aAccount = aDataAy[ 1 ];
		string aCheckMD5 = aDataAy[ 2 ];
		
		switch( aDataAy[0] )
		{
		case "0":
			MInfoBox.Self.ShowMessage( "0創角重複", string.Empty, null );
			break;
		case "1":
			//md52:7碼_acc_第5-8碼_md50
			string aMD5 = ( aTs.Substring( 1, 7 ) + aAccount + aTs.Substring( 5, 4 ) + aDataAy[ 0 ] ).ToMD5().ToLower();
			
			if( aMD5 != aCheckMD5 ) 
			{
				MInfoBox.Self.ShowMessage( "非法帳號登入", string.Empty, null );
				yield break;
			}
			
			string[] aAccountAy = aAccount.Split( new char[]{ '@' } );
			string aUserAcount = GSecurity.Decrypt( aAccountAy[0] ).Substring( 5, aAccountAy[1].ToInt() ); 
			
			TIDSetData aData = GetData();
			aData.NowAcount = iAcount; //顯示於UI上
			aData.NowCode = GSecurity.Encrypt( CSystem.cDeviceUniqueIdentifier + "," + aAccount ); //顯示UI上
			
			// Slots 0 to 4 are filled in turn. After slot 4, Idx wraps to 0, so a sixth signup
			// overwrites slot 0. Idx must already be between 0 and 4.
			aData.AccountAy[ aData.Idx ] = iAcount;
			aData.CodeAy[ aData.Idx ] = GSecurity.Encrypt( CSystem.cDeviceUniqueIdentifier + "," + aAccount );
			if( aData.Idx >= 4 )
			{
				aData.Idx = 0;
			}
			else
			{
				aData.Idx++;
			}
			
			XmlSaveLoad< TIDSetData >.SaveXML( cSignupPath, aData );
			
			GMsgLogin.SetAccountPassword( aUserAcount, aUserAcount.Reverse() );
			
			if( TIDInputManager.Self != null )
			{
				TIDInputManager.Self.mUI.IDInputToSeverSelect();
			}
			
			if( TLoginManager.Self != null )
			{
				TLoginManager.Self.mUI.mUserID.text = aData.NowAcount; //顯示於UI上
			}
			break;
		case "2":
			MInfoBox.Self.ShowMessage( "2參數有誤", string.Empty, null );
			break;
		case "3":
			MInfoBox.Self.ShowMessage( "3CheckSum有誤", string.Empty, null );
			break;
		case "4":
			MInfoBox.Self.ShowMessage( "4GSecruty", string.Empty, null );
			break;
		case "5":
			MInfoBox.Self.ShowMessage( "5密碼或帳號有誤", string.Empty, null );
			break;
		case "6":
			MInfoBox.Self.ShowMessage( "6規格不符", string.Empty, null );
			break;
		case "7":
			MInfoBox.Self.ShowMessage( "7小明無回應", string.Empty, null );
			break;
		default:
			MInfoBox.Self.ShowMessage( aDataAy[ 0 ] + "錯誤", string.Empty, null );
			break;
		}
	}
	
	/// <summary>
	/// Gives null slot arrays five empty entries so callers can index 0 to 4. Nothing is saved
	/// here.
	/// </summary>
	public static TIDSetData GetData() ///拿取註冊XML資料
	{
		TIDSetData aData = XmlSaveLoad< TIDSetData >.LoadXml( cSignupPath );
		if( aData.AccountAy == null ) aData.AccountAy = new string[ 5 ]; //只能存放五個帳號
		if( aData.CodeAy == null ) aData.CodeAy = new string[ 5 ];
		
		return aData;
	}
	
	/// <summary>
	/// Returns false for an empty slot or a code saved on another device. Otherwise it makes the
	/// slot current, saves it, and passes the credentials to GMsgLogin. iIdx must be between 0 and
	/// 4.
	/// </summary>
	public static bool AlreadySignUp( int iIdx )	///檢查是否有註冊過
	{
		TIDSetData aData = GetData();
		
		if( aData.AccountAy[ iIdx ] == null || aData.AccountAy[ iIdx ] == string.Empty ) return false;
		
		string[] aDataAy = GSecurity.Decrypt( aData.CodeAy[ iIdx ] ).Split( new char[]{ ',' } );
		if( aDataAy[ 0 ] != CSystem.cDeviceUniqueIdentifier ) return false; //裝置號碼
		
		string[] aAccountAy = aDataAy[ 1 ].Split( new char[]{ '@' } );
		// The same decrypt and Substring(5, length) step as the signup reply recovers the user
		// account.
		string aUserAcount = GSecurity.Decrypt( aAccountAy[ 0 ] ).Substring( 5, aAccountAy[ 1 ].ToInt() );
		
		aData.NowAcount = aData.AccountAy[ iIdx ]; //顯示於UI上
		aData.NowCode = aData.CodeAy[ iIdx ]; //顯示UI上
		XmlSaveLoad< TIDSetData >.SaveXML( cSignupPath, aData );
		
		GMsgLogin.SetAccountPassword( aUserAcount, aUserAcount.Reverse() );
		
		return true;
	}
}
