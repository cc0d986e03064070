using UnityEngine;

/// <summary>
/// 觸控平面: 點到UI以外的地方時通知
/// </summary>
public class MTouchOutMgr : MonoBehaviour
{
	public GameObject mPlane;
	public TOnEvent mOnTouchOut;

	public void Init(string iPath)
	{
		mPlane = GameObject.Find(iPath);
		UIEventListener.Get(mPlane).onClick = TouchOut;
	}

	void TouchOut(GameObject iObj)
	{
		if (mOnTouchOut != null) mOnTouchOut();
	}
}
