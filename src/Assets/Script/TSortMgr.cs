using System.Collections.Generic;

/// <summary>
/// 依ID排序的資料表: 以二分搜尋找資料
/// </summary>
public class TSortMgr<T>
{
	private List<int> mIDList = new List<int>();
	private List<T> mDataList = new List<T>();

	public int Count
	{
		get { return mIDList.Count; }
	}

	// 加入資料, 回傳排序後的位置, ID重複回傳-1
	public int Add(int iID, T iData)
	{
		int aIdx = mIDList.BinarySearch(iID);
		if (aIdx >= 0) return -1;
		aIdx = ~aIdx;
		mIDList.Insert(aIdx, iID);
		mDataList.Insert(aIdx, iData);
		return aIdx;
	}

	// 找ID的位置, 找不到回傳-1
	public int SerchListIndex(int iID)
	{
		int aIdx = mIDList.BinarySearch(iID);
		return aIdx >= 0 ? aIdx : -1;
	}

	public bool IsHave(int iID)
	{
		return mIDList.BinarySearch(iID) >= 0;
	}

	public T FindData(int iID)
	{
		int aIdx = mIDList.BinarySearch(iID);
		return aIdx >= 0 ? mDataList[aIdx] : default(T);
	}

	// 依排序位置取資料
	public T Items(int iIdx)
	{
		return mDataList[iIdx];
	}
}
