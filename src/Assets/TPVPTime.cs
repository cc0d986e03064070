/*
 * Keeps the PVP cooldown and award countdown in static fields and pushes them to the PVP and main
 * screens. Update does nothing while disconnected. Otherwise it recomputes the award seconds from
 * the server clock, ticks or resets the cooldown, and hands both values to the Set methods. Those
 * methods write only to UI that exists and is active.
 */
using UnityEngine;

public class TPVPTime
{
    public static float mCDSecond;                  //CD時間
    public static System.DateTime mPVPAwardTime;    //結算時間

    public static bool bNextAwardTimeZero;          //看結算時間是否為0
    public static double mAwardSec;                 //結算時間秒

    public static bool bCDTimeZero;                 //CD時間是否為0

    public TPVPTime()
    {
        bNextAwardTimeZero = false;
        bCDTimeZero = false;
    }

    public void Init(int iSec)
    {
        
    }

    public void Update()
    {
        if (!GSocketMsg.sIsConnect) return;

        // Recomputed from the server clock on each call, so the deltaTime subtraction below
        // changes only the value shown in this call.
        mAwardSec = (mPVPAwardTime - GManData.mSeverTime.DotNETDateTime).TotalSeconds;

        if (mAwardSec > 0)
        {
            bNextAwardTimeZero = false;
            mAwardSec -= Time.deltaTime;
        }
        else
        {
            bNextAwardTimeZero = true;
            mAwardSec = 0;
        }

        SetPVPAwardTime(mAwardSec);

        //CD時間
        if (GetChallengeNum() <= 0)
        {
            // With no challenges left, the cooldown is held at 600 seconds and does not count
            // down.
            mCDSecond = 600;
            bCDTimeZero = false;
        }
        else if (mCDSecond > 0)
        {
            bCDTimeZero = false;
            mCDSecond -= Time.deltaTime;
        }
        else if (mCDSecond <= 0)
        {
            mCDSecond = 0;
            bCDTimeZero = true;
        }

        SetPVPCDTime(mCDSecond);
    }

    void SetPVPAwardTime(double iAwardSec)
    {
        if (TPVPManager.Self != null && TPVPManager.Self.mUI != null && TPVPManager.Self.mUI.gameObject.activeSelf
            && TPVPManager.Self.mUI.mChallengeCDTime != null)
        {
            TPVPManager.Self.mUI.SetAwardTime(iAwardSec);
        }
    }

    void SetPVPCDTime(float iCDSecond)
    {
        // For example, 125.7 seconds gives aSec 5 and aMin 2.
        byte aSec = (byte)(iCDSecond % 60);
        byte aMin = (byte)(iCDSecond / 60);

        if(TPVPManager.Self != null && TPVPManager.Self.mUI != null && TPVPManager.Self.mUI.gameObject.activeSelf
            && TPVPManager.Self.mUI.mChallengeCDTime != null)
        {
            TPVPManager.Self.mUI.SetCDTime(aMin, aSec);
        }

        if (TMainUIManger.Self != null && TMainUIManger.Self.mUI != null && TMainUIManger.Self.mUI.gameObject.activeSelf
            && TMainUIManger.Self.mUI.mPVPBtnEvent.gameObject.activeSelf)
        {
            TMainUIManger.Self.mUI.SetPVPCDTime(aMin, aSec);
        }
    }

    public static int GetChallengeNum()
    {
        // The cap is 15 at VIP 0, 20 at VIP 1 or 2, and 30 from VIP 3 up. For example, VIP 2 with
        // 18 used leaves 2.
        if (GManData.mPlayer.KeepData.VIP == 0) return 15 - GManData.mChallengeNum;
        else if (GManData.mPlayer.KeepData.VIP > 0 && GManData.mPlayer.KeepData.VIP < 3) return 20 - GManData.mChallengeNum;
        else return 30 - GManData.mChallengeNum;
    }
}
