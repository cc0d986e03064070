using UnityEngine;
using System.Collections;

/// <summary>
/// 攻城準備時拖曳夥伴卡片, 卡片頭像跟著手指移動
/// </summary>
public class PuzzleNpcCursor : MonoBehaviour
{
	private static PuzzleNpcCursor mInstance = null;

	void Awake()
	{
		mInstance = this;
		gameObject.SetActive(false);
	}

	void OnDestroy()
	{
		mInstance = null;
	}

	void Update()
	{
		Vector3 aPos = Puzzle.Self.m2DCamera.ScreenToWorldPoint(Input.mousePosition);
		transform.position = new Vector3(aPos.x, aPos.y, transform.position.z);
	}

	public static void Clear()
	{
		if (mInstance != null)
			mInstance.gameObject.SetActive(false);
	}

	public static IEnumerator Set(int iNpcID)
	{
		if (mInstance == null)
			yield break;
		mInstance.gameObject.SetActive(true);
		yield return mInstance.StartCoroutine(TSoldierPicManager.Self.SetMonterPic(mInstance.gameObject, iNpcID, true, false));
	}
}
