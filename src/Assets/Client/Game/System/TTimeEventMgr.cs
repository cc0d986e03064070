using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 計時事件管理: 時間到時執行事件 (一次/循環/指定次數)
/// </summary>
public class TTimeEventMgr
{
	public static TTimeEventMgr Self;

	class TTimeEvent
	{
		public int ID;
		public ETimeEvtMode Mode;
		public float Time;      // 間隔秒數
		public float Pass;      // 已經過秒數
		public int Count;       // 剩餘次數(Count模式)
		public TOnEvent OnEvent;
	}

	private List<TTimeEvent> mEventList = new List<TTimeEvent>();
	private int mNextID;

	public TTimeEventMgr()
	{
		Self = this;
	}

	// 加入事件, 回傳事件編號
	public int Add(float iTime, ETimeEvtMode iMode, int iCount, TOnEvent iOnEvent)
	{
		TTimeEvent aEvt = new TTimeEvent();
		aEvt.ID = mNextID++;
		aEvt.Mode = iMode;
		aEvt.Time = iTime;
		aEvt.Count = iCount;
		aEvt.OnEvent = iOnEvent;
		mEventList.Add(aEvt);
		return aEvt.ID;
	}

	public void Update()
	{
		foreach (TTimeEvent aEvt in mEventList.ToArray())
		{
			if (aEvt.Mode == ETimeEvtMode.No) continue;
			aEvt.Pass += UnityEngine.Time.deltaTime;
			if (aEvt.Pass < aEvt.Time) continue;
			aEvt.Pass -= aEvt.Time;
			if (aEvt.Mode == ETimeEvtMode.One || (aEvt.Mode == ETimeEvtMode.Count && --aEvt.Count <= 0))
				mEventList.Remove(aEvt);
			if (aEvt.OnEvent != null) aEvt.OnEvent();
		}
	}

	// 移除事件, 編號設為-1
	public void Remove(ref int iEvtID)
	{
		int aID = iEvtID;
		mEventList.RemoveAll(aEvt => aEvt.ID == aID);
		iEvtID = -1;
	}

	public void Clear()
	{
		mEventList.Clear();
	}
}
