/*
 * Shows one puzzle tile and animates it. Its element type is read live from the shared
 * Puzzle.Self.mElement grid at mRange. MoveRange moves its index and element to an empty cell in
 * the shared grids, where 255 marks a free index slot. The coroutines then slide or fade the
 * transform and sprite, one yield per frame value from FunMono sequences, driven by the caller.
 */
using UnityEngine;
using System.Collections;
 
public class PuzzleElement : MonoBehaviour
{
	public enum eState
	{
		Normal  = 0,
		Combo   = 1,
		Hited   = 2,
	}
	public eState  _mState;

	public int		mIndex;
	public sRange 	mRange;
	public UISprite mPic;

	/// <summary>
	/// The base scale, restored after the disappear animations.
	/// </summary>
	private Vector3 cOrigScale = new Vector3(110.0f,110.0f,1.0f);
	

	/// <summary>
	/// Write-only; reads go through _mState.
	/// </summary>
	public eState mState
	{
		set
		{
			_mState = value;
		}
	}
	
	public ePuzzleElement mElement
	{ 
		get
		{
			return Puzzle.Self.mElement[mRange.mCol, mRange.mRow];
		}
	
	}	
 
	void Awake()
	{
		mPic = GetComponentInChildren<UISprite>();
		transform.parent        = Puzzle.Self.mEle_Frame.gameObject.transform;
		transform.localPosition = GetRowColPos();
		transform.localScale    = cOrigScale;
		transform.localEulerAngles   = new Vector3(0.0f,0.0f,0.0f);
		
		// SiegePvE and PvP swap in a loaded atlas; other modes keep the prefab's atlas.
		switch(MMapChanSys.Self.mMode)
		{
			case ePuzzleMode.SiegePvE:
			case ePuzzleMode.PvP:
				GameObject pvpele = Resources.Load("Puzzle/EleType/Stone1") as GameObject;
				mPic.atlas = pvpele.GetComponent<UIAtlas>();
				break;
		}		

		mState = eState.Normal;

		
	}	
	
 
	public void UpdateCursor()
	{
	}

	/// <summary>
	/// Returns at once if already in place; otherwise it yields once per interpolated position, so
	/// the caller paces the slide.
	/// </summary>
	public IEnumerator MoveCorrectPos(float aTime)
	{
		Vector3 aDestPos = GetRowColPos();
		if ( aDestPos == transform.localPosition ) 
			yield break;
			
		foreach(Vector3 aPos in FunMono.Line(transform.localPosition, aDestPos, aTime))
		{
			transform.localPosition = aPos;
			yield return true;
		}
	}
	
	public IEnumerator MoveSemiCircle(float aTime)
	{
		Vector3 aDestPos = GetRowColPos();
		if ( aDestPos == transform.localPosition ) 
			yield break;

		foreach(Vector3 aPos in FunMono.SemiCircle(transform.localPosition, aDestPos, aTime))
		{
			transform.localPosition = aPos;
			yield return true;
		}

		yield break;
	}


	public IEnumerator GoScaleDisapper()
	{
		// Dividing by sin 45° makes a factor of sin 45° give exactly 110, so the start of the
		// curve matches the resting scale.
		Vector3 aOrigScale = cOrigScale*(1/Mathf.Sin(45*Mathf.Deg2Rad));
		
		foreach(float aScale in FunMono.Sin( 45, 180,Puzzle.Self.mElementDisappearTime))
		{			
			transform.localScale = aOrigScale*aScale;
			yield return true;
		}	
		// Snaps to the grid position and restores the scale before hiding, so the tile is ready
		// for reuse.
		UpdatePos();
		transform.localScale = cOrigScale;
		mState = eState.Normal;
		mPic.enabled = false;
		yield return false;
	}	
 
	public IEnumerator GoDisappear()
	{
		mState = eState.Combo;
		foreach(int aAlpha in FunMono.Line(255, 0, Puzzle.Self.mElementDisappearTime))
		{			
			// Maps alpha from 255 down to 0 onto the sprite's 0–1 range.
			mPic.alpha = aAlpha/255.0f;
			 
			yield return true;
		}
		UpdatePos();
		// Resets to opaque so the tile is not transparent when it is enabled again.
		mPic.color = new Color(1,1,1,1);
		mState     = eState.Normal;
		mPic.enabled = false;
		yield return false;

	}


 
	/// <summary>
	/// Example: a tile at (2,3) moving to an empty (2,4) copies its index and element there, sets
	/// (2,3) to 255/None, and updates mRange; an occupied target returns false with nothing
	/// changed. The transform is not moved.
	/// </summary>
	public bool MoveRange( int aCol,int aRow )
	{				
		if ( Puzzle.Self.mIndexMap[aCol,aRow] != 255 ) 
			return false;;

		Puzzle.Self.mIndexMap[aCol,aRow] = Puzzle.Self.mIndexMap[mRange.mCol,mRange.mRow];
		Puzzle.Self.mElement[aCol,aRow]  = Puzzle.Self.mElement[mRange.mCol,mRange.mRow];

		Puzzle.Self.mIndexMap[mRange.mCol,mRange.mRow] = 255;
		Puzzle.Self.mElement[mRange.mCol,mRange.mRow]  = ePuzzleElement.None;
		
		mRange.mCol = aCol;
		mRange.mRow = aRow;

		return true;
	}

	
	public void UpdatePos()
	{
		transform.localPosition = GetRowColPos();
	}
	
	public void UpdateElement()
	{
		mPic.enabled    = ( mElement != ePuzzleElement.None ) ;
		// NewEleName is used in the Japan build or when mPVPKind is 2 or 3, and EleName otherwise,
		// both indexed by the element's enum value.
		if (DefineCenter.sIsJapan)
		{
			mPic.spriteName = PuzzleConst.NewEleName[(int)mElement];
		}
		else
        {
			if (GManData.mPVPKind == 2 || GManData.mPVPKind == 3)
			{
				mPic.spriteName = PuzzleConst.NewEleName[(int)mElement];
			}
			else
			{
				mPic.spriteName = PuzzleConst.EleName[(int)mElement];
			}
		}
	}
	
	private Vector3 GetRowColPos()
	{
		Vector3 aPos;
		// Both branches give the same position, with z at -0.5.
		if (MMapChanSys.Self.mMode == ePuzzleMode.NewHand)
		{
			aPos = PuzzleConst.OrigPos + new Vector3(PuzzleConst.RowLen*mRange.mCol,-PuzzleConst.ColLen*(mRange.mRow-5),-0.5f);
		}
		else
		{
			aPos = PuzzleConst.OrigPos + new Vector3(PuzzleConst.RowLen*mRange.mCol,-PuzzleConst.ColLen*(mRange.mRow-5),-0.5f);
		}
	
	
		return aPos;
	}
	
	

}
