/*
 * Runs a debug-only auto-play loop. An OnGUI panel in the lobby toggles the loop, sets a war ID
 * and switches between Next and Repeat modes. Update then alternates between entering a war and
 * triggering auto attack. Update acts only when DefineCenter.sDebugMode is set, the panel is open
 * and started, and the current scene is Lobby or Game and matches mScene, which it flips after
 * each action.
 */
using UnityEngine;

public class MLuBonBox : MonoBehaviour 
{
	bool mIsOpen;
	int mWarID;
	string mInputWarID;
	/// <summary>
	/// A random entry from this list becomes the helper friend soldier's ID when Start is pressed.
	/// </summary>
	int[] mNpcIDAy = new int[]{2, 6, 10, 21, 25, 29, 41, 42, 43, 44, 45, 46, 51, 52, 55, 56, 59, 60};
	bool mIsStart;
	/// <summary>
	/// Holds the scene the loop expects next; Update does nothing while MMapChanSys reports a
	/// different scene.
	/// </summary>
	EScene mScene;
	float mTimeCount = 0f;
	eLuBonMode mState;
	string mStateStr;
	
	void Start()
	{
		mIsOpen = false;
		mIsStart = false;
		mTimeCount = 0;
		mWarID = 101;
		GManData.mHelpFriendSoldier.FMonster = new TFMonsterData();
		mInputWarID = "101";
		mState = eLuBonMode.Next;
		mStateStr = "Next";
	}

	void Update()
	{
		if (!DefineCenter.sDebugMode)
		{
			return;
		}

		if (!mIsOpen)
		{
			return;
		}
		
		if( MMapChanSys.Self == null )
			return;
		
		if(mIsStart == false)
			return;
		
		if(MMapChanSys.Self.mScene != EScene.Lobby && MMapChanSys.Self.mScene != EScene.Game)
			return;
		
		switch(MMapChanSys.Self.mScene)
		{
		case EScene.Lobby:
			if(mScene != EScene.Lobby)
				return;
			
			mTimeCount += Time.deltaTime;
			// After more than 5 seconds in the lobby the loop enters a war, and after more than 15
			// seconds in game it triggers auto attack; each action resets the timer.
			if(mTimeCount > 5f)
			{
				Debug.Log("IntoWar");
				mTimeCount = 0;

				// Next mode enters the war given by the player's NFID, while Repeat mode enters
				// mWarID every time.
				if(mState == eLuBonMode.Next)
				{
					TFileWar.sNowWarID = GManData.mPlayer.NFID;
				}
				else
				{
					TFileWar.sNowWarID = mWarID;
				}
				
				GMsgWar.Send_IntoNormalWar_Msg(TFileWar.sNowWarID);

				mScene = EScene.Game;
			}
			break;
		case EScene.Game:
			if(mScene != EScene.Game)
				return;
			
			mTimeCount += Time.deltaTime;
			if(mTimeCount > 15f)
			{
				Debug.Log("AutoAtk");
				mTimeCount = 0;

				Puzzle.Self.DoAutoAtk(null);
				
				mScene = EScene.Lobby;
			}
			
			break;
		}
	}
	
	void OnGUI()
	{
		if (!DefineCenter.sDebugMode)
		{
			return;
		}

		if (!CSystem.sDebugFlag )
		{
			return;
		}
		
		if( MMapChanSys.Self == null )
			return;
		
		if(MMapChanSys.Self.mScene != EScene.Lobby)
			return;
		
		if(GUI.Button(new Rect(0, 0, 100, 100), "LuBonBox:" + mIsOpen))
		{
			mIsOpen = !mIsOpen;
			// Each toggle of the panel also starts TFileWar.Init.
			MGameSys.DoStartCoroutine(TFileWar.Init());
		}

		if (!mIsOpen) return;
		
		mInputWarID = GUI.TextField(new Rect(0, 100, 100, 100), mInputWarID);
		
		if(GUI.Button(new Rect(0, 200, 100, 100), "WarID:" + mWarID))
		{
			// The typed ID takes effect only when this button is pressed.
			mWarID = mInputWarID.ToInt();
		}
		
		if(GUI.Button(new Rect(0, 300, 100, 100), mStateStr))
		{
			if(mState == eLuBonMode.Next)
			{
				mState = eLuBonMode.Repeat;
				mStateStr = "Repeat";
			}
			else
			{
				mState = eLuBonMode.Next;
				mStateStr = "Next";
			}
		}
		
		if(GUI.Button(new Rect(0, 400, 100, 100), "Start:" + mIsStart))
		{
			for(int fi = 0; fi < 5; fi++)
			{
				GManData.mHelpFriendSoldier.FMonster = new TFMonsterData(new TSaveItem(true));
				
				GManData.mHelpFriendSoldier.FMonster.ID = mNpcIDAy[Random.Range(0, mNpcIDAy.Length)];
				GManData.mHelpFriendSoldier.FMonster.LV = 1;
			}
			
			mIsStart = !mIsStart;
			mTimeCount = 0;

			// This records the current scene, which is always Lobby because OnGUI returns in any
			// other scene, so Update begins with the lobby step.
			mScene = MMapChanSys.Self.mScene;
			TFileWar.sNowWarID = mWarID;
		}
	}
}
