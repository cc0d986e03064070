/*
 * Holds a tip label field; its Unity message handlers are empty.
 */
using UnityEngine;

public class PuzzleTipUI : MonoBehaviour {
	public UILabel mTipContent;
	void Start () {
	}
	
	void Update () {
	}

    void OnClick()
    {
    }
}
