/*
 * Moves an avatar toward a destination and animates it while it stands still. When SetPlayer(true)
 * has been called, touches are raycast against objects tagged Plane or NPC, and a hit sets the
 * destination through MoveTo. MoveTo starts the Run animation and, for the player, sends a move
 * message. Each frame, Update turns and steps the avatar until it is within 0.1 of the target.
 * After that it falls back to Idle, plays a random emote every 10 seconds, and sends TalkEvent to
 * an NPC that was tapped.
 */
using UnityEngine;

public class Move : MonoBehaviour
{
    private string mTag = string.Empty;

    private RaycastHit hit;

    private SangoAvatar mRole;

    private bool mIsMove;

	private MTextHemming mName;

	private Vector3 mEndPoints;

	private bool mIsPlayer;

    private bool mIsIdle;

    private float mIdleTime;

    /// <summary>
    /// Emotes picked at random after 10 idle seconds for every body type except "SC", which uses
    /// the two-entry list below.
    /// </summary>
    private eSangoAnim[] mSelfAnimForIdleAy = new eSangoAnim[] {
                                            eSangoAnim.Angry, 
                                            eSangoAnim.Kiss, 
                                            eSangoAnim.Wave, 
                                            eSangoAnim.Cheer, 
                                            eSangoAnim.Surprise,			
                                            eSangoAnim.Provoke,
                                            eSangoAnim.Lol,	
                                            eSangoAnim.Cry,	
                                            eSangoAnim.Jump,			
                                            eSangoAnim.Sitting,	
                                            eSangoAnim.Orz,
                                            eSangoAnim.Salute,				
                                            eSangoAnim.Dizzy,
                                            eSangoAnim.Shy,	
                                            eSangoAnim.Smile,			
                                            eSangoAnim.Dull,	
                                            eSangoAnim.Fear                                            
                                        };

    private eSangoAnim[] mSelfAnimForIdleSCAy = new eSangoAnim[] {
                                            eSangoAnim.Playertouch,           
                                            eSangoAnim.Weak,                                            
                                        };

    void Awake()
	{
        mIdleTime = 0;
        mIsIdle = true;

        mRole = this.GetComponent<SangoAvatar>();
        mEndPoints = Vector3.zero;
        mIsPlayer = false;

		// The label's colour is set here and its text is copied from its own TextMesh after Init.
		mName = this.AddComponent<MTextHemming>("Name");
		mName.Init ();
		mName.Color="#ffff00";
		mName.Text=mName.GetComponent<TextMesh>().text;
	}

