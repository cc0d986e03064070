// Stand-in for NGUI 2's UIInput, the text box. NGUI's camera sends the typed characters to the selected box as
// OnInput(string); here the host's `type PATH TEXT` line does. The text shows in the box's label.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	// Answers the character to add, or '\0' to drop it.
	public delegate char Validator(string iText, char iChar);

	static UIInput sSelected;

	public UILabel label;
	public int maxChars;
	public Validator validator;
	string mText = "";

	public string text { get { return mText; } set { mText = value ?? ""; UpdateLabel(); } }

	// One box at a time has the keyboard, as NGUI's selected object.
	public bool selected
	{
		get { return sSelected == this; }
		set { if (value) sSelected = this; else if (sSelected == this) sSelected = null; }
	}

	void OnPress(bool iPressed) { if (iPressed) selected = true; }

	// Each typed character goes through the validator, up to maxChars (0: no limit); '\b' deletes the last one.
	void OnInput(string iInput)
	{
		if (!enabled) return;
		selected = true;
		string aText = mText;
		foreach (char aChar in iInput)
		{
			if (aChar == '\b')
			{
				if (aText.Length > 0) aText = aText.Substring(0, aText.Length - 1);
				continue;
			}
			char aNext = validator != null ? validator(aText, aChar) : aChar;
			if (aNext != '\0' && (maxChars <= 0 || aText.Length < maxChars)) aText += aNext;
		}
		text = aText;
	}

	void UpdateLabel()
	{
		if (label == null) label = GetComponentInChildren<UILabel>();
		if (label != null) label.text = mText;
	}
}
