/*
 * Four byte fields; GetSum adds mEle and mBigEle as ints, so 255 + 255 gives 510.
 */
using UnityEngine;

public struct sAddEleData
{
	public byte mEle;
	public byte mBigEle;
	public byte mSmallCamp;
	public byte mCamp;
	
	public int GetSum()
	{
		return mEle + mBigEle;
	}
}
