/*
 * Loading info panel. Init sets two fixed labels from UI strings 200287 and 200288 and starts both
 * counters at "0/0" in black. Show activates the panel and replaces both counters.
 */
using UnityEngine;

public class MLoadInfoUI : MonoBehaviour
{
	TextMesh mCountText;
	TextMesh mMBText;
	
	public void Init()
	{
        TextMesh lWord_1 = this.GetComponent<TextMesh>( "Word_1" );
		TDynamicTextManager.Self.AddFont( lWord_1 );
		lWord_1.text = TUITextManager.Self.GetUIText( 200287 );	
		
        TextMesh lWord_2 = this.GetComponent<TextMesh>( "Word_2" );
		TDynamicTextManager.Self.AddFont( lWord_2 );
		lWord_2.text = TUITextManager.Self.GetUIText( 200288 );	
		
        mCountText = this.GetComponent<TextMesh>( "Word_Num_1" );
        mMBText = this.GetComponent<TextMesh>( "Word_Num_2" );
		
		TDynamicTextManager.Self.AddFont( mCountText );
		TDynamicTextManager.Self.AddFont( mMBText );
		
		mCountText.text = "0/0".ToHtmlColor("#000000");
		mMBText.text = "0/0".ToHtmlColor("#000000");
    }

	public void Free()
	{
		MonoBehaviour.Destroy( this.gameObject );
    }
    
    /// <summary>
    /// MB comes first and the count second: iMB goes to Word_Num_2 and iCout to Word_Num_1.
    /// </summary>
    public void Show( string iMB, string iCout) 
    {
		gameObject.SetActive( true );
        mCountText.text = iCout.ToHtmlColor("#000000");
        mMBText.text = iMB.ToHtmlColor("#000000");
    }
}
