/*
 * Tracks the countdown to the next energy point, which regenerates one point every five minutes
 * based on elapsed wall-clock time. While the socket is connected, Update sends a connection check
 * about every ten seconds. Its other work waits until Init has been called. After that, each frame
 * Update runs the 4 o'clock and midnight resets, credits any energy earned since the last frame
 * through SetEngery, and holds the countdown at the full interval while energy is at its maximum.
 */
using System;

public class TEngeryTime
{
    /// <summary>
    /// Minutes between energy points; the countdown is held at this value while energy is full.
    /// </summary>
    private const int cMin = 5;
    private DateTime mSystemTime; // 記錄時間用
    public TimeSpan mNowShowTime; // 距離下次加點數時間
    private TimeSpan mLimitTime; // 記錄體力已經滿了
    /// <summary>
    /// Set by Init; until then Update only sends the connection check.
    /// </summary>
    private bool mIsStart;       // 開始計時
    /// <summary>
    /// Set on every forward time step, so a backward clock jump requests player data only once.
    /// </summary>
    private bool mIsSendFlag;
    private float mTimeCount;
    /// <summary>
    /// Latch so the 4 o'clock reset runs once per window rather than every frame.
    /// </summary>
    private bool mIs4Clock;
    private bool mIs12Clock;

    public TEngeryTime()
    {
        this.mIs4Clock = false;
        this.mIs12Clock = false;
        this.mIsStart = false;
        this.mIsSendFlag = false;
        this.mSystemTime = System.DateTime.Now;
        this.mNowShowTime = new System.TimeSpan(0, cMin, 0);
        this.mLimitTime = new System.TimeSpan(0, cMin, 0);
    }

    /// <summary>
    /// iSec is the seconds left until the next point, counted from the current time.
    /// </summary>
    public void Init(int iSec)
    {
        this.mNowShowTime = new TimeSpan(0, 0, iSec);
        this.mIsStart = true;
        this.mSystemTime = System.DateTime.Now;
    }

    public void Update()
    {
        if (!GSocketMsg.sIsConnect) return;
        this.mTimeCount += UnityEngine.Time.deltaTime;
        if (this.mTimeCount > 10)
        {
            this.mTimeCount = 0;
            GMsgCommon.Send_ConnectCheck_Msg();
        }
        if (!this.mIsStart) return;
        GManData.mSeverTime.AddSeconds(UnityEngine.Time.deltaTime);
        Clock4Process();
        Clock12Process();
        if (GManData.mPlayer.Energy >= GManData.mPlayer.MaxEnergy)
        {
            this.mSystemTime = System.DateTime.Now;
            this.mNowShowTime = this.mLimitTime;
            return;
        }

        //目前跟系統相比差異時間  -----------------------------------------------------------------
        TimeSpan mSubtractTime = System.DateTime.Now.Subtract(this.mSystemTime);

        // A negative difference means the device clock moved backwards, so the reference time is
        // reset and no energy is granted.
        if (mSubtractTime.TotalSeconds < 0)
        {
            this.mSystemTime = System.DateTime.Now;
            if (this.mIsSendFlag)
            {
                this.mIsSendFlag = false;
                GMsgCommon.Send_GetPlayerData_Msg(2);   // 因為應該是改時間，跟去校正時間
            }
        }
        else
        {
            this.mIsSendFlag = true;
            //校正下一次回復體力時間的長度
            this.mNowShowTime -= mSubtractTime;
            // 記錄時間
            this.mSystemTime = System.DateTime.Now;
            // 判斷能否補體力
            if (this.mNowShowTime.TotalSeconds <= 0)
            {
                // One point for reaching zero, plus one for each further full interval; at -7
                // minutes, -(-7/5)+1 = 2.
                int addE = -((int)this.mNowShowTime.TotalMinutes / cMin) + 1;

                SetEngery(GManData.mPlayer.Energy + addE);
                // 下一次回體力時間
                int iSec = 300 + ((int)this.mNowShowTime.TotalSeconds % 300);
                // Carries the leftover time into the next countdown; at -420 seconds, 300 + (-420
                // % 300) = 180.
                this.mNowShowTime = new System.TimeSpan(0, 0, iSec);
            }
        }
        
    }

    public void SetEngery(int iValue)
    {
        // Totals above the maximum are clamped, so surplus points are lost.
        if (iValue > GManData.mPlayer.MaxEnergy)
        {
            GManData.mPlayer.Energy = GManData.mPlayer.MaxEnergy;
        }
        else
        {
            GManData.mPlayer.Energy = (byte)iValue;
        }
    }

    private void Clock4Process()
    {
        // Matches server hour 4, minutes 0 to 1; the latch clears once this window has passed.
        if (GManData.mSeverTime.DotNETDateTime.Hour == 4 && GManData.mSeverTime.DotNETDateTime.Minute >= 0 && GManData.mSeverTime.DotNETDateTime.Minute <= 1)
        {
            if (this.mIs4Clock) return;
            this.mIs4Clock = true;
            GManData.Reset4ClockData();
            if (TPVPManager.Self != null && TPVPManager.Self.mUI != null && TPVPManager.Self.mUI.gameObject.activeSelf)
            {
                TPVPManager.Self.mUI.SetChallengeNum();
            }
        }
        else
        {
            if (this.mIs4Clock) this.mIs4Clock = false;
        }
    }
    private void Clock12Process()
    {
        // Same latch scheme for server midnight.
        if (GManData.mSeverTime.DotNETDateTime.Hour == 0 && GManData.mSeverTime.DotNETDateTime.Minute >= 0 && GManData.mSeverTime.DotNETDateTime.Minute <= 1)
        {
            if (this.mIs12Clock) return;
            this.mIs12Clock = true;
            GManData.Reset12ClockData();
        }
        else
        {
            if (this.mIs12Clock) this.mIs12Clock = false;
        }
    }
}
