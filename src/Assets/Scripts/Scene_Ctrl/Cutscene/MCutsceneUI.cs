/*
 * Plays a Cutscene component built from a prefab and, once its total time has elapsed, moves the
 * login and character-creation flow forward based on TCutsceneMgr's current cutscene type. SetACR
 * builds the prefab, finds its Cutscene and parents it under the manager's cutscene UI.
 * PlayCutscene or RewindPlayCutscene then loads the countdown and sets bSetActive; Update counts
 * down only while both that flag and mActiveCRObj are set. A second timer, started after a player
 * is created successfully, sends the finish message when it runs out.
 */
using UnityEngine;

public class MCutsceneUI : MonoBehaviour 
{
    public Cutscene mCutscene = null;
    public GameObject mActiveCRObj = null;

	/// <summary>
	/// Seconds left before the end branch in Update runs; it is loaded from the cutscene's total
	/// time when playback starts.
	/// </summary>
	float mCloseCutsceneTime;

	bool bSetActive = false;
    bool bStop = false;
	bool bStartLogin = false;
	public bool bLoginRootFinish = false;
	float mDelayLoginFinishTime = 3.0f;

	void Awake()
	{
	}
	
	// Update is called once per frame
	void Update() 
    {
		if ( mActiveCRObj && bSetActive )
		{	
			mCloseCutsceneTime -= Time.deltaTime;
			
			if(mCloseCutsceneTime <= 0.0f)
			{
				// Cleared as soon as the countdown reaches zero, so the end branch runs once per
				// play.
				bSetActive = false;
                Camera.mainCamera.orthographic = false;

                if (TCutsceneMgr.Self.mCutsceneType == TCutsceneType.CY_LOGIN_1)
                {
					bLoginRootFinish = true;
                    TCutsceneMgr.Self.StartCutscene(TCutsceneType.CY_LOGIN_2);
                }
				else if( TCutsceneMgr.Self.mCutsceneType == TCutsceneType.CY_LOGIN_3 )
				{
					if(Extension.FindChild(TLoginMap.Self.mMapObj, "LOGIN TABLE 2" ) != null)
					{
						 Extension.FindChild(TLoginMap.Self.mMapObj, "LOGIN TABLE 2" ).gameObject.SetActive(false);
					}

					TCreatPlayerManager.Self.mSelectBtnUI.PlayerNameToSelectBtn(); 
				}
                else if (TCutsceneMgr.Self.mCutsceneType == TCutsceneType.CY_CAOCAO ||
                         TCutsceneMgr.Self.mCutsceneType == TCutsceneType.CY_SUNQUAN ||
                         TCutsceneMgr.Self.mCutsceneType == TCutsceneType.CY_LIUBEI || 
                         TCutsceneMgr.Self.mCutsceneType == TCutsceneType.CY_LOW_CY_SUNQUAN)
                {
                    // Flips on every end: the first end sets true and submits the selection, the
                    // second sets false and skips it, and so on.
                    bStop = !bStop;

                   if (bStop)
                   {
                       byte _select = 0;

                       // Checks the first three login NPCs. The last one marked selected wins, and
                       // 0 is kept if none is.
                       for (int i = 0; i < 3; i++)
                       {
                           if (TLoginManager.Self.mUI.mLoginNpcList[i].GetComponent<TNpcTouch>().bSelect == true)
                           {
                               _select = TLoginManager.Self.mUI.mLoginNpcList[i].GetComponent<TNpcTouch>().GetNpcIndex();
                           }

                       }

                       TCreatPlayerManager.Self.mSelectBtnUI.SelectBtnEvent(TCreatPlayerManager.Self.mSelectBtnUI.GetRoleData(_select));
                   }

                   // Checked on every end of these cutscenes, whatever the value of bStop.
                   if(TCreatPlayerManager.Self.mSortInfoUI.bCreatePlayerSuccess) 
                   {
                       TLoginManager.Self.mUI.PlaySuccessAni();
					   bStartLogin = true;
                   }
                } 
               
                else if(TCutsceneMgr.Self.mCutsceneType == TCutsceneType.CY_FIGHT )
                {
					MGameSys.Self.StartCoroutine( MMapChanSys.Self.ToGame() );

                }
			}
		}
		// Runs apart from the cutscene countdown, so the message is sent even after bSetActive has
		// been cleared.
		if( bStartLogin )
		{
			mDelayLoginFinishTime -= Time.deltaTime;
			if( mDelayLoginFinishTime <= 0.0f )
			{
				bStartLogin = false;
				GMsgCommon.Send_CreateLookAnimaFin_Msg();
			}
		}
	}
		
	public void Init()
	{
	}
	
	public void Free()
	{
		Object.Destroy(gameObject);
	}

	public void PlayCutscene()
	{
		if( mCutscene == null )
		{
			Debug.Log("Can not be found Cutscene!!");
			return;
		}

		mCloseCutsceneTime = mCutscene.GetTotalTime();
		bSetActive = true;

		mCutscene.playing = false;
		mCutscene.Play();
	}

	// 不要呼叫這個 PlayCutscene()只要放一次就好
    public void RewindPlayCutscene()
    {
        if(mCutscene == null)
        {
            Debug.Log("Can not be found Cutscene!!");
            return;
        }

        mCutscene.Rewind();
        mCutscene.Play();

        mCloseCutsceneTime = mCutscene.GetTotalTime();
        bSetActive = true;
    }

    // 清除動態產生的物件
    public void FreeActiveCR()
    {
        if(mActiveCRObj == null) return;

        Object.Destroy(mActiveCRObj);
        // Clears the reference held on the manager's cutscene UI, then destroys the Cutscene
        // component as well.
        TCutsceneMgr.Self.mCutsceneUI.mActiveCRObj = null;
        Object.Destroy(mCutscene);
        mCutscene = null;

    }

    public void SetACR( string iCRName , Vector3 iPos )
    {
        // PlayCutscene only logs and returns while mCutscene is null, so this lookup, done by the
        // name Cutscene_Active, has to succeed first.
        mActiveCRObj = GBuild.BuildPrefab( iCRName ); // biger bug when change cutscene character , active->disactive maybe cause bug

        mActiveCRObj.transform.position = iPos;

        mCutscene = mActiveCRObj.GetComponent<Cutscene>("Cutscene_Active");
    	TCutsceneMgr.Self.mCutsceneUI.AddChild( mActiveCRObj );
    }

    public void SetACR(string iCRName, Vector3 iPos, Vector3 iScale)
    {
        mActiveCRObj = GBuild.BuildPrefab(iCRName); // biger bug when change cutscene character , active->disactive maybe cause bug

        mActiveCRObj.transform.position = iPos;
        mActiveCRObj.transform.localScale = iScale;

        mCutscene = mActiveCRObj.GetComponent<Cutscene>("Cutscene_Active");
        TCutsceneMgr.Self.mCutsceneUI.AddChild(mActiveCRObj);
    }

    public float GetTotalTime()
    {
        // Returns 0 when no Cutscene is set, for example after FreeActiveCR.
        if( mCutscene != null )
            return mCutscene.GetTotalTime();
        return 0.0f;
    }

    public bool GetStop()
    {
        return bStop;
    }

    public bool GetActive()
    {
        return bSetActive;
    }
}
