/*
 * Loads three UI screens from asset bundles into one shared instance and later tears them down.
 * Init creates the instance, then loads the GameLoad, InstallMode and LoadInfo bundles one after
 * another. Each load hands its objects to a callback that builds the screen, attaches it hidden
 * under the 2D anchor and initialises it. Free releases each screen in the same order and clears
 * the instance.
 */
using System;
using System.Collections;
using UnityEngine;



public class TFTPUIMgr 
{
    //自我靜態引用
    public static TFTPUIMgr  Self = null;

	//GameLoad
	public MGameLoadUI mGameLoadUI;
	public MInstallModeUI mInstallModeUI;
	public MLoadInfoUI mLoadInfoUI;
	
	//初始化
	public static IEnumerator Init()
	{
		yield return true;
		
		// A second Init while an instance exists does nothing, so the bundles are loaded only
		// once.
		if(Self != null)	yield break;
		
		Self = new TFTPUIMgr();
		
		// Each load is awaited before the next starts, so the three screens are always built in
		// this fixed order.
		yield return MGameSys.Self.StartCoroutine( GAssetDLoad.LoadAsset( CBundle.GameLoad, Self.FinishData ) );
		yield return MGameSys.Self.StartCoroutine( GAssetDLoad.LoadAsset( CBundle.InstallMode, Self.InstallModeFinishData ) );			
		yield return MGameSys.Self.StartCoroutine( GAssetDLoad.LoadAsset( CBundle.LoadInfo, Self.LoadInfoFinishData ) );						
	}
	
	public static IEnumerator Free()
	{
		if(Self == null)	yield break;

		yield return true;
		
		// Free expects Init to have built all three screens; each one is detached, has its atlas
		// and bundle released, and then has its own Free called.
		Self.mGameLoadUI.RemoveParent();
		GAltasManger.FreeAltasBundle( Self.mGameLoadUI.gameObject );
		GAssetDLoad.FreeBundle( CBundle.GameLoad );
		//移除
		Self.mGameLoadUI.Free();
		
		Self.mInstallModeUI.RemoveParent();
		GAltasManger.FreeAltasBundle( Self.mInstallModeUI.gameObject );
		GAssetDLoad.FreeBundle( CBundle.InstallMode );
		Self.mInstallModeUI.Free();
		
		Self.mLoadInfoUI.RemoveParent();
		GAltasManger.FreeAltasBundle( Self.mLoadInfoUI.gameObject );
		GAssetDLoad.FreeBundle( CBundle.LoadInfo );
		Self.mLoadInfoUI.Free();

		Self = null;
	}
	
	#region Asset 處理
	IEnumerator FinishData( UnityEngine.Object[] iBundle )
	{
		yield return true;
		
		GameObject aMainObj = Extension.Build( iBundle, "GameLoad", "GameLoad" );
		
		mGameLoadUI = aMainObj.AddComponent< MGameLoadUI >();
			
		// The object is shifted 1000 units along x while the atlas coroutine runs and shifted back
		// by the same amount afterwards, so its final position is unchanged.
		mGameLoadUI.transform.Translate( 1000, 0, 0 );
		yield return MGameSys.Self.StartCoroutine( GAltasManger.PlugBackAlta( aMainObj ) );
        mGameLoadUI.transform.Translate( -1000, 0, 0 );

		// Screens start inactive; here they are only parented, scaled to one and initialised, and
		// they are shown elsewhere.
		mGameLoadUI.gameObject.SetActive( false );
		MGameSys.Self.Anchor2D.AddChild( mGameLoadUI.gameObject );
		mGameLoadUI.LocalScale( UnityEngine.Vector3.one );
		mGameLoadUI.Init();
	}
	
	/// <summary>
	/// Same steps as FinishData, for the InstallMode bundle.
	/// </summary>
	IEnumerator InstallModeFinishData( UnityEngine.Object[] iBundle )
	{
		yield return true;
		
		GameObject aMainObj = Extension.Build( iBundle, "InstallMode", "InstallMode" );
		
		mInstallModeUI = aMainObj.AddComponent< MInstallModeUI >();
			
		mInstallModeUI.transform.Translate( 1000, 0, 0 );
		yield return MGameSys.Self.StartCoroutine( GAltasManger.PlugBackAlta( aMainObj ) );
        mInstallModeUI.transform.Translate( -1000, 0, 0 );

		mInstallModeUI.gameObject.SetActive( false );
		MGameSys.Self.Anchor2D.AddChild( mInstallModeUI.gameObject );
		mInstallModeUI.LocalScale( UnityEngine.Vector3.one );
		mInstallModeUI.Init();
	}
	
	/// <summary>
	/// Same steps as FinishData, for the LoadInfo bundle.
	/// </summary>
	IEnumerator LoadInfoFinishData( UnityEngine.Object[] iBundle )
	{
		yield return true;
		
		GameObject aMainObj = Extension.Build( iBundle, "LoadInfo", "LoadInfo" );
		
		mLoadInfoUI = aMainObj.AddComponent< MLoadInfoUI >();
			
		mLoadInfoUI.transform.Translate( 1000, 0, 0 );
		yield return MGameSys.Self.StartCoroutine( GAltasManger.PlugBackAlta( aMainObj ) );
        mLoadInfoUI.transform.Translate( -1000, 0, 0 );

		mLoadInfoUI.gameObject.SetActive( false );
		MGameSys.Self.Anchor2D.AddChild( mLoadInfoUI.gameObject );
		mLoadInfoUI.LocalScale( UnityEngine.Vector3.one );
		mLoadInfoUI.Init();
	}
	#endregion
}
