/*
 * Keeps a single TMainUIManger in Self that loads the MainMenu asset bundle, builds the MMainUI
 * component from it and tears it down again. Init creates Self and starts the bundle load, and the
 * load's callback MainMenuFinishData builds, parents and initialises mUI. A second Init only
 * re-runs mUI.Init. Free reverses the load and clears Self, so a later Init loads the bundle
 * again. The BackBtn overloads set up the back and right-hand buttons on mUI, and NowUIName maps
 * the lobby state to a title.
 */
using UnityEngine ;
using System.Collections ;
using System.Collections.Generic ;
using System ;

public class TMainUIManger
{
    public static eLobby sLobbyState ;
    public string[] mUINameAy ;
    public MMainUI mUI ;


    public TMainUIManger()
    {
        mUINameAy = new string[]
        {
            string.Empty ,
            "戰場" ,
            "武將"
        };
    }

    #region 類別方法

    /// <summary>
    /// Null until Init runs and again after Free, while mUI stays null until the bundle callback
    /// has finished.
    /// </summary>
    public static TMainUIManger Self = null ;

    //------------------------------------------------------------------------------
    public static IEnumerator Init()
    {
        yield return true ;

        // On re-entry the existing UI and bundle are kept and only the component is
        // re-initialised.
        if ( Self != null )
        {
            Self.mUI.Init() ;
            yield break ;
        }

        Self = new TMainUIManger() ;

        DebugTime.Start() ;
        //上層的圖片抓先抓下來存好
        yield return MGameSys.Self.StartCoroutine
        ( GAssetDLoad.LoadAsset( CBundle.MainMenu , Self.MainMenuFinishData ) ) ;
    }
    //------------------------------------------------------------------------------
    // 刪除這個UI
    public static IEnumerator Free()
    {
        if ( Self == null )
        {
            yield break ;
        }

        yield return true ;

        // Detaches the UI and releases its atlases before freeing the bundle it came from, then
        // frees the component.
        Self.mUI.RemoveParent() ;

        GAltasManger.FreeAltasBundle( Self.mUI.gameObject ) ;

        GAssetDLoad.FreeBundle( CBundle.MainMenu ) ;

        Self.mUI.Free() ;

        // Clearing Self lets the next Init build a fresh instance.
        Self = null ;

    }
    #endregion

    #region 物件方法

    private IEnumerator MainMenuFinishData( UnityEngine.Object[] iBundle )
    {
        yield return true ;

        GameObject aMainObj = iBundle.Build( "MainMenu" , "MainMenu" );
        mUI = aMainObj.AddComponent<MMainUI>() ;

       
        // Atlases are restored before the object is parented and scaled, and Init runs last.
        yield return MGameSys.Self.StartCoroutine( GAltasManger.PlugBackAlta( aMainObj ) );

        MGameSys.Self.Anchor2D.AddChild( mUI.gameObject );

        mUI.LocalScale( Vector3.one );
        mUI.Init() ;
    }
    //------------------------------------------------------------------------------

    public void BackBtn( string iFunctionName , GameObject iTargetObj , string iTitle )
    {
        // Both shorter overloads forward to the full one with zero star, EMK and stage counts, and
        // this one also passes an empty right button with background kind 0.
        BackBtn( iFunctionName , iTargetObj , iTitle ,0 , 0 , 0 , string.Empty , null , string.Empty , 0 ) ;
    }
    //------------------------------------------------------------------------------

    public void BackBtn( string iFunctionName , GameObject iTargetObj , string iTitle , 
                               string iFunctionName2 , GameObject iTargetObj2 , string iTitile2 , int iRightBgKind = 0 )
    {
        BackBtn( iFunctionName , iTargetObj , iTitle , 0 , 0 , 0 , iFunctionName2 , iTargetObj2 , iTitile2 ,iRightBgKind  ) ;
    }
    //------------------------------------------------------------------------------

    /// <summary>
    /// 出現返回按鈕 
    /// </summary>
    /// <param name="iFunctionName">左邊的返回按鈕要執行什麼方法名</param>
    /// <param name="iTargetObj">左邊的返回按鈕要執行的對應物件</param>
    /// <param name="iTitle">左邊的返回按鈕要顯示什麼文字</param>
    /// <param name="iStar">要填入完成的星數</param>
    /// <param name="iEMK">要填入完成的EMK或PK</param>
    /// <param name="iNo">要填入通關關數</param>
    /// <param name="iFunctionName2">右邊的按鈕要執行的方法名</param>
    /// <param name="iTargetObj2">右邊的按鈕要執行的物件</param>
    /// <param name="iTitle2">右邊的按鈕要顯示的文字</param>
    /// <param name="iRightBgKind">右邊的按鈕呈現背景顏色種類</param>
    public void BackBtn( string iFunctionName , GameObject iTargetObj , string iTitle , 
                               int iStar , byte iEMK , int iNo , string iFunctionName2 , GameObject iTargetObj2 , string iTitile2 , int iRightBgKind )
    {
        // On click, the left button sends iFunctionName to iTargetObj.
        mUI.mBackBtnEvent.functionName = iFunctionName ;
        mUI.mBackBtnEvent.target = iTargetObj ;
        mUI.mBackBtnEvent.trigger = UIButtonMessage.Trigger.OnClick ;
        mUI.mBackBtnEvent.SetActiveRecursively(true) ;
        mUI.mTilte.text = iTitle;
         

        mUI.SetRightBtn( iTargetObj2 , iFunctionName2 , iTitile2  ,iRightBgKind) ;
        mUI.ShowBack( iStar , iEMK , iNo ) ;
    }

    public string NowUIName
    {
        get
        {
            // The lobby state's numeric value indexes mUINameAy, so it must be 0, 1 or 2, and 0
            // yields the empty string.
            return mUINameAy[( byte ) sLobbyState ] ;
        }
    }

    #endregion
}


/// <summary>
/// One row of PVP history: the rival's name, the result and when the match happened.
/// </summary>
public struct TPVPHistoryData
{
    public string RivalName ;
    public ePVPResult Result ;
    public TDateTime HisDateTime ;

    public TPVPHistoryData( string iRivalName , ePVPResult iResult , TDateTime iDateTime )
    {
        RivalName = iRivalName ;
        Result = iResult ;
        HisDateTime = iDateTime ;
    }
}
