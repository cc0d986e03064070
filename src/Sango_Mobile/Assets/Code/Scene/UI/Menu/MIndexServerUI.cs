/*
 * Index-server panel whose Init finds the "Word" label and sets fixed text, and whose Free
 * destroys it.
 */
using UnityEngine;

public class MIndexServerUI : MBaseUI
{
	public UILabel mContent;

	public void Init()
	{
		mContent = this.GetComponent<UILabel>("Word");
		mContent.text = "Game update";
	}
	public void Free()
	{
		Object.Destroy(this.gameObject);
	}
}
