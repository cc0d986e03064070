// Stand-in for the cutscene plug-in's component (a camera-and-actor timeline on the object). Nothing is shown:
// Play() starts the timeline, `playing` stays true until GetTotalTime() seconds of game time have passed,
// Rewind() stops it and goes back to its start. The cutscene prefabs are blank placeholders here, so every
// cutscene is `length` = 2 seconds long.
using UnityEngine;

public class Cutscene : MonoBehaviour
{
	public bool playing;
	public float length = 2f;
	float mTime;

	public float GetTotalTime() { return length; }

	public void Play() { playing = true; }

	public void Rewind() { playing = false; mTime = 0f; }

	void Update()
	{
		if (!playing) return;
		mTime += Time.deltaTime;
		if (mTime >= length) { mTime = length; playing = false; }
	}
}
