/*
 * Two-choice install mode panel. Init fills six labels with UI strings and wires Button_1 and
 * Button_2, through NGUI UIButtonMessage, to BasicEvent and PerfectEvent by name, so those method
 * names must stay. Show activates the panel and stores two callbacks. A click then runs the
 * matching callback.
 */
using UnityEngine;


public class MInstallModeUI : MonoBehaviour
{
	UIButtonMessage mBasicBtn;		
	UIButtonMessage mPerfectBtn;
	
	TOnEvent mBasicBtnEvent;
	TOnEvent mPerfectBtnEvent;

	public void Init()
	{
		TextMesh lInstallBtnWord_1 = this.GetComponent<TextMesh>("Button_1/Word_1");
		TDynamicTextManager.Self.AddFont(lInstallBtnWord_1);
		lInstallBtnWord_1.text = TUITextManager.Self.GetUIText(200226);	
		
		TextMesh lInstallBtnWord_2 = this.GetComponent<TextMesh>("Button_1/Word_2");
		TDynamicTextManager.Self.AddFont(lInstallBtnWord_2);
		lInstallBtnWord_2.text = TUITextManager.Self.GetUIText(200307);	
		
		TextMesh lPerfectBtnWord_1 = this.GetComponent<TextMesh>("Button_2/Word_1");
		TDynamicTextManager.Self.AddFont(lPerfectBtnWord_1);
		lPerfectBtnWord_1.text = TUITextManager.Self.GetUIText(200227);	
		
		TextMesh lPerfectBtnWord_2 = this.GetComponent<TextMesh>("Button_2/Word_2");
		TDynamicTextManager.Self.AddFont(lPerfectBtnWord_2);
		lPerfectBtnWord_2.text = TUITextManager.Self.GetUIText(200306);	
		
		TextMesh lTitle = this.GetComponent<TextMesh>("Title_Word");
		TDynamicTextManager.Self.AddFont(lTitle);
		lTitle.text = TUITextManager.Self.GetUIText(200224);	
		
		TextMesh lMainWord = this.GetComponent<TextMesh>("Main_Word");
		TDynamicTextManager.Self.AddFont(lMainWord);
		lMainWord.text = TUITextManager.Self.GetUIText(200308);	
		
		mBasicBtn = 	this.AddComponent<UIButtonMessage>("Button_1");
		mPerfectBtn =  this.AddComponent<UIButtonMessage>("Button_2");
		
		mBasicBtn.trigger = UIButtonMessage.Trigger.OnClick;
		mBasicBtn.target = gameObject;
		mBasicBtn.functionName = "BasicEvent";
		
		mPerfectBtn.trigger = UIButtonMessage.Trigger.OnClick;
		mPerfectBtn.target = gameObject;
		mPerfectBtn.functionName = "PerfectEvent";
		
	}

	public void Free()
	{
		MonoBehaviour.Destroy(this.gameObject);
	}
	
	/// <summary>
	/// Each call replaces both stored callbacks rather than adding to them. Passing null makes that
	/// button do nothing.
	/// </summary>
	public void Show(TOnEvent iBasicEvent, TOnEvent iPerfect)
	{
		this.gameObject.SetActive(true);
		mPerfectBtnEvent = iPerfect;
		mBasicBtnEvent = iBasicEvent;
	}
	
	/// <summary>
	/// Clicks before the first Show, or with a null callback, are ignored.
	/// </summary>
	void PerfectEvent()
	{
		if(mPerfectBtnEvent != null)	mPerfectBtnEvent();
	}
	
	void BasicEvent()
	{
		if(mBasicBtnEvent != null)	mBasicBtnEvent();
	}
	
}
