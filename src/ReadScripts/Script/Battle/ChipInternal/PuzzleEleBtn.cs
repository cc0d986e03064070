/*
 * Turns presses and hovers on a grid cell into puzzle drag moves. A press in WaitDrag makes this
 * button the static drag element and switches the puzzle into its drop state. Each hover over
 * another cell adds a move from the current drag cell to the hovered one, then hands the drag to
 * that cell. Release picks the next puzzle state. While the guide mark is unset, drags must follow
 * MNewUserGuide.PuzzleTravel step by step, and an unfinished path is replayed backwards by
 * RestoreEle.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// A grid cell: the constructor takes the column first, and equality needs both fields to match.
/// </summary>
public struct sRange
{
	public int  mRow;
	public int  mCol;

	public sRange( int aCol, int aRow)
	{
		this.mCol   = aCol;
		this.mRow   = aRow;
	}

	public string ToString()
	{
		return "("+mCol.ToString()+","+mRow.ToString()+")";
	}


	public static bool operator == (sRange a, sRange b)
	{
		if ( a.mCol ==  b.mCol && a.mRow == b.mRow )
			return true;
		return false;
	}

	public static bool operator != (sRange a, sRange b)
	{
		if ( a.mCol ==  b.mCol && a.mRow == b.mRow )
			return false;
		return true;
	}
}


public class PuzzleEleBtn : MonoBehaviour
{
	public sRange mRange;
 

	/// <summary>
	/// TimeOver is subscribed here, so a cursor timeout runs the same release path as lifting the
	/// finger.
	/// </summary>
	void Awake()
	{
		this.transform.parent        = Puzzle.Self.mEle_Frame.gameObject.transform;
		this.transform.localPosition = GetRowColPos();
		this.transform.localScale    = Vector3.one;
		this.transform.localEulerAngles   = new Vector3(0.0f,0.0f,0.0f);
		
		PuzzleCursor.mTimeOver += this.TimeOver;
	}	

	/// <summary>
	/// Static and shared by every button: the cell currently being dragged, which moves forward on
	/// each accepted hover.
	/// </summary>
	static public PuzzleEleBtn mDragElement;
	/// <summary>
	/// Set by any accepted hover since the last press, and read on release to tell a tap from a
	/// move.
	/// </summary>
	static public bool mMoveElement;
	void OnPress ( bool aPress )
	{
		if ( aPress )
		{
			if ( Puzzle.Self.mState != Puzzle.eState.WaitDrag )
				return;
			
			// The drag fixed timestep is set here and put back to the original value on release.
			Time.fixedDeltaTime = CSystem.DragFixedUpdateTime;
			UICamera.mIsFixedTimeImmediate  = true;
			Puzzle.Self.SetEleArrowAppear(mRange);	
			
			// While the guide mark is unset, a drag can only start on the first path cell, and
			// other presses return before any state change.
			if(!GMark.Is(GManData.mPlayer.GameMark, GMark.InitMethod2))
			{
				if(MNewUserGuide.Self.PuzzleTravel[0] == mRange)
				{
					MNewUserGuide.Self.NowPuzzleTravelStep = 1 ;
				}
				else
				{
					return ;
				}
			}

			mDragElement   = this ;
			mMoveElement   = false;
			UISprite aSprite = Puzzle.Self.mEleSprite[Puzzle.Self.mIndexMap[mRange.mCol,mRange.mRow]].mPic;
			// Dims the pressed tile; the release path restores full colour only when no move
			// happened.
			aSprite.color = new Color(255,255,255,0.3f);
			Puzzle.Self.GoDropState();
		}
		else
		{
			// Releasing outside the Drag state does nothing, so a timeout after a normal release
			// is ignored.
			if ( Puzzle.Self.mState != Puzzle.eState.Drag )
				return ;

			Time.fixedDeltaTime = CSystem.OrigFixedUpdateTime;
			UICamera.mIsFixedTimeImmediate  = false;
			Puzzle.Self.SetEleArrowDisappear();
			Puzzle.Self.LeaveDropState();
			
			if ( Puzzle.Self.mIsMoveEle )
			{
				Puzzle.Self.mLastBtn = mDragElement;
			}
			else
			{
				Puzzle.Self.mEleSprite[Puzzle.Self.mIndexMap[mDragElement.mRange.mCol,mDragElement.mRange.mRow]].mPic.color = new Color(1,1,1,1);
			}

			mDragElement = null;
			// A tap with no hover goes back to WaitDrag and clears the cursor, because
			// mDragElement is already null.
			if ( !mMoveElement )
			{
				Puzzle.Self.mState = Puzzle.eState.WaitDrag;
				UpdateCursor();
				return;
			}

			if(!MNewUserGuide.Self.bTravelFinish)
			{
				Puzzle.Self.mIsMoveEle = false;
				Puzzle.Self.mState = Puzzle.eState.none;
				MGameSys.DoStartCoroutine(RestoreEle());
				Puzzle.Self.mState = Puzzle.eState.WaitDrag;
			}
			else if (Puzzle.Self.mPvEPlayer[0].mBuff[ePassiveSkillMark.FastTurn] <= 0.0f)
			{
				Puzzle.Self.mState = Puzzle.eState.BeforeDetermine;
			}
			else
			{
				Puzzle.Self.mState = Puzzle.eState.WaitDrag;
			}
		}
		
		UpdateCursor();
	}


	public IEnumerator RestoreEle()
	{

		yield return MGameSys.DoStartCoroutine(Puzzle.Self.MoveElement());

		// Walks the guide path backwards. Example: with step 3, it adds moves (P[2]→P[1]) and then
		// (P[1]→P[0]), pausing 0.08 s after each, and at i == 1 it resets P[0]'s colour.
		for (int i = MNewUserGuide.Self.NowPuzzleTravelStep-1; i>0; i--)
		{
			if (i-1>=0)
			{
				sRange r1 = MNewUserGuide.Self.PuzzleTravel[i];
				sRange r2 = MNewUserGuide.Self.PuzzleTravel[i-1];

				Puzzle.Self.AddMoveData(r1,r2);
				if (i == 1)
				{
					Puzzle.Self.GetEleSprite(r2).mPic.color = new Color(255,255,255,255);
				}
				
				yield return new WaitForSeconds(0.08f);
			}
			
		}

		yield break;
	}

	public void TimeOver()
	{
		OnPress(false);
	}

	public void UpdateCursor()
	{
		if ( mDragElement != null )
		{
			UISprite aSprite = Puzzle.Self.mEleSprite[Puzzle.Self.mIndexMap[mRange.mCol,mRange.mRow]].mPic;
			float aPluse = Puzzle.Self.mPvEPlayer[0].mPassive[ePassiveSkillMark.UpOneSecond];
			// The timer is DragTime plus the UpOneSecond passive, and the sprite comes from this
			// button's own cell.
			PuzzleCursor.Set(aSprite.atlas, aSprite.spriteName, PuzzleConst.DragTime+aPluse);
		}
		else
		{
			PuzzleCursor.Clear();
		}
	}	



	public void OnTouchHover ( bool aOver)
	{
		// Only hovers during Drag over a cell other than the current drag cell count.
		if ( Puzzle.Self.mState != Puzzle.eState.Drag || mDragElement ==  null || mDragElement == this )
			return ;

		if(!GMark.Is(GManData.mPlayer.GameMark, GMark.InitMethod2))
		{
			// In the guide, only the next path cell is accepted; reaching index TravelStepLen-1
			// sets bTravelFinish, and the step stops increasing there.
			if(MNewUserGuide.Self.PuzzleTravel[MNewUserGuide.Self.NowPuzzleTravelStep] == mRange)
			{
				if(MNewUserGuide.Self.NowPuzzleTravelStep == MNewUserGuide.Self.TravelStepLen - 1)
				{
					MNewUserGuide.Self.bTravelFinish = true;
				}
				if(MNewUserGuide.Self.NowPuzzleTravelStep < MNewUserGuide.Self.TravelStepLen-1)
				{
					MNewUserGuide.Self.NowPuzzleTravelStep ++;
				}
			}
			else
			{
				return;
			}
		}
		else
		{
			MNewUserGuide.Self.bTravelFinish = true;
		}

		mMoveElement = true;
		Puzzle.Self.mLastBtn = this;
		// Each hover records one move between neighbouring path cells, so a chain of hovers builds
		// consecutive moves.
		Puzzle.Self.AddMoveData(mDragElement.mRange, mRange);						
		mDragElement = this;

	}
	
	public void UpdatePos()
	{
		this.transform.localPosition  = GetRowColPos();
	}
	
	private Vector3 GetRowColPos()
	{		
		// Rows are measured from row 5: row 5 gives a y offset of 0, and row 0 gives +5·ColLen.
		Vector3 aPos = PuzzleConst.OrigPos + new Vector3(PuzzleConst.RowLen*mRange.mCol,-PuzzleConst.ColLen*(mRange.mRow-5),0);
		return aPos;
	}
}
