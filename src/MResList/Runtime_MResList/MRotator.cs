using UnityEngine;

public class MRotator : MonoBehaviour {

	public bool mLoop;

	/// <summary>
	/// Starting rotation angle. Stored in Euler angles to allow transitions past 360 degrees.
	/// </summary>
	
	public Vector3 mFrom;

	/// <summary>
	/// Ending rotation angle. Stored in Euler angles to allow transitions past 360 degrees.
	/// </summary>
	
	public Vector3 mTo;

	/// <summary>
	/// Duration of the animation in seconds.
	/// </summary>
	
	public float mDuration;


	float mElapsedTime;

	public void Begin() {
		transform.localRotation = Quaternion.Euler(mFrom);
		mElapsedTime = 0;

		if (mDuration <= 0) {
			transform.localRotation = Quaternion.Euler(mTo);
			return;
		}
		
		enabled = true;
	}

	void Awake() {
		enabled = false;
	}

	void Update() {
		float factor = mElapsedTime / mDuration;

		if (factor >= 1f) {
			if (mLoop) {
				mElapsedTime -= mDuration;
			} else {
				transform.localRotation = Quaternion.Euler(mTo);
				enabled = false;
				return;
			}
		}

		Vector3 v = (mTo - mFrom) * factor + mFrom;

		transform.localRotation = Quaternion.Euler(v);

		mElapsedTime += Time.deltaTime;
	}
}
