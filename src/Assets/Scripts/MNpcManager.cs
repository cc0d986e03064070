/*
 * Spawns and tracks the 3D avatars shown on the lobby and castle maps, as a single component
 * created by Init and torn down by Free. Init loads a font bundle and a sprite atlas bundle, then
 * builds the avatars for the current map. A few avatars are built at once, and the rest go into
 * mWaitBuildList. Update drains that queue one entry per second through BatchesBuild, and also
 * fires random emotes on static NPCs from per-NPC timers. BuildNpc returns its avatar through the
 * shared field mTempAvatar, so each caller reads that field right after yielding on it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MNpcManager : MonoBehaviour
{
	private const byte cNPC_W = 6;
	/// <summary>
	/// Set by Init and cleared by Free; other code reaches the manager through it.
	/// </summary>
	public static MNpcManager Self;
	/// <summary>
	/// Static (non-moving) NPC avatars. Update uses the same index into this list, mRandomList and
	/// mNowTimeAy.
	/// </summary>
	public List<SangoAvatar> mNpcList;
	/// <summary>
	/// Cap on remote player avatars, set by Init to 5 at quality level 0 and to 10 otherwise.
	/// BatchesBuild defers Kind 1 entries while mPlayerCount exceeds it.
	/// </summary>
	private int mLimitPlayerCount = 10;
	/// <summary>
	/// Seconds that must pass between two BatchesBuild starts in Update.
	/// </summary>
	private const float cLimitBuildTime = 1f;
	/// <summary>
	/// Pending builds, handled head first. Kind 0 is a static NPC, Kind 1 a remote moving player,
	/// and Kind 2 a model change for an already built player. The head is removed only after its
	/// work finishes.
	/// </summary>
	private List<TBuildNpcData> mWaitBuildList;
	/// <summary>
	/// Moving avatars. Index 0 is the local player, added first by BuildLobbyNpc; Visible and
	/// ChangeTeam depend on that position.
	/// </summary>
	private List<TPlayerNpcData> mPlayerList;
	/// <summary>
	/// Seconds each static NPC waits before its next random emote, drawn as Random.Range(10, 20),
	/// an integer from 10 to 19.
	/// </summary>
	private List<int> mRandomList;
	/// <summary>
	/// Elapsed time toward each entry of mRandomList. Update does nothing unless this length equals
	/// mRandomList.Count.
	/// </summary>
	private float[] mNowTimeAy;
	private UIFont mFont;
	private bool mNpcShowFlag;
	/// <summary>
	/// When false at the end of BuildLobbyNpc, everything just built is hidden and the flag is
	/// reset to true.
	/// </summary>
	public static bool mIsBulidShow = true;
	/// <summary>
	/// Count of remote players built by BuildMovePlayer. RemovePlayer lowers it; the local player,
	/// built by BuildMovePlayer1, is not counted.
	/// </summary>
	private int mPlayerCount;
	/// <summary>
	/// Output slot of BuildNpc, read by the caller right after the BuildNpc coroutine completes.
	/// </summary>
	private SangoAvatar mTempAvatar;
	private float mBuildTime;
	/// <summary>
	/// True while BatchesBuild works on the queue head. It stops Update from starting another batch
	/// and stops RemovePlayer from deleting index 0.
	/// </summary>
	private bool mBuildingFlag;
	private UIAtlas mAtlas;

	private TNpcData[] mLobbyNpc;

	/// <summary>
	/// Six castle slots filled by SetCastleNpc: slot 0 is the boss, slot 1 the first team member,
	/// and slots 2 to 5 the remaining members.
	/// </summary>
	private TNpcData[] mCastleNpc;

	/// <summary>
	/// Avatar IDs matching mCastleNpc slot by slot; 0 marks an empty slot.
	/// </summary>
	private ushort[] mNPCID;

	/// <summary>
	/// Pool of emotes Update picks from for static NPCs whose body type is not "SC".
	/// </summary>
	private eSangoAnim[] mAnimAy;

	/// <summary>
	/// Emotes for the local player when Visible(true) runs. "SC" body types use the single-entry
	/// pool below instead.
	/// </summary>
	private eSangoAnim[] mSelfAnimForLobbyAy;

	private eSangoAnim[] mSelfAnimForLobbySCAy;

	/// <summary>
	/// Next avatar ID for CreatDebugSoldier, running from 41 to 70 and reset by ClearDebugSoldier.
	/// </summary>
	private int mTestID;

	public MNpcManager()
	{
		this.mLobbyNpc = new TNpcData[]
		{
			new TNpcData(37, new Vector3(6.690998f, -22.3792f, 16.32827f), eSangoAnim.Idle, new Vector3(0f, 220f, 0f), 0, false),
			new TNpcData(21, new Vector3(-0.9044647f, -22.3792f, 16.98241f), eSangoAnim.Idle, new Vector3(0f, 180f, 0f), 0, false),
			new TNpcData(25, new Vector3(2.345183f, -22.3792f, 16.98241f), eSangoAnim.Idle, new Vector3(0f, 180f, 0f), 0, false),
			new TNpcData(29, new Vector3(-3.827048f, -22.3792f, 16.98241f), eSangoAnim.Idle, new Vector3(0f, 180f, 0f), 0, false),
			new TNpcData(33, new Vector3(5.525079f, -22.3792f, 16.98241f), eSangoAnim.Idle, new Vector3(0f, 180f, 0f), 0, false)
		};
		this.mCastleNpc = new TNpcData[6];
		this.mNPCID = new ushort[6];
		this.mAnimAy = new eSangoAnim[]
		{
			eSangoAnim.Smile,
			eSangoAnim.Wave,
			eSangoAnim.Dull,
			eSangoAnim.Cheer
		};
		this.mSelfAnimForLobbyAy = new eSangoAnim[]
		{
			eSangoAnim.Angry,
			eSangoAnim.Kiss,
			eSangoAnim.Wave,
			eSangoAnim.Cheer,
			eSangoAnim.Surprise,
			eSangoAnim.Provoke,
			eSangoAnim.Lol
		};
		this.mSelfAnimForLobbySCAy = new eSangoAnim[]
		{
			eSangoAnim.Playertouch
		};
		this.mTestID = 41;
	}

	/// <summary>
	/// Coroutine that creates the singleton. After one yield it exits if Self already exists. The
	/// font and atlas loads are awaited before BuildProcess, so that name labels and status icons
	/// built later find mFont and mAtlas set.
	/// </summary>
	public static IEnumerator Init()
	{
		yield return true;
		if (MNpcManager.Self != null)
		{
			yield break;
		}
		MNpcManager.Self = new GameObject("MNpcManager").AddComponent<MNpcManager>();
		MNpcManager.Self.mNpcShowFlag = true;
		MNpcManager.Self.mPlayerCount = 0;
		MNpcManager.Self.mNpcList = new List<SangoAvatar>();
		MNpcManager.Self.mPlayerList = new List<TPlayerNpcData>();
		MNpcManager.Self.mRandomList = new List<int>();
		MNpcManager.Self.mWaitBuildList = new List<TBuildNpcData>();
		MNpcManager.Self.mNowTimeAy = new float[0];
		// Level 0 is the first entry of Unity's quality list; at that level fewer remote players
		// are allowed.
		if (QualitySettings.GetQualityLevel() == 0)
		{
			MNpcManager.Self.mLimitPlayerCount = 5;
		}
		else
		{
			MNpcManager.Self.mLimitPlayerCount = 10;
		}
		yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.Msjhbd_32_5, new GAssetDLoad.TOnAssetBundle(MNpcManager.Self.FinishDataMsjhbd_32_5)));
		yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.ModePic, new GAssetDLoad.TOnAssetBundle(MNpcManager.Self.ModeFinishData)));
		yield return MNpcManager.Self.StartCoroutine(MNpcManager.Self.BuildProcess());
		yield break;
	}

	/// <summary>
	/// Frees both bundles and destroys the manager object. Avatars were parented under it by
	/// BuildNpc, so they go with it. The shared player list is also emptied.
	/// </summary>
	public static IEnumerator Free()
	{
		if (MNpcManager.Self == null)
		{
			yield break;
		}
		yield return true;
		GAssetDLoad.FreeBundle(CBundle.Msjhbd_32_5);
		GAssetDLoad.FreeBundle(CBundle.ModePic);
		UnityEngine.Object.Destroy(MNpcManager.Self.gameObject);
		GPlayersData.mPlayerAy.Clear();
		MNpcManager.Self = null;
		yield break;
	}

	/// <summary>
	/// Skipped entirely on the Kacha map. Queue draining sits inside the length check, so it stalls
	/// while mNowTimeAy and mRandomList differ in size.
	/// </summary>
	private void Update()
	{
		if (MLobbyMap.sNowMapState != eMap.Kacha)
		{
			if (this.mNowTimeAy != null)
			{
				if (this.mNowTimeAy.Length == this.mRandomList.Count)
				{
					// The loop starts at 1, so entry 0 of these lists never gets a random emote.
					for (int i = 1; i < this.mRandomList.Count; i++)
					{
						this.mNowTimeAy[i] += Time.deltaTime;
						// Example: with a target of 12, once the timer passes 12 seconds an emote
						// plays, the timer returns to 0 and a new target of 10 to 19 is drawn.
						if (this.mNowTimeAy[i] > (float)this.mRandomList[i])
						{
							int idx = UnityEngine.Random.Range(0, this.mAnimAy.Length);
							// "SC" body types play Playertouch, and the random idx is ignored for
							// them.
							if (this.mNpcList[i].mBodyType == "SC")
							{
								base.StartCoroutine(this.mNpcList[i].PlayAnim(eSangoAnim.Playertouch));
							}
							else
							{
								base.StartCoroutine(this.mNpcList[i].PlayAnim(this.mAnimAy[idx]));
							}
							this.mNowTimeAy[i] = 0f;
							this.mRandomList[i] = UnityEngine.Random.Range(10, 20);
						}
					}
					// New builds start only in the lobby scene, with no lobby UI state active and
					// no batch in progress.
					if (MMapChanSys.Self.mScene == EScene.Lobby && TMainUIManger.sLobbyState == eLobby.None && !this.mBuildingFlag)
					{
						this.mBuildTime += Time.deltaTime;
						// Example: at 60 fps, deltaTime is about 0.0167, so roughly 61 frames pass
						// before one batch starts. mBuildingFlag then blocks further starts until
						// that batch clears it.
						if (this.mBuildTime > cLimitBuildTime)
						{
							this.mBuildTime = 0f;
							bool bViewOtherPlayer = TGameSettingManager.Self.GetSettings().bViewOtherPlayer;
							if (bViewOtherPlayer)
							{
								base.StartCoroutine(this.BatchesBuild());
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Bundle callback that stores the UIFont later used by BuildName.
	/// </summary>
	private IEnumerator FinishDataMsjhbd_32_5(Object[] iBundle)
	{
		yield return true;
		GameObject aObj = Extension.Load(iBundle, "Msjhbd_32_5", typeof(GameObject)) as GameObject;
		this.mFont = aObj.GetComponent<UIFont>();
		yield break;
	}

	/// <summary>
	/// Bundle callback that stores the UIAtlas later used by BuildStatusIcon.
	/// </summary>
	private IEnumerator ModeFinishData(Object[] iBundle)
	{
		yield return true;
		GameObject aObj = Extension.Load(iBundle, "ModePic", typeof(GameObject)) as GameObject;
		this.mAtlas = aObj.GetComponent<UIAtlas>();
		yield break;
	}

	/// <summary>
	/// Destroys every avatar, resets all queues, timers and castle slots, and clears mBuildingFlag
	/// so Update can batch again. It then rebuilds for the current map. Unused assets are unloaded
	/// after the rebuild, once the destroyed objects have been released.
	/// </summary>
	public IEnumerator ChangeNpc()
	{
		for (int i = 0; i < this.mNpcList.Count; i++)
		{
			UnityEngine.Object.Destroy(this.mNpcList[i].gameObject);
		}
		for (int i = 0; i < this.mPlayerList.Count; i++)
		{
			UnityEngine.Object.Destroy(this.mPlayerList[i].RoleAvatar.gameObject);
		}
		this.mNpcList.Clear();
		this.mPlayerList.Clear();
		this.mPlayerCount = 0;
		this.mRandomList.Clear();
		this.mWaitBuildList.Clear();
		this.mNowTimeAy = new float[0];
		this.mCastleNpc = new TNpcData[6];
		this.mNPCID = new ushort[6];
		this.mBuildingFlag = false;
		yield return base.StartCoroutine(this.BuildProcess());
		yield return Resources.UnloadUnusedAssets();
		yield break;
	}

	/// <summary>
	/// Chooses the builder by map state; maps other than Castle and Lobby get nothing.
	/// </summary>
	private IEnumerator BuildProcess()
	{
		if (MLobbyMap.sNowMapState == eMap.Castle)
		{
			yield return base.StartCoroutine(this.BuildCastleNpc());
		}
		else
		{
			if (MLobbyMap.sNowMapState == eMap.Lobby)
			{
				yield return base.StartCoroutine(this.BuildLobbyNpc());
			}
		}
		yield break;
	}

	/// <summary>
	/// Builds one jumping NPC, attaches a disabled TweenPosition and hides its shadow child before
	/// adding it to mNpcList.
	/// </summary>
	private IEnumerator BuildKachaNpc()
	{
		yield return MGameSys.DoStartCoroutine(this.BuildNpc(new TNpcData(55, new Vector3(3.5f, -98.8f, 32f), eSangoAnim.Jump, new Vector3(0f, 0f, 0f), 0, false)));
		this.mTempAvatar.gameObject.AddComponent<TweenPosition>().enabled = false;
		Extension.FindChild(this.mTempAvatar.gameObject, "shadow(Clone)").gameObject.SetActive(false);
		this.mNpcList.Add(this.mTempAvatar);
		yield break;
	}

	/// <summary>
	/// The boss and the first team member are built at once. Later slots are queued as Kind 0, so
	/// BatchesBuild adds them one per tick with a name label and an emote timer.
	/// </summary>
	private IEnumerator BuildCastleNpc()
	{
		MNpcManager.Self.SetCastleNpc();
		yield return base.StartCoroutine(this.BuildNpc(this.mCastleNpc[0]));
		this.mNpcList.Add(this.mTempAvatar);
		yield return base.StartCoroutine(this.BuildNpc(this.mCastleNpc[1]));
		this.mNpcList.Add(this.mTempAvatar);
		for (int i = 2; i < this.mCastleNpc.Length; i++)
		{
			// An ID of 0 is an empty slot; SetCastleNpc fills an ID only for a nonzero team entry.
			if (this.mCastleNpc[i].ID != 0)
			{
				MNpcManager.Self.mWaitBuildList.Add(new TBuildNpcData(0, 0u, string.Empty, this.mCastleNpc[i]));
			}
		}
		yield break;
	}

	/// <summary>
	/// Builds the local player at once at the camera's x position. Every other known player is
	/// queued as Kind 1, except the local player and any with SoldierID 0.
	/// </summary>
	private IEnumerator BuildLobbyNpc()
	{
		// DataAy holds 1-based item indices, so its first entry minus 1 gives the leader's ItemAy
		// slot.
		byte[] aItemIdxAy = GManData.mPlayer.TeamDataAy[(int)GManData.mPlayer.FightTeamIDX].DataAy;
		ushort aLeaderID = GManData.mPlayer.ItemAy[(int)(aItemIdxAy[0] - 1)].ID;
		bool aFCard = false;
		// Bit flag 1 on the item Mark selects the FCard variant passed through to the avatar.
		if (GMark.Is((uint)GManData.mPlayer.ItemAy[(int)(aItemIdxAy[0] - 1)].Mark, 1L))
		{
			aFCard = true;
		}
		ushort aWeaponID = GManData.GetLeaderWeaponID();
		yield return base.StartCoroutine(this.BuildMovePlayer1(GManData.mPlayer.ManID, GManData.mPlayer.Name.ToString(), aLeaderID, true, new Vector3(MGameSys.Self.mCamera3D.transform.position.x, -22.3792f, 13.36957f), aWeaponID, aFCard));
		for (int i = 0; i < GPlayersData.mPlayerAy.Count; i++)
		{
			if (GManData.mPlayer.ManID != GPlayersData.mPlayerAy[i].MainID)
			{
				if (GPlayersData.mPlayerAy[i].SoldierID == 0)
				{
					Debug.Log("武將ID是0");
				}
				else
				{
					// Random spot in the lobby area: x from -5.1 to 4.1 and z from 11.8 to 14.1,
					// at the fixed ground height -22.3792.
					float aX = UnityEngine.Random.Range(-5.1f, 4.1f);
					float aZ = UnityEngine.Random.Range(11.8f, 14.1f);
					MNpcManager.Self.mWaitBuildList.Add(new TBuildNpcData(1, GPlayersData.mPlayerAy[i].MainID, GPlayersData.mPlayerAy[i].Name, new TNpcData((int)GPlayersData.mPlayerAy[i].SoldierID, new Vector3(aX, -22.3792f, aZ), eSangoAnim.Idle, new Vector3(0f, 180f, 0f), GPlayersData.mPlayerAy[i].WeaponID, GPlayersData.mPlayerAy[i].FCard)));
				}
			}
		}
		if (!MNpcManager.mIsBulidShow)
		{
			this.Visible(false);
			MNpcManager.mIsBulidShow = true;
		}
		yield break;
	}

	/// <summary>
	/// Adds an NGUI label child 1.2 units above the avatar at half scale; it is used for Kind 0
	/// NPCs.
	/// </summary>
	private void BuildName(GameObject iObj, string iName)
	{
		UILabel aLabel = new GameObject("Name").AddComponent<UILabel>();
		aLabel.font = this.mFont;
		aLabel.text = iName;
		aLabel.color = new Color(1f, 1f, 1f, 1f);
		aLabel.supportEncoding = false;
		aLabel.effectStyle = UILabel.Effect.None;
		iObj.AddChild(aLabel.gameObject);
		aLabel.transform.localPosition = new Vector3(0f, 1.2f, 0f);
		aLabel.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
	}

	/// <summary>
	/// Adds a TextMesh child named "Name" 1.4 units up and registers it with TDynamicTextManager.
	/// BuildStatusIcon looks for this child, so this method must run first.
	/// </summary>
	private void BuildPlayerName(GameObject iObj, string iName)
	{
		TextMesh aMesh = GBuild.GetBuildPrefab<TextMesh>("TextMesh/Text", "Name");
		aMesh.characterSize = 0.1f;
		aMesh.fontSize = 50;
		aMesh.anchor = TextAnchor.UpperCenter;
		aMesh.text = iName;
		TDynamicTextManager.Self.AddFont(aMesh);
		iObj.AddChild(aMesh.gameObject);
		aMesh.transform.localPosition = new Vector3(0f, 1.4f, 0f);
		aMesh.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
	}

	/// <summary>
	/// Creates an inactive sprite under the "Name" child, 0.35 units above it. SetStatusIcon finds
	/// it by the path "Name/StatusIcon".
	/// </summary>
	private void BuildStatusIcon(GameObject iObj, uint iManID)
	{
		GameObject aIconObj = new GameObject("StatusIcon");
		aIconObj.SetActive(false);
		aIconObj.transform.parent = iObj.FindChild("Name");
		aIconObj.LocalScale(new Vector3(1f, 1f, 1f));
		aIconObj.LocalPostion(new Vector3(0f, 0.35f, 0f));
		UISprite aSprite = aIconObj.AddComponent<UISprite>();
		aSprite.atlas = this.mAtlas;
	}

	/// <summary>
	/// Local player variant: it neither increments mPlayerCount nor adds a status icon.
	/// </summary>
	private IEnumerator BuildMovePlayer1(uint iMainID, string iName, ushort iShowID, bool iIsplayer, Vector3 OrinPos, ushort iWeaponID, bool iFcard)
	{
		TNpcData aNpcData = new TNpcData((int)iShowID, OrinPos, eSangoAnim.Idle, new Vector3(0f, 180f, 0f), iWeaponID, iFcard);
		yield return base.StartCoroutine(this.BuildNpc(aNpcData));
		this.BuildPlayerName(this.mTempAvatar.gameObject, iName);
		Move aMove = this.mTempAvatar.AddComponent<Move>();
		aMove.SetPlayer(iIsplayer);
		TPlayerNpcData aData = new TPlayerNpcData(iMainID, this.mTempAvatar, aMove);
		this.mPlayerList.Add(aData);
		yield break;
	}

	/// <summary>
	/// The count is raised before the build is awaited, so the limit check in BatchesBuild already
	/// sees it.
	/// </summary>
	private IEnumerator BuildMovePlayer(uint iMainID, string iName, ushort iShowID, bool iIsplayer, Vector3 OrinPos, ushort iWeaponID, bool iFcard)
	{
		this.mPlayerCount++;
		TNpcData aNpcData = new TNpcData((int)iShowID, OrinPos, eSangoAnim.Idle, new Vector3(0f, 180f, 0f), iWeaponID, iFcard);
		yield return base.StartCoroutine(this.BuildNpc(aNpcData));
		this.BuildPlayerName(this.mTempAvatar.gameObject, iName);
		this.BuildStatusIcon(this.mTempAvatar.gameObject, iMainID);
		Move aMove = this.mTempAvatar.AddComponent<Move>();
		aMove.SetPlayer(iIsplayer);
		TPlayerNpcData aData = new TPlayerNpcData(iMainID, this.mTempAvatar, aMove);
		this.mPlayerList.Add(aData);
		yield break;
	}

	/// <summary>
	/// Builds a model from the ID, adds the weapon only when WeaponID is nonzero, then applies
	/// rotation and position. Castle avatars are scaled 2x. The avatar plays Idle and then the
	/// requested animation, and is parented under the manager. An ID of 0 is built as ID 1.
	/// </summary>
	private IEnumerator BuildNpc(TNpcData iNpc)
	{
		GameObject aObj = new GameObject("Npc" + iNpc.ID);
		Avatar aAvatarObkj = aObj.AddComponent<Avatar>();
		SangoAvatar aAvatar = aObj.AddComponent<SangoAvatar>();
		if (iNpc.ID == 0)
		{
			iNpc.ID = 1;
		}
		yield return base.StartCoroutine(aAvatar.SetNPCID(iNpc.ID, iNpc.FCard, true));
		if (iNpc.WeaponID != 0)
		{
			yield return base.StartCoroutine(aAvatar.SetWeapon(iNpc.WeaponID));
		}
		// Runs after the model and weapon loads, which may use that bundle data.
		SangoAvatar.FreeBundleDataInLobby();
		aAvatar.oRole.transform.localScale = aAvatarObkj.mOrigScale;
		aAvatar.transform.eulerAngles = iNpc.Angles;
		aAvatar.transform.position = iNpc.Pos;
		if (MLobbyMap.sNowMapState == eMap.Castle)
		{
			aAvatar.transform.localScale = new Vector3(2f, 2f, 2f);
		}
		else
		{
			aAvatar.transform.localScale = Vector3.one;
		}
		aAvatar.mShadow.transform.localScale = Vector3.one;
		yield return base.StartCoroutine(aAvatar.PlayAnim(eSangoAnim.Idle));
		yield return base.StartCoroutine(aAvatar.PlayAnim(iNpc.Anim));
		this.AddChild(aAvatar.gameObject);
		this.mTempAvatar = aAvatar;
		yield break;
	}

	/// <summary>
	/// Fills mNPCID and mCastleNpc. The boss comes from the push-war entry for the player's NPID.
	/// PvP team members come from 1-based item indices, where 0 means empty. Team entry i goes to
	/// mNPCID[i + 1] and uses weapon slot i.
	/// </summary>
	public void SetCastleNpc()
	{
		ushort[] aWeaponAy = new ushort[5];
		bool[] aFCardAy = new bool[5];
		TFilePushMapWarC aWarData = TFilePushWar.Self.mData.FindData(GManData.mPlayer.NPID);
		this.mNPCID[0] = aWarData.Boss;
		byte[] aTeam = GManData.mPlayer.PvPTeam;
		for (int i = 0; i < aTeam.Length; i++)
		{
			if (aTeam[i] > 0)
			{
				// Example: a team entry of 3 reads ItemAy[2], and its ID lands in mNPCID[i + 1].
				TSaveItem aItem = GManData.mPlayer.ItemAy[aTeam[i] - 1];
				aWeaponAy[i] = GManData.GetWeaponID((int)(aTeam[i] - 1));
				aFCardAy[i] = false;
				if (GMark.Is((uint)aItem.Mark, 1L))
				{
					aFCardAy[i] = true;
				}
				if (i + 1 <= 6)
				{
					this.mNPCID[i + 1] = aItem.ID;
				}
			}
		}
		this.mCastleNpc[0] = new TNpcData(this.mNPCID[0], new Vector3(-1.464133f, -87.02429f, 35.60059f), eSangoAnim.Bust, new Vector3(0f, 0f, 0f), 0, false);
		this.mCastleNpc[1] = new TNpcData(this.mNPCID[1], new Vector3(-1.5f, -96.4642f, 49.84705f), eSangoAnim.Bust, new Vector3(0f, 180f, 0f), aWeaponAy[0], aFCardAy[0]);
		for (int j = 2; j < 6; j++)
		{
			// Lines up slots 2 to 5 at x -3.75, -2.25, -0.75 and 0.75, spaced 1.5 apart. Each uses
			// the weapon of team entry j - 1.
			this.mCastleNpc[j] = new TNpcData(this.mNPCID[j], new Vector3(-3.75f + (j - 2) * 1.5f, -96.4642f, 51.34705f), eSangoAnim.Ready, new Vector3(0f, 180f, 0f), aWeaponAy[j - 1], aFCardAy[j - 1]);
		}
	}

	/// <summary>
	/// Shows or hides every avatar. Static NPCs replay Ready in SiegePvE or Idle in PvE. When
	/// shown, the local player at index 0 plays a random emote. Every other player, and the local
	/// player when hiding, calls Move.Show.
	/// </summary>
	public void Visible(bool iVisible)
	{
		this.mNpcShowFlag = iVisible;
		for (int i = 0; i < this.mNpcList.Count; i++)
		{
			this.mNpcList[i].gameObject.SetActive(iVisible);
			if (MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE)
			{
				MGameSys.DoStartCoroutine(this.mNpcList[i].PlayAnim(eSangoAnim.Ready));
			}
			else
			{
				if (MMapChanSys.Self.mMode == ePuzzleMode.PvE)
				{
					MGameSys.DoStartCoroutine(this.mNpcList[i].PlayAnim(eSangoAnim.Idle));
				}
			}
		}
		for (int j = 0; j < this.mPlayerList.Count; j++)
		{
			this.mPlayerList[j].RoleAvatar.gameObject.SetActive(iVisible);
			if (j == 0 && iVisible)
			{
				int idx = 0;
				if (this.mPlayerList[j].RoleAvatar.mBodyType == "SC")
				{
					idx = UnityEngine.Random.Range(0, this.mSelfAnimForLobbySCAy.Length);
					MGameSys.DoStartCoroutine(this.mPlayerList[j].RoleAvatar.PlayAnim(this.mSelfAnimForLobbySCAy[idx]));
				}
				else
				{
					idx = UnityEngine.Random.Range(0, this.mSelfAnimForLobbyAy.Length);
					MGameSys.DoStartCoroutine(this.mPlayerList[j].RoleAvatar.PlayAnim(this.mSelfAnimForLobbyAy[idx]));
				}
			}
			else
			{
				this.mPlayerList[j].RoleMove.Show();
			}
		}
	}

	/// <summary>
	/// Ignores the local player's own ID and moves the first avatar whose ID matches.
	/// </summary>
	public void PlayerMove(uint iMainID, Vector3 iPos)
	{
		if (GManData.mPlayer.ManID != iMainID)
		{
			for (int i = 0; i < this.mPlayerList.Count; i++)
			{
				if (this.mPlayerList[i].MainID == iMainID)
				{
					this.mPlayerList[i].RoleMove.MoveTo(iPos);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Handles one queue head per call. The Count checks after each yield guard against the queue
	/// being emptied meanwhile, for example by ChangeNpc.
	/// </summary>
	private IEnumerator BatchesBuild()
	{
		if (this.mWaitBuildList.Count != 0)
		{
			this.mBuildingFlag = true;
			if (this.mWaitBuildList[0].Kind == 0)
			{
				if (this.mWaitBuildList.Count == 0)
				{
					yield break;
				}
				yield return base.StartCoroutine(this.BuildNpc(this.mWaitBuildList[0].NpcData));
				this.mNpcList.Add(this.mTempAvatar);
				if (this.mWaitBuildList.Count == 0)
				{
					yield break;
				}
				// The label text comes from the queue entry's Name; castle entries carry an empty
				// string.
				this.BuildName(this.mTempAvatar.gameObject, this.mWaitBuildList[0].Name);
				this.mRandomList.Add(UnityEngine.Random.Range(10, 20));
				// Reallocation sets every NPC's elapsed timer back to zero. It also makes the
				// length equal mRandomList.Count again, so Update resumes.
				this.mNowTimeAy = new float[this.mRandomList.Count];
			}
			else
			{
				if (this.mWaitBuildList[0].Kind == 1)
				{
					// The check is strictly greater, so with a limit of 10 a player is still built
					// at count 10, which brings the count to 11.
					if (this.mPlayerCount > this.mLimitPlayerCount)
					{
						this.mBuildingFlag = false;
						if (this.mWaitBuildList.Count == 0)
						{
							yield break;
						}
						// Moves the deferred head to the tail so entries behind it can proceed.
						// The flag is cleared above so the next tick can run.
						TBuildNpcData aData = this.mWaitBuildList[0];
						this.mWaitBuildList.RemoveAt(0);
						this.mWaitBuildList.Add(aData);
						yield break;
					}
					else
					{
						yield return base.StartCoroutine(this.BuildMovePlayer(this.mWaitBuildList[0].MainID, this.mWaitBuildList[0].Name, (ushort)this.mWaitBuildList[0].NpcData.ID, false, this.mWaitBuildList[0].NpcData.Pos, this.mWaitBuildList[0].NpcData.WeaponID, this.mWaitBuildList[0].NpcData.FCard));
					}
				}
				else
				{
					if (this.mWaitBuildList[0].Kind == 2)
					{
						// A Kind 2 entry updates every built player with that ID; with no match it
						// is simply dropped.
						for (int i = 0; i < this.mPlayerList.Count; i++)
						{
							if (this.mPlayerList[i].MainID == this.mWaitBuildList[0].MainID)
							{
								if (this.mWaitBuildList.Count == 0)
								{
									yield break;
								}
								yield return base.StartCoroutine(this.SetNPCID(this.mPlayerList[i], this.mWaitBuildList[0].NpcData.ID, this.mWaitBuildList[0].NpcData.WeaponID, this.mWaitBuildList[0].NpcData.FCard));
							}
						}
					}
				}
			}
			if (this.mWaitBuildList.Count == 0)
			{
				yield break;
			}
			// The head is still this entry, because RemovePlayer leaves index 0 alone while
			// mBuildingFlag is set.
			this.mWaitBuildList.RemoveAt(0);
			// If a lobby UI state opened during the build, the newest avatar stays hidden.
			if (TMainUIManger.sLobbyState != eLobby.None)
			{
				this.mTempAvatar.gameObject.SetActive(false);
			}
			this.mBuildingFlag = false;
		}
		yield break;
	}

	/// <summary>
	/// Lobby only. An ID that is already built or already queued is ignored; otherwise a Kind 1
	/// entry is queued at a random lobby spot.
	/// </summary>
	public void CreatPlayer(uint iMainID, string iName, ushort iSoldierID, ushort iWeaponID, bool iFCard)
	{
		if (MLobbyMap.sNowMapState == eMap.Lobby)
		{
			for (int i = 0; i < this.mPlayerList.Count; i++)
			{
				if (this.mPlayerList[i].MainID == iMainID)
				{
					return;
				}
			}
			for (int i = 0; i < this.mWaitBuildList.Count; i++)
			{
				if (this.mWaitBuildList[i].MainID == iMainID)
				{
					return;
				}
			}
			float aX = UnityEngine.Random.Range(-5.1f, 4.1f);
			float aZ = UnityEngine.Random.Range(11.8f, 14.1f);
			this.mWaitBuildList.Add(new TBuildNpcData(1, iMainID, iName, new TNpcData((int)iSoldierID, new Vector3(aX, -22.3792f, aZ), eSangoAnim.Idle, new Vector3(0f, 180f, 0f), iWeaponID, iFCard)));
		}
	}

	/// <summary>
	/// Destroys a built avatar with this ID and drops its queued entries, sparing the in-progress
	/// head. When the count is at or under the limit, it then offers the first known player without
	/// an avatar to CreatPlayer. If CreatPlayer finds that player already queued, nothing is added.
	/// </summary>
	public void RemovePlayer(uint iMainID)
	{
		for (int i = 0; i < this.mPlayerList.Count; i++)
		{
			if (this.mPlayerList[i].MainID == iMainID)
			{
				UnityEngine.Object.Destroy(this.mPlayerList[i].RoleAvatar.gameObject);
				this.mPlayerList.RemoveAt(i);
				this.mPlayerCount--;
			}
		}
		// The lower bound is 1 while building, so the entry BatchesBuild is working on is never
		// removed underneath it.
		for (int i = this.mWaitBuildList.Count - 1; i >= (this.mBuildingFlag ? 1 : 0); i--)
		{
			if (this.mWaitBuildList[i].MainID == iMainID)
			{
				this.mWaitBuildList.RemoveAt(i);
			}
		}
		if (this.mPlayerCount <= this.mLimitPlayerCount)
		{
			bool isPlayerInList = false;
			for (int j = 0; j < GPlayersData.mPlayerAy.Count; j++)
			{
				for (int k = 0; k < this.mPlayerList.Count; k++)
				{
					if (this.mPlayerList[k].MainID == GPlayersData.mPlayerAy[j].MainID)
					{
						isPlayerInList = true;
						break;
					}
				}
				if (isPlayerInList)
				{
					isPlayerInList = false;
				}
				else
				{
					this.CreatPlayer(GPlayersData.mPlayerAy[j].MainID, GPlayersData.mPlayerAy[j].Name, GPlayersData.mPlayerAy[j].SoldierID, GPlayersData.mPlayerAy[j].WeaponID, GPlayersData.mPlayerAy[j].FCard);
					return;
				}
			}
		}
	}

	/// <summary>
	/// For a built player, queues a Kind 2 change; SetNPCID does not use the queued position. For a
	/// player still waiting, the pending entry is copied out, edited and stored back instead.
	/// </summary>
	public void ChangeSoldierMode(uint iMainID, int iSoldierID, int iWeaponID, bool iFCard)
	{
		for (int i = 0; i < this.mPlayerList.Count; i++)
		{
			if (this.mPlayerList[i].MainID == iMainID)
			{
				this.mWaitBuildList.Add(new TBuildNpcData(2, iMainID, string.Empty, new TNpcData(iSoldierID, new Vector3(0f, -22.3792f, 0f), eSangoAnim.Idle, new Vector3(0f, 180f, 0f), (ushort)iWeaponID, iFCard)));
				return;
			}
		}
		for (int i = 0; i < this.mWaitBuildList.Count; i++)
		{
			if (this.mWaitBuildList[i].MainID == iMainID)
			{
				TBuildNpcData value = this.mWaitBuildList[i];
				value.NpcData.ID = iSoldierID;
				value.NpcData.WeaponID = (ushort)iWeaponID;
				value.NpcData.FCard = iFCard;
				this.mWaitBuildList[i] = value;
				break;
			}
		}
	}

	/// <summary>
	/// Switches the local avatar to the new fight-team leader. It then drops queued Kind 0 entries
	/// and destroys all static NPCs along with their emote targets.
	/// </summary>
	public IEnumerator ChangeTeam()
	{
		byte[] aItemIdxAy = GManData.mPlayer.TeamDataAy[(int)GManData.mPlayer.FightTeamIDX].DataAy;
		ushort aLeaderID = GManData.mPlayer.ItemAy[(int)(aItemIdxAy[0] - 1)].ID;
		ushort aWeaponID = GManData.GetLeaderWeaponID();
		bool aFCard = false;
		if (GMark.Is((uint)GManData.mPlayer.ItemAy[(int)(aItemIdxAy[0] - 1)].Mark, 1L))
		{
			aFCard = true;
		}
		yield return MGameSys.DoStartCoroutine(this.SetNPCID(this.mPlayerList[0], (int)aLeaderID, aWeaponID, aFCard));
		// After RemoveAt, decrementing i re-checks the element that shifted into that index.
		for (int i = 0; i < this.mWaitBuildList.Count; i++)
		{
			if (this.mWaitBuildList[i].Kind == 0)
			{
				this.mWaitBuildList.RemoveAt(i);
				i--;
			}
		}
		for (int i = 0; i < this.mNpcList.Count; i++)
		{
			UnityEngine.Object.Destroy(this.mNpcList[i].gameObject);
		}
		this.mNpcList.Clear();
		this.mRandomList.Clear();
		yield break;
	}

	/// <summary>
	/// Swaps the model on an existing avatar in place, keeping its position and Move component. It
	/// restores the scales that a fresh model may change, adds the weapon when the ID is nonzero,
	/// and ends on Idle.
	/// </summary>
	private IEnumerator SetNPCID(TPlayerNpcData iData, int iSoldierID, ushort iWeaponID, bool iFCard)
	{
		iData.RoleAvatar.gameObject.SetActive(true);
		yield return MGameSys.DoStartCoroutine(iData.RoleAvatar.SetNPCID(iSoldierID, iFCard, true));
		iData.RoleAvatar.oRole.transform.localScale = iData.RoleAvatar.gameObject.GetComponent<Avatar>().mOrigScale;
		iData.RoleAvatar.transform.localScale = Vector3.one;
		iData.RoleAvatar.mShadow.transform.localScale = Vector3.one;
		if (iWeaponID != 0)
		{
			yield return MGameSys.DoStartCoroutine(iData.RoleAvatar.SetWeapon(iWeaponID));
		}
		SangoAvatar.FreeBundleDataInLobby();
		yield return base.StartCoroutine(iData.RoleAvatar.PlayAnim(eSangoAnim.Idle));
		yield break;
	}

	/// <summary>
	/// Adds one static test NPC per call at a random lobby spot, for IDs 41 through 70. It gets no
	/// name or emote timer.
	/// </summary>
	public IEnumerator CreatDebugSoldier()
	{
		if (this.mTestID <= 70)
		{
			float aX = UnityEngine.Random.Range(-5.1f, 4.1f);
			float aZ = UnityEngine.Random.Range(11.8f, 14.1f);
			yield return base.StartCoroutine(this.BuildNpc(new TNpcData(this.mTestID, new Vector3(aX, -22.3792f, aZ), eSangoAnim.Idle, new Vector3(0f, 180f, 0f), 0, false)));
			this.mTestID++;
			this.mNpcList.Add(this.mTempAvatar);
		}
		yield break;
	}

	/// <summary>
	/// Calls Clear on each static NPC, empties the list, unloads unused assets and resets the next
	/// test ID to 41.
	/// </summary>
	public IEnumerator ClearDebugSoldier()
	{
		for (int i = 0; i < this.mNpcList.Count; i++)
		{
			this.mNpcList[i].Clear();
		}
		this.mNpcList.Clear();
		yield return Resources.UnloadUnusedAssets();
		this.mTestID = 41;
		yield break;
	}

	/// <summary>
	/// Ignores the local player. A status of 0 hides the icon; any other value shows sprite
	/// "Mode_000" plus the status, so 3 becomes "Mode_0003".
	/// </summary>
	public void SetStatusIcon(uint iManID, int iStatus)
	{
		if (iManID != GManData.mPlayer.ManID)
		{
			for (int i = 0; i < this.mPlayerList.Count; i++)
			{
				if (this.mPlayerList[i].MainID == iManID)
				{
					UISprite aSprite = this.mPlayerList[i].RoleAvatar.GetComponent<UISprite>("Name/StatusIcon");
					if (iStatus == 0)
					{
						aSprite.gameObject.SetActive(false);
					}
					else
					{
						aSprite.spriteName = "Mode_000" + iStatus;
						aSprite.gameObject.SetActive(true);
					}
					break;
				}
			}
		}
	}
}
