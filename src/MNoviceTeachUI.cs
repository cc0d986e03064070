/*
 * Drives a sliding tutorial page with a teacher figure that announces login-gift, activity-gift
 * and PVP-rank rewards, and sends the matching claim when tapped. Init must run first: it builds
 * the collider, tween, text mesh and avatar that every other method uses, and parks the page above
 * view. ShowNoviceTeach picks the teacher and text through SetTeacher and slides the page down.
 * The slide's finish callback enables tapping and plays an animation that GetAnimIdx picks from
 * mAnimKind. SetActivityGiftTime refreshes the countdown or reward text while the page is shown,
 * and TouchNPCEvent either shows the first gift or slides the page back and sends a claim.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class MNoviceTeachUI : MBaseUI
{
	Vector3 mOriPagePos;

	/// <summary>
	/// Avatar root that holds mTeacher; both are created in Init and released in Free.
	/// </summary>
	Avatar mModel;

	SangoAvatar mTeacher;

	UISprite mFinger;

	public TextMesh mTeachText;

	float mFingerShineTime;

	bool bClose;
	/// <summary>
	/// Tap target for the click listener; it is enabled only from the end of the slide-in until the
	/// start of the slide-out.
	/// </summary>
	BoxCollider mTouchBox;

	/// <summary>
	/// True while the first-login gift (LoginGiftMark 255) has not yet been shown by a tap; the
	/// first tap in TouchNPCEvent clears it.
	/// </summary>
	bool bFirstAward;
	/// <summary>
	/// Selects how GetAnimIdx picks an animation: 1 gives a random talk or the kiss, 2 gives the
	/// first talk or the kiss, 3 always gives the kiss, and any other value gives index 0.
	/// </summary>
	int mAnimKind;

	eSangoAnim[] mWeiAnimAy = new eSangoAnim[]
	{
		eSangoAnim.Wave,
		eSangoAnim.Pride,
		eSangoAnim.Surprise,
		eSangoAnim.SitDown,
		eSangoAnim.Smile,
		eSangoAnim.Cheer,
		eSangoAnim.Def,
		eSangoAnim.Angry,
		eSangoAnim.SpAtk1,
		eSangoAnim.Talk1,
		eSangoAnim.Talk2,
		eSangoAnim.Talk3,
		eSangoAnim.Talk4,
		eSangoAnim.Kiss
	};

	int[] mWeiTeachText = new int[] { 235037,235038,235039,235040,235041,235042,235043,235044,235045 };

	eSangoAnim[] mShuAnimAy = new eSangoAnim[]
	{
		eSangoAnim.Wave,
		eSangoAnim.Pride,
		eSangoAnim.Surprise,
		eSangoAnim.SitDown,
		eSangoAnim.Smile,
		eSangoAnim.Cheer,
		eSangoAnim.Def,
		eSangoAnim.Angry,
		eSangoAnim.SpAtk2,
		eSangoAnim.Talk1,
		eSangoAnim.Talk2,
		eSangoAnim.Talk3,
		eSangoAnim.Talk4,
		eSangoAnim.Kiss
	};

	int[] mShuTeachText = new int[] { 235019, 235020, 235021, 235022, 235023, 235024, 235025, 235026, 235027 };

	/// <summary>
	/// Only this list is indexed by GetAnimIdx in the code here; indices 9 to 12 are Talk1 to Talk4
	/// and 13 is Kiss.
	/// </summary>
	eSangoAnim[] mWuAnimAy = new eSangoAnim[]
	{
		eSangoAnim.Wave,
		eSangoAnim.Pride,
		eSangoAnim.Surprise,
		eSangoAnim.SitDown,
		eSangoAnim.Smile,
		eSangoAnim.Cheer,
		eSangoAnim.Def,
		eSangoAnim.Angry,
		eSangoAnim.SpAtk3,
		eSangoAnim.Talk1,
		eSangoAnim.Talk2,
		eSangoAnim.Talk3,
		eSangoAnim.Talk4,
		eSangoAnim.Kiss,
		eSangoAnim.Cry,
		eSangoAnim.Lol,
		eSangoAnim.StandUp
	};

	int[] mWuTeachText = new int[] { 235028, 235029, 235030, 235031, 235032, 235033, 235034, 235035, 235036 };

	//记录当前位置用的动作坐标
	TweenPosition mPageTweenPos;

	/// <summary>
	/// Eight reward tiers, read by index 0 to 7 through their Money, Diamond and SMoney fields;
	/// SetActivityGiftTime and GetLoginGift must stay inside that range.
	/// </summary>
	public static TLoginGift[] mLoginGift = new TLoginGift[]
	{
	    new TLoginGift(0, 10000, 30, 0),
	    new TLoginGift(2, 10000, 30, 1000),
	    new TLoginGift(5, 10000, 60, 1000),
	    new TLoginGift(8, 10000, 60, 1000),
	    new TLoginGift(15, 10000, 90, 1000),
	    new TLoginGift(20, 10000, 90, 2000),
	    new TLoginGift(30, 10000, 120, 2000),
	    new TLoginGift(40, 30000, 120, 2000)
    };
	/// <summary>
	/// Builds the page's components and parks it at mOriPagePos above view. It must run once before
	/// any show, hide or text update, since those use the tween, collider, text mesh and teacher
	/// created here.
	/// </summary>
	public void Init()
	{
		mFingerShineTime = 0.4f;
		bClose = false;

		gameObject.SetActive(true);
		//设置地点设置
		//set pos
		Vector3 oriPos = new Vector3(-15.0000f, 900f, -700.0000f);
		transform.localPosition = oriPos;
		mOriPagePos = oriPos;

		// The tween starts disabled, so the page stays parked until a show call begins a move.
		mPageTweenPos = gameObject.AddComponent<TweenPosition>();
		mPageTweenPos.enabled = false;
		mPageTweenPos.method = UITweener.Method.Linear;

		mTouchBox = gameObject.AddComponent<BoxCollider>();
        mTouchBox.center = new Vector3(0f, 300f, -160f);
        mTouchBox.size = new Vector3(700f, 1100f, 1f);
        mTouchBox.enabled = false;

        var ui = gameObject.AddComponent<UIEventListener>();
		ui.onClick = TouchNPCEvent;
		
		transform.FindChild("TeachBg_1").localPosition = new Vector3(-149.0501f, 0f, 230f);
		transform.FindChild("TeachBg_2").localPosition = new Vector3(179.1467f, 0f, 230f);

		mFinger = this.GetComponent<UISprite>("Finger");
		mFinger.spriteName = "TeachFinger";
		mFinger.LocalPostion(new Vector3(-250.4943f, 50.4752f, 0));
		mFinger.transform.rotation = new Quaternion(0, 180, 0, 1);
		mFinger.gameObject.SetActive(false);

		// The text mesh comes from a prefab loaded from Resources and is registered with the
		// dynamic text manager before its size and anchor are set.
		var preText = Resources.Load("TextMesh/Text") as GameObject;
		var objText = Instantiate(preText) as GameObject;
		objText.transform.parent = transform;
        objText.LocalPostion(new Vector3(57.0464f, 15.0415f, -140f));
		objText.LocalScale(new Vector3(1.0000f, 1.0000f, 1.0000f));
		mTeachText = objText.GetComponent<TextMesh>();
		mTeachText.text = string.Empty;
        TDynamicTextManager.Self.AddFont(mTeachText);
        mTeachText.characterSize = 10;
        mTeachText.fontSize = 32;
        mTeachText.anchor = TextAnchor.MiddleLeft;

		mModel = new GameObject("Teacher").AddComponent<Avatar>();
		mTeacher = mModel.AddComponent<SangoAvatar>() as SangoAvatar;
		mTeacher.transform.parent = transform;
		mTeacher.gameObject.SetActive(true);
		mTeacher.LocalPostion(new Vector3(-113.8350f, -140.3599f, 15.7066f));
		mTeacher.transform.rotation = new Quaternion(0f, 180f, 0f, 1f);
		mTeacher.LocalScale(new Vector3(3.0f, 3.0f, 3.0f));

		// 255 marks the first-login gift; TouchNPCEvent and SetActivityGiftTime handle it apart
		// from the other marks.
		if (GManData.mPlayer.KeepData.LoginGiftMark == 255)
		{
			bFirstAward = true;
		}
		else
		{
			bFirstAward = false;
		}
	}

	/// <summary>
	/// Destroys the teacher object and then the page itself, and nulls the fields so nothing keeps
	/// pointing at destroyed objects.
	/// </summary>
	public void Free()
	{
		Destroy(mTeacher.gameObject);
		Destroy(gameObject);

		mTeacher = null;
		mModel = null;
	}

	/// <summary>
	/// Chooses the teacher NPC and, for the PVP and first-login cases, the text. An NPC is reloaded
	/// only when its ID differs, and mAnimKind changes only together with such a reload.
	/// </summary>
	IEnumerator SetTeacher()
	{
        if (GManData.mPlayer.KeepData.LoginGiftMark != 0 && !TMainUIManger.Self.mUI.bPVPAward)
		{
			// Game mark 3 is tested before 2 and 4, so when several are set the earlier branch
			// wins; if none is set, the current teacher stays.
			if (GMark.Is(GManData.mPlayer.GameMark, 3))
			{
				if (mTeacher.mNPCID != 308)
				{
                    yield return MGameSys.DoStartCoroutine(mTeacher.SetNPCID(308));
					mAnimKind = 1;
				}
			}
			else if (GMark.Is(GManData.mPlayer.GameMark, 2))
			{
				if (mTeacher.mNPCID != 109)
				{
                    yield return MGameSys.DoStartCoroutine(mTeacher.SetNPCID(109));
					mAnimKind = 1;
				}
			}
			else if (GMark.Is(GManData.mPlayer.GameMark, 4))
			{
				if (mTeacher.mNPCID != 312)
                {
                    mAnimKind = 1;
                    yield return MGameSys.DoStartCoroutine(mTeacher.SetNPCID(312));
                }
			}

			if (GManData.mPlayer.KeepData.LoginGiftMark == 255)
			{
                mTeachText.text = TUITextManager.Self.GetUIText(200312).ToHtmlColor("#000000");
			}
		}
		else if (TMainUIManger.Self.mUI.bPVPAward)
		{
			if (mTeacher.mNPCID != 282)
			{
				mAnimKind = 3;
                yield return MGameSys.DoStartCoroutine(mTeacher.SetNPCID(282));
			}

			string str = string.Empty;
			// Only ranks 1 to 50 get the reputation line appended; other ranks show just the
			// brand, money and silver lines.
			if (GManData.mPVPAwardRank >= 1 && GManData.mPVPAwardRank <= 50)
			{
                str = "，\n" + TPVPRankAwardManager.Self.GetReputation(GManData.mPVPAwardRank) + TUITextManager.Self.GetUIText(200157);
			}
			mTeachText.text = (string.Format(TUITextManager.Self.GetUIText(200455), GManData.mPVPAwardRank).ToNewline(12) + "\n" + TPVPRankAwardManager.Self.GetGBrand(GManData.mPVPAwardRank) + TUITextManager.Self.GetUIText(200203) +
				"，\n" + TPVPRankAwardManager.Self.GetMoney(GManData.mPVPAwardRank) + TUITextManager.Self.GetUIText(200201) +
				"，\n" + TPVPRankAwardManager.Self.GetSMoney(GManData.mPVPAwardRank) + TUITextManager.Self.GetUIText(200202) + str).ToHtmlColor("#000000");
		}
		else if (!TMainUIManger.Self.mUI.bPVPAward)
		{
			if (mTeacher.mNPCID != 158)
			{
				mAnimKind = 1;
                yield return MGameSys.DoStartCoroutine(mTeacher.SetNPCID(158));
			}
		}
	}

	/// <summary>
	/// Waits for SetTeacher to finish loading the NPC before sliding, so the page doesn't arrive
	/// showing the old teacher. The slide takes 0.7 seconds and ends at y -280.
	/// </summary>
	public IEnumerator ShowNoviceTeach()
	{
		gameObject.SetActive(true);

        yield return MGameSys.DoStartCoroutine(SetTeacher());

        TweenPosition.Begin(this.gameObject, 0.7f, new Vector3(-15.0000f, -280f, -700.0000f));
		mPageTweenPos.callWhenFinished = "ShowFingerEvent";
		mPageTweenPos.eventReceiver = gameObject;
	}

	/// <summary>
	/// Slides to a position the caller gives and skips SetTeacher, so the current teacher and text
	/// are kept.
	/// </summary>
	public void ShowNoviceTeach(Vector3 iPageTargetPos)
	{
		gameObject.SetActive(true);

		TweenPosition.Begin(this.gameObject, 0.7f, iPageTargetPos);
		mPageTweenPos.callWhenFinished = "ShowFingerEvent";
		mPageTweenPos.eventReceiver = gameObject;
	}

	/// <summary>
	/// The collider is disabled first, so no further tap reaches TouchNPCEvent while the page
	/// slides back to mOriPagePos.
	/// </summary>
	public void UnShowNoviceTeach()
	{
		mTouchBox.enabled = false;

		TweenPosition.Begin(this.gameObject, 0.7f, mOriPagePos);
		mPageTweenPos.callWhenFinished = "CloseTeachPageEvent";
		mPageTweenPos.eventReceiver = gameObject;
		bClose = false;
	}

	/// <summary>
	/// Runs when the slide-out finishes; it hides the page and disables the main UI's activity mask
	/// box.
	/// </summary>
	void CloseTeachPageEvent()
	{
		gameObject.SetActive(false);
		TMainUIManger.Self.mUI.mActMaskBox.enabled = false;
	}

	/// <summary>
	/// Runs when the slide-in finishes; only from this point does the page accept taps and the
	/// teacher play its animation.
	/// </summary>
	void ShowFingerEvent()
	{
		mTouchBox.enabled = true;

		bClose = true;
        MGameSys.DoStartCoroutine(mTeacher.PlayAnim(mWuAnimAy[GetAnimIdx()]));
	}

	/// <summary>
	/// A first tap on an unseen first-login gift only shows the tier 0 reward and returns, leaving
	/// the page open. Any other tap closes the page and sends at most one claim.
	/// </summary>
	void TouchNPCEvent(GameObject iObj)
	{
		if (GManData.mPlayer.KeepData.LoginGiftMark == 255 && bFirstAward && !TMainUIManger.Self.mUI.bPVPAward)
		{
			mAnimKind = 1;
			bFirstAward = false;

			mTeachText.text = (TUITextManager.Self.GetUIText(200273) + "\n" + TUITextManager.Self.GetUIText(200274) + "\n" + mLoginGift[0].Money + TUITextManager.Self.GetUIText(200201) + "、\n" + mLoginGift[0].Diamond + TUITextManager.Self.GetUIText(200208) + "、\n" + mLoginGift[0].SMoney + TUITextManager.Self.GetUIText(200202)).ToHtmlColor("#000000");

            MGameSys.DoStartCoroutine(mTeacher.PlayAnim(mWuAnimAy[GetAnimIdx()]));
            return;
		}
		UnShowNoviceTeach();

		for (int i = 0; i < MMainUI.mWordAy.Length; i++)
			MMainUI.mWordAy[i].gameObject.SetActive(true);

		// A pending PVP award is only cleared here; login and activity claims are sent only when
		// TActivityGiftTime.bTimeZero is set.
		if (TMainUIManger.Self.mUI.bPVPAward)
		{
			TMainUIManger.Self.mUI.bPVPAward = false;
			TMainUIManger.Self.mUI.mPVPBtnPic.spriteName = "PVPCircleBtn";
		}
		else if (TActivityGiftTime.bTimeZero)
		{
			if (GManData.mPlayer.KeepData.LoginGiftMark != 0)
			{
				GMsgStore.Send_LoginGift_Msg();
			}
			else
			{
				// With no login gift mark, activity gift 1 is claimed when mActTime is from 12 to
				// 13 and gift 2 when it is from 20 to 21; any other time sends nothing.
				if (TActivityGiftTime.mActTime >= 12 && TActivityGiftTime.mActTime <= 13)
				{
					GMsgGiftBouns.Send_ActivityGift_Msg(1);
				}
				else if (TActivityGiftTime.mActTime >= 20 && TActivityGiftTime.mActTime <= 21)
				{
					GMsgGiftBouns.Send_ActivityGift_Msg(2);
				}
			}
		}
	}

	/// <summary>
	/// Updates the text on each countdown tick. It does nothing for a PVP award, for the
	/// first-login gift, or while the page is inactive.
	/// </summary>
	public void SetActivityGiftTime(byte iMinute, byte iSecond)
	{
		if (TMainUIManger.Self.mUI.bPVPAward)
		{
			return;
		}
		if (GManData.mPlayer.KeepData.LoginGiftMark == 255)
		{
			return;
		}
		if (!gameObject.activeSelf)
			return;

		// Builds a zero-padded time; for example, minute 5 and second 42 give "00:05:42".
		string time = "00:";
		if (iMinute > 9)
			time += iMinute;
		else
			time += "0" + iMinute;

		time += ":";
		if (iSecond > 9)
			time += iSecond;
		else
			time += "0" + iSecond;

		if (GManData.mPlayer.KeepData.LoginGiftMark != 0)
		{
			// Uses the lowest index from 0 to 7 that GMark.Is accepts for the mark, and that index
			// is also the mLoginGift tier shown; the break stops after the first match.
			for (byte i = 0; i < 8; i++)
			{
				if (GMark.Is(GManData.mPlayer.KeepData.LoginGiftMark, i))
				{
					// When the timer is at zero, the reward is shown with an animation and bKiss
					// is set; otherwise the countdown is shown ahead of the reward lines.
					if (TActivityGiftTime.bTimeZero)
					{
						mAnimKind = 1;

						mTeachText.text = (TUITextManager.Self.GetUIText(200273) + "\n" + TUITextManager.Self.GetUIText(200274) + "\n" + mLoginGift[i].Money + TUITextManager.Self.GetUIText(200201) + "、\n" + mLoginGift[i].Diamond + TUITextManager.Self.GetUIText(200208) + "、\n" + mLoginGift[i].SMoney + TUITextManager.Self.GetUIText(200202)).ToHtmlColor("#000000");
						
                        MGameSys.DoStartCoroutine(mTeacher.PlayAnim(mWuAnimAy[GetAnimIdx()]));
                        TActivityGiftTime.bKiss = true;
					}
					else
					{
						mTeachText.text = (time + TUITextManager.Self.GetUIText(200275) + "\n" + TUITextManager.Self.GetUIText(200276) + "\n" + mLoginGift[i].Money + TUITextManager.Self.GetUIText(200201) + "、\n" + mLoginGift[i].Diamond + TUITextManager.Self.GetUIText(200208) + "、\n" + mLoginGift[i].SMoney + TUITextManager.Self.GetUIText(200202)).ToHtmlColor("#000000");
					}
					break;
				}
			}
		}
		else
		{
			if (TActivityGiftTime.bTimeZero)
			{
				mAnimKind = 1;

				mTeachText.text = (TUITextManager.Self.GetUIText(200299).ToHtmlColor("#000000"));

				// The activity texts are moved left from x 57.0464 to 37.5332; the login gift
				// branch leaves the position unchanged.
				mTeachText.gameObject.LocalPostion(new Vector3(37.5332f, 15.0415f, -140f));
                MGameSys.DoStartCoroutine(mTeacher.PlayAnim(mWuAnimAy[GetAnimIdx()]));
				TActivityGiftTime.bKiss = true;
			}
			else
			{
				mTeachText.text = ((time + TUITextManager.Self.GetUIText(200300)).ToHtmlColor("#000000"));

				mTeachText.gameObject.LocalPostion(new Vector3(37.5332f, 15.0415f, -140f));
			}
		}
	}

	/// <summary>
	/// Adds tier i's money, diamonds and silver to the player; i must be 0 to 7.
	/// </summary>
	public static void GetLoginGift(int i)
	{
		GManData.AddMoney(mLoginGift[i].Money);
		GManData.AddDimond(mLoginGift[i].Diamond);
		GManData.AddSilver(mLoginGift[i].SMoney);
	}

	int GetAnimIdx()
	{
		int idx = 0;
		switch (mAnimKind)
		{
			case 1:
                if (TActivityGiftTime.bTimeZero == false)
                {
				    // The integer Range excludes its upper bound, so this gives 9 to 12, one of
				    // Talk1 to Talk4.
				    idx = UnityEngine.Random.Range(9, 13);
                }
                else
                {
                    idx = 13;
                }
				break;
			case 2:
                if (TActivityGiftTime.bTimeZero == false)
				{
                    // idx is 0 here on every call, so the increment gives 1 and the range check
                    // then sets 9, the Talk1 entry.
                    idx ++;
					if (idx >= 13 || idx < 9)
						idx = 9;
				}
                else
                {
                    idx = 13;
                }
				break;
			case 3:
				idx = 13;
				break;
		}
		return idx;
	}
}