    void Update()
    {
        if (Camera.main == null)
        {
            return;
        }

        if (mIsPlayer)
        {
            //當玩家點中地板時
            for (int i = 0; i < Input.touchCount; i++)
            {
                var aTouch = Input.GetTouch(i);
                if (aTouch.phase == TouchPhase.Began || aTouch.phase == TouchPhase.Moved)
                {
                    mIsMove = true;
                }
                else if (aTouch.phase == TouchPhase.Ended)
                {
                    mIsMove = false;
                }
            
                if (mIsMove)
                {
                    Ray ray = Camera.main.ScreenPointToRay(aTouch.position);

                    RaycastHit aHit;
                    if (Physics.Raycast(ray, out aHit, 10000))
                    {
                        if (aHit.transform.tag == "Plane" || aHit.transform.tag == "NPC")
                        {
                            hit = aHit;
                            mTag = hit.transform.tag;
                            MoveTo(hit.point);
                            // Only the first touch that hits a valid target is used each frame.
                            break;
                        }
                    }
                }
            }
        }

        // Vector3.zero means "no destination", so a target exactly at the origin is never walked
        // to.
        if (mEndPoints != Vector3.zero)
        {
            if (Vector3.Distance(mEndPoints, new Vector3(transform.position.x, transform.position.y, transform.position.z)) > 0.1f)
            {
                turn(new Vector3(mEndPoints.x, transform.position.y, mEndPoints.z));
                move();
                // Returning here skips the idle logic and the NPC talk check until the avatar
                // arrives.
                return;
            }
        }

        // Once an arrival leaves Run playing with mIsIdle false, Idle is started once. From then
        // on the timer branch runs, including while an emote plays.
        if (!(mRole.IsPlaying(eSangoAnim.Idle)) && !mIsIdle)
        {
            if (mRole.oRole != null)
            {
                mIsIdle = true;
                MGameSys.DoStartCoroutine(mRole.PlayAnim(eSangoAnim.Idle));
            }
        }
        else 
        {
            mIdleTime += Time.deltaTime;

            if (mIdleTime > 10f) 
            {
                mIdleTime = 0f;
                if (mRole.oRole != null)
                {
                    int aRnd = 0;
                    if (mRole.mBodyType == "SC")
                    {
                        aRnd = Random.Range(0, mSelfAnimForIdleSCAy.Length);
                        MGameSys.DoStartCoroutine(mRole.PlayAnim(mSelfAnimForIdleSCAy[aRnd]));
                    }
                    else
                    {
                        aRnd = Random.Range(0, mSelfAnimForIdleAy.Length);
                        MGameSys.DoStartCoroutine(mRole.PlayAnim(mSelfAnimForIdleAy[aRnd]));
                    }
                }
            }
        }

		// This is reached only after arrival, so tapping an NPC walks the avatar there first and
		// then sends TalkEvent once, because the tag is cleared.
		if(mTag == "NPC" && mIsPlayer)
		{
			hit.transform.gameObject.SendMessage ("TalkEvent");
			mTag=string.Empty;
		}
	}
	
    /// <summary>
    /// 轉身
    /// </summary>
    /// <param name="look"></param>
    void turn(Vector3 look)
    {
		Quaternion rotation = Quaternion.LookRotation(look - transform.position, new Vector3(0f, 1f, 0f));
		// The avatar turns a fraction deltaTime*5 of the remaining angle each frame, for example
		// about 0.083 at 60 fps, so it eases toward the target instead of snapping.
		transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * 5f);

		// This keeps the name label's world rotation at zero while the body turns.
		mName.transform.eulerAngles=new Vector3(0,0,0);
    }

    /// <summary>
    /// 移動到 mEndPoints
    /// </summary>
    void move()
    {
		// The avatar moves at 3 units per second and never overshoots the target.
		transform.position = Vector3.MoveTowards(transform.position, mEndPoints, Time.deltaTime * 3f);
		
        if (mIsPlayer)
        {
			// The camera follows only along x, and only while the player is between these bounds.
			// Outside them it stays put.
			if(transform.position.x < -4.542795f || transform.position.x > 5.3f)
			   return;

            Camera.main.transform.position = new Vector3(transform.position.x, Camera.main.transform.position.y, Camera.main.transform.position.z);
        }
        
    }

    public void MoveTo(Vector3 iHitPoint)
    {
        // Targets within 0.1 of the current destination are ignored, so a dragging finger does not
        // restart Run or resend the move message every frame.
        if (Vector3.Distance(mEndPoints, iHitPoint) < 0.1f) { return; }

        mEndPoints = iHitPoint;
        
        if (mRole.oRole != null)
        {
            // Run is restarted only when coming from idle or when something else has replaced it.
            if (mIsIdle || !mRole.IsPlaying(eSangoAnim.Run))
            {
                mIsIdle = false;
                mRole.StopAnim();
                MGameSys.Self.StartCoroutine(mRole.PlayAnim(eSangoAnim.Run));    
            }
        }

        if (mIsPlayer)
        {
            GMsgCommon.Send_Move_Msg(mEndPoints);
        }
    }

    public void SetPlayer(bool iValue)
    {
        mIsPlayer = iValue;
    }

    public void Show()
    {
        if (mRole.oRole != null)
        {
            // Setting mIsIdle here stops Update from replaying Idle, and its 10-second emote timer
            // runs instead.
            MGameSys.Self.StartCoroutine(mRole.PlayAnim(eSangoAnim.Idle));
            mIsIdle = true;
        }
    }
}
