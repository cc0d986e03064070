/*
 * Loads the ID-bind panel from its bundle onto a static Self, with the same Init and Free steps as
 * TFTPUIMgr. Init waits for one LoadAsset, whose FinishData callback builds the panel, parents it
 * hidden under Anchor2D, sets its shown and hidden positions and calls its Init. Free detaches the
 * panel and frees both bundles before destroying it.
 */
using System;
using System.Collections;
using UnityEngine;

public class TIDBindMgr 
{
    //自我靜態引用
    public static TIDBindMgr  Self = null;
	
	public MIDBindUI mUI;
	
	//初始化
	public static IEnumerator Init()
	{
		yield return true;
		
		if(Self != null)	yield break;
		
		Self = new TIDBindMgr();
		
		yield return MGameSys.Self.StartCoroutine( GAssetDLoad.LoadAsset( CBundle.IDBind, Self.FinishData ) ); 
	}
	
	public static IEnumerator Free()
	{
		if(Self == null)	yield break;

		yield return true;
		
		Self.mUI.RemoveParent();
		GAltasManger.FreeAltasBundle( Self.mUI.gameObject );
		GAssetDLoad.FreeBundle( CBundle.IDBind );
		//移除
		Self.mUI.Free();

		Self = null;
	}
	
	#region Asset 處理
	IEnumerator FinishData( UnityEngine.Object[] iBundle )
	{
		yield return true;
		
		GameObject aMainObj = Extension.Build( iBundle, "IDBind", "IDBind" );
		
		mUI = aMainObj.AddComponent< MIDBindUI >();
			
		mUI.transform.Translate( 1000, 0, 0 );
		yield return MGameSys.Self.StartCoroutine( GAltasManger.PlugBackAlta( aMainObj ) );
        mUI.transform.Translate( -1000, 0, 0 );

		mUI.gameObject.SetActive( false );
		MGameSys.Self.Anchor2D.AddChild( mUI.gameObject );
		mUI.LocalScale( UnityEngine.Vector3.one );
		// Both positions share z and differ only by 800 units on x. They are set before mUI.Init
		// runs.
		mUI.mOrinPos = new UnityEngine.Vector3( 0, 0, -0.6621998f );
		mUI.HidePos = new UnityEngine.Vector3( 800, 0, -0.6621998f );
		mUI.Init();
	}
	#endregion	
}
