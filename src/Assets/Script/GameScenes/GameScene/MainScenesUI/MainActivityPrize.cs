/*
 * Drives a countdown for the activity gift button on the main menu and the novice teaching screen,
 * and Update is called once per frame. Before the login gift is marked, it treats mActTime as
 * hours of the day and shows the button only inside the 11.5–13 and 19.5–21 windows. After the
 * gift is marked, it counts mSecond down to zero. Both paths pass seconds to SetActivityTime, and
 * bTimeZero reports that the countdown has reached zero.
 */
using UnityEngine ;

public class TActivityGiftTime
{
    static public bool bTimeZero ;
    static public float mActSec ;
    /// <summary>
    /// Fractional hour of day that only Update advances; for example, 19.5 is inside the evening
    /// window.
    /// </summary>
    static public float mActTime ;
    static public bool bKiss = false ;
    public static double mSecond = 0 ;

    public TActivityGiftTime()
    {
    }

    public void Init( int iSec )
    {
        
    }

    public void Update()
    {
        // Nothing advances while the socket is disconnected, and that includes mActTime.
        if ( GSocketMsg.sIsConnect == false )
            return;

        if ( GManData.mPlayer.KeepData.LoginGiftMark==0 )
        {
            if (( mActTime >= 11.5f && mActTime <= 13f )||(mActTime >= 19.5f && mActTime <= 21f))
            {
                if ( mActTime >= 11.5f && mActTime <= 12f )
                {
                    // Seconds left until the hour: at 11.75 this is 0.25 * 3600 = 900.
                    mActSec = (12 - mActTime) * 3600 ;
                    bTimeZero = false ;
                }else if (mActTime >= 19.5f && mActTime <= 20f)
                {
                    mActSec = (20 - mActTime) * 3600 ;
                    bTimeZero = false ;
                }else
                {
                    // From 12 to 13 or 20 to 21 the button stays shown with the countdown held at
                    // zero.
                    mActSec = 0 ;
                    bTimeZero = true ;
                }
                SetActivityTime( mActSec ) ;
                ShowActivityBtn( true ) ;
            }
            else
            {
                ShowActivityBtn( false ) ;                           
            }
            // Runs on every frame of this branch, inside the window or not, and converts frame
            // seconds into hours.
            mActTime += Time.deltaTime / 3600 ;
        }
        else
        {
            if ( mSecond  >  0 )
            {
                mSecond -= Time.deltaTime ;
            }
            if ( mSecond <= 0 )
            {
                mSecond  = 0 ;
                bTimeZero = true;
            }
            SetActivityTime( mSecond ) ;
        }
    }

    void SetActivityTime( double iSecond )
    {
        if ( bKiss  )
            return ;

        byte aSec ;
        byte aMin ;
        // 900 seconds gives 15 minutes and 0 seconds, and each part is cast to a byte.
        aSec = ( byte ) ( iSecond % 60 ) ;
        aMin = ( byte ) ( iSecond / 60 ) ;
        if ( TMainUIManger.Self != null && TMainUIManger.Self.mUI != null && 
             TMainUIManger.Self.mUI.gameObject.activeSelf == true )
        {
            if ( TMainUIManger.Self.mUI.mActivityGiftBtnEvent != null )
            {
                TMainUIManger.Self.mUI.SetActivityGiftTime( aMin , aSec ) ;
            }
        }

        if ( TNoviceTeachManager.Self != null && TNoviceTeachManager.Self.mUI != null &&
            TNoviceTeachManager.Self.mUI.gameObject.activeSelf == true )
        {
            if ( TNoviceTeachManager.Self.mUI.mTeachText != null )
            {
                TNoviceTeachManager.Self.mUI.SetActivityGiftTime( aMin , aSec );
            }
        }
    }

    void ShowActivityBtn( bool iShow )
    {
        if ( TMainUIManger.Self != null && TMainUIManger.Self.mUI != null && TMainUIManger.Self.mUI.gameObject.activeSelf == true )
        {
            if ( TMainUIManger.Self.mUI.mPVPBtnEvent.gameObject.activeSelf == true )
            {
                // ShowActivityGiftBtn is called only while the PVP button is visible and only when
                // the gift button's active state differs from iShow.
                if ( TMainUIManger.Self.mUI.mActivityGiftBtnEvent.gameObject.activeSelf == iShow )
                {
                    return ;
                }
                TMainUIManger.Self.mUI.ShowActivityGiftBtn() ;
            }
        }
    }
    
}
//-------------------------------------------------------------------------
