/*
 * Makes the object jitter in bursts: after a random wait between mRandomMin and mRandomMax
 * seconds, it shakes for 0.4 to 0.8 seconds, snaps back and waits again. Update runs by mState (0
 * idle, 1 waiting, 2 shaking), so nothing moves until Begin.
 */
using UnityEngine;

public class MObjectShake : MonoBehaviour {

	private float mTimeCount;
	private float mTimeDecide;
	private float mTimeFrame;
	public float mRandomMin;
	public float mRandomMax;
	public float mShakeMin;
	public float mShakeMax;

	private int mState;

	private Vector3 mOriginalPos;

	// Use this for initialization
	void Awake () {
		mTimeCount = 0;
		mTimeDecide = 0;

		mOriginalPos = transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {

		switch (mState) {
		case 0:
			break;
		case 1:
			DoState_1();
			break;
		case 2:
			DoState_2();
			break;
		}
	}

	public void Reset() {
		mState = 0;
		mTimeCount = 0;
		mTimeDecide = Random.Range(mRandomMin, mRandomMax);
		mTimeFrame = 0;
	}

	public void Begin() {
		Reset ();
		mState = 1;
	}

	public void Stop() {
		if (mState == 2) {
			transform.localPosition = mOriginalPos;
		}
		mState = 0;
	}

	void DoState_1() {
		mTimeCount += Time.deltaTime;
		if (mTimeCount > mTimeDecide)
		{
			// Saves the rest position when shaking starts, so later restores use it rather than
			// the Awake position.
			mOriginalPos = transform.localPosition;
			mState = 2;
			mTimeCount = 0;
			mTimeDecide = Random.Range(0.4f, 0.8f);
		}
	}

	void DoState_2() 
	{
		mTimeCount += Time.deltaTime;
		if (mTimeCount > mTimeDecide)
		{
			transform.localPosition = mOriginalPos;
			Begin ();
		} else
		{
			mTimeFrame += Time.deltaTime;
			if (mTimeFrame < 0.05f) {
				return;
			}

			// Offsets change at most every 0.05 seconds, and leftover time carries over: 0.07
			// leaves 0.02.
			mTimeFrame -= 0.05f;

			// Offsets start from the rest position each time, so they never add up.
			Vector3 pos = mOriginalPos;
			pos.x += Random.Range(mShakeMin, mShakeMax);
			pos.y += Random.Range(mShakeMin, mShakeMax);
			pos.z += Random.Range(mShakeMin, mShakeMax);
			transform.localPosition = pos;
		}
	}

}
