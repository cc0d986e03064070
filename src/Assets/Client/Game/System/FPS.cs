using UnityEngine;

/// <summary>
/// 顯示每秒幀數(FPS預製物上)
/// </summary>
public class FPS : MonoBehaviour
{
	public float mFPS;
	private int mFrames;
	private float mPass;

	void Update()
	{
		mFrames++;
		mPass += Time.deltaTime;
		if (mPass < 0.5f) return;
		mFPS = mFrames / mPass;
		mFrames = 0;
		mPass = 0f;
		GetComponent<TextMesh>().text = "FPS " + mFPS.ToString("0.0");
	}
}
