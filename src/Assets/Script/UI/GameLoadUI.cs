/*
 * Fills the game-load panel's labels Word_1, Word_3 and Word_4 with UI strings 200309 to 200311 at
 * Init, and destroys the panel's whole GameObject on Free.
 */
using UnityEngine;


public class MGameLoadUI : MonoBehaviour
{
	public void Init() 
    { 
        TextMesh lWord_1 = this.GetComponent<TextMesh>( "Word_1" );
		TDynamicTextManager.Self.AddFont( lWord_1 );
		lWord_1.text = TUITextManager.Self.GetUIText( 200309 );	
		
        TextMesh lWord_3 = this.GetComponent<TextMesh>( "Word_3" );
		TDynamicTextManager.Self.AddFont( lWord_3 );
		lWord_3.text = TUITextManager.Self.GetUIText( 200310 );	
		
        TextMesh lWord_4 = this.GetComponent<TextMesh>( "Word_4" );
		TDynamicTextManager.Self.AddFont( lWord_4 );
		lWord_4.text = TUITextManager.Self.GetUIText( 200311 );	
    }

	public void Free()
	{
		MonoBehaviour.Destroy( this.gameObject );
    }
}
