/*
 * Builds and animates one character through the Avatar component. SetNPCID reads a monster record,
 * loads and scales the body, takes its face material, and sorts its animation states into looping
 * layer 1 and one-shot layer 2. SetWeapon attaches weapon meshes to hand bones and derives
 * mWeaponType, which GetAnimStr joins with the body prefix to name each clip. Clips, face textures
 * and weapon prefabs are loaded from asset bundles into static caches shared by all instances,
 * where a key holding null or an empty entry marks a load in progress. PlayAnim loads missing
 * clips through ChkAnim and drives face changes, and mNowFaceTimeID cancels older face loops.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Awake reads the Avatar through GetComponent, and SetNPCID, Clear and every animation method go
/// through it, so the attribute makes Unity add an Avatar alongside this script.
/// </summary>
[RequireComponent(typeof(Avatar))]
public class SangoAvatar : MonoBehaviour
{
	public Avatar mAvatar;
	/// <summary>
	/// Copied from mAvatar.oRole once SetNPCID has loaded a body, and set back to null by Clear.
	/// SetWeapon, PlayAnim and OnEnable treat a non-null value as the sign that a body is present.
	/// </summary>
	public GameObject oRole;

	/// <summary>
	/// Monster ID of the loaded character. Zero means nothing is loaded, and Clear then returns at
	/// once.
	/// </summary>
	public int mNPCID;
	/// <summary>
	/// Row of this monster in TFileMonster's list, as returned by SerchListIndex; -1 means the ID
	/// was not found.
	/// </summary>
	public int mDataIdx;
	public int mFaceType;
	/// <summary>
	/// First two characters of the monster's BDT, for example "MB" from a BDT that starts with
	/// "MB". LB, LG, MB, MG and SC are the values that get their own branches below.
	/// </summary>
	public string mBodyType;
	/// <summary>
	/// Prefix of every clip name built by GetAnimStr. It equals mBodyType, except for SC bodies,
	/// where it is the whole BDT in lower case.
	/// </summary>
	public string mBodyAnimStr;
	/// <summary>
	/// Middle part of weapon-dependent clip names. It is "un" after SetNPCID, the text before the
	/// first underscore of the weapon mesh name after SetWeapon, and "mace" when both hands carry a
	/// mesh.
	/// </summary>
	public string mWeaponType;
	/// <summary>
	/// Clip name most recently requested; AnimEvent uses it as the key for the sound to play.
	/// </summary>
	public string mNowAnimStr;
	/// <summary>
	/// True only while CoPlayAnimSpeed is waiting for its clip to finish.
	/// </summary>
	public bool mDoAct;
	
	/// <summary>
	/// Right-hand and left-hand weapon instances. The prefab names below are the mWeaponAy keys
	/// whose reference counts must be dropped when these are replaced or cleared.
	/// </summary>
	public GameObject mWeapon;
	public GameObject mWeaponL;
	public string mWeaponPrefabName;
	public string mWeaponLPrefabName;
	
	/// <summary>
	/// Shadow quad created in Awake and kept as a child. It stays hidden until SetNPCID finishes
	/// and is hidden again by Clear.
	/// </summary>
	public GameObject mShadow;	
	
	/// <summary>
	/// The body material whose name contains "face"; PlayFace swaps its mainTexture to show
	/// expressions.
	/// </summary>
	public Material mFace;
	/// <summary>
	/// Face-timing ID currently playing. A new PlayFace call overwrites it, and any older face loop
	/// stops as soon as it sees a different value.
	/// </summary>
	public int mNowFaceTimeID;
	

	/// <summary>
	/// Animation the character returns to after a one-shot action, both for its clip and for the
	/// face ChgFace picks.
	/// </summary>
	public eSangoAnim mIdleAnim;
	
	/// <summary>
	/// Static caches shared by every instance and keyed by asset name. A key holding null in mAnims
	/// or mFaces, or an entry with a null mGo in mWeaponAy, means a load is still running.
	/// </summary>
	private static Dictionary<string, AnimationClip> mAnims = new Dictionary<string, AnimationClip>();
	private static Dictionary<string, Texture> mFaces = new Dictionary<string, Texture>();
	private static Dictionary<string, sBundleContent> mWeaponAy = new Dictionary<string, sBundleContent>();
	/// <summary>
	/// Star effects built by BuildBossParticle and BuildPlayerParticle; Clear destroys them.
	/// </summary>
	private GameObject mBossParticle;
	private GameObject mPlayerParticle;
	
	private void Awake()
	{
		mAvatar = gameObject.GetComponent<Avatar>();

		mWeaponPrefabName = string.Empty;
		mWeaponLPrefabName = string.Empty;

		// The shadow prefab comes from Resources, not from a bundle, so it exists before any
		// character is loaded.
		GameObject aShadow = Resources.Load("Puzzle/shadow") as GameObject;

		mShadow = Instantiate(aShadow) as GameObject;
		mShadow.transform.parent = transform;

		// Fixed rotation and a 200 scale lay the shadow flat under the character at the same size
		// the scaled body uses.
		mShadow.transform.localEulerAngles = new Vector3(270, 270, 0);
		mShadow.transform.localPosition = Vector3.zero;
		mShadow.transform.localScale = new Vector3(200, 200, 1);
		mShadow.SetActiveRecursively(false);
	}
	
	private void OnDisable()
	{
		// Pending loads and face loops end when the object is disabled. OnEnable only restarts the
		// idle animation.
		StopAllCoroutines();
	}
	
	private void OnDestroy()
	{
		Clear();
	}
	
	/// <summary>
	/// Warms the Avatar's body cache for a monster without building it. ID 0 and IDs with no record
	/// are skipped.
	/// </summary>
	public static IEnumerator PreLoadNpcID(int aID)
	{
		if (aID == 0)
			yield break;
		
		TFileMonsterDataC aMonsterData = TFileMonster.Self.mMonster.FindData(aID);
		// FindData is treated as returning a record with ID 0 when the ID is missing.
		if (aMonsterData.ID == 0)
			yield break;
		
		yield return MGameSys.DoStartCoroutine(Avatar.LoadNpc(aMonsterData.BDT));
	}
	/// <summary>
	/// The shorter overloads fill in no particle and the normal mesh.
	/// </summary>
	public IEnumerator SetNPCID(int aID)
	{
		yield return MGameSys.DoStartCoroutine(SetNPCID(aID, false));
	}
	public IEnumerator SetNPCID(int aID, bool aShowParticle)
	{
		yield return MGameSys.DoStartCoroutine(SetNPCID(aID, aShowParticle, false));
	}
	public IEnumerator SetNPCID(int aID, bool aShowParticle, bool aLoadLowMesh)
	{
		// Activated first because coroutines cannot be started on an inactive object, and every
		// later step calls StartCoroutine on this component.
		gameObject.SetActive(true);
		
		// Stops any earlier load and releases the previous character's weapons and particles
		// before the new data overwrites the fields.
		StopAllCoroutines();
		Clear();
		
		mDataIdx = TFileMonster.Self.mMonster.SerchListIndex(aID);
		if (mDataIdx == -1)
		{
			Debug.Log("Can't Find ID(" + aID + ") in Monster Data");
			yield break;
		}
		
		TFileMonsterDataC aMonsterData = TFileMonster.Self.mMonster.Items(mDataIdx);
		mFaceType = aMonsterData.FCT;
		mWeaponType = "un";
		
		mNPCID = aID;
		mBodyType = aMonsterData.BDT.ToString().Substring(0, 2);
		mBodyAnimStr = mBodyType;
		if (mBodyAnimStr == "SC") //NPC
		{
			mBodyAnimStr = aMonsterData.BDT.ToString().ToLower(); //Character Name
		}
		//load face texture block
		string aFace1 = TFacceEmotionStrData.Self.FindStr(1, mBodyType, mFaceType);
		if (aFace1 != string.Empty)
		{
			yield return MGameSys.DoStartCoroutine(LoadFace(aFace1));
		}
		
		if (aLoadLowMesh)
		{
			yield return StartCoroutine(mAvatar.SetLowRole(aMonsterData.BDT));
		}
		else
		{
			yield return StartCoroutine(mAvatar.SetRole(aMonsterData.BDT));
		}
	
		// If the body failed to load, the monster with ID 41 is loaded in its place, and clip
		// names follow that body. mBodyType, the scale and the particles still come from the
		// requested monster.
		if (!mAvatar.mLoadSuccess)
		{
			int aTmpDataIdx = TFileMonster.Self.mMonster.SerchListIndex(41);
			TFileMonsterDataC aTmpNpcData = TFileMonster.Self.mMonster.Items(aTmpDataIdx);
		
			string aTmpBodyType = aTmpNpcData.BDT.ToString().Substring(0, 2);
			mBodyAnimStr = aTmpBodyType;
			if (mBodyAnimStr == "SC") //NPC
			{
				mBodyAnimStr = aTmpNpcData.BDT.ToString().ToLower(); //Character Name
			}
			
			if (aLoadLowMesh)
			{
				yield return StartCoroutine(mAvatar.SetLowRole(aTmpNpcData.BDT));
			}
			else
			{
				yield return StartCoroutine(mAvatar.SetRole(aTmpNpcData.BDT));
			}
		}
		
		//AnimEvent block
		mAvatar.mRole.OnAnimEventProcess = AnimEvent;
		
		//set scale block
		oRole = mAvatar.oRole;
		// Scale chosen by body size and star level, with 180 for any other body type. STAR indexes
		// the table from 1, so STAR 3 reads NPCLevelInfo[2]; STAR 0 would give index -1.
		float aSacle = 180;
		switch (mBodyType)
		{
		case "LB":
		case "LG":
			aSacle = PuzzleConst.NPCLevelInfo[aMonsterData.STAR - 1].LSacle;
			break;
			
		case "MB":
		case "MG":
		case "SC":
			aSacle = PuzzleConst.NPCLevelInfo[aMonsterData.STAR - 1].MScale;
			break;
		}

		// The star scale multiplies the model's own scale, for example an original (1, 1, 1) with
		// scale 180 gives (180, 180, 180).
		Vector3 aOrigScale = mAvatar.mOrigScale;
		mAvatar.oRole.transform.localScale = new Vector3(aSacle * aOrigScale.x, aSacle * aOrigScale.y, aSacle * aOrigScale.z);		
		
		SkinnedMeshRenderer[] aRenders = mAvatar.mRole.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
		
		// Each material has its shader read and assigned back. The last material whose name
		// contains "face" becomes mFace and gets the starting face texture if LoadFace cached it.
		foreach (SkinnedMeshRenderer aRender in aRenders)
		{
			foreach(Material aM in aRender.materials)
			{
				Shader aS = aM.shader;        		
				aM.shader = aS;				
				
				if (aM.name.Contains("face"))
				{
					mFace = aM; //get face material

					if (mBodyAnimStr != "SC")
					{
						if (aFace1 != string.Empty && mFaces.ContainsKey(aFace1))
						{
							mFace.mainTexture = mFaces[aFace1]; //by default, set s00 face
						}						
					}
				} 			
			}
		}

		// Must run after the body is in place because it walks the role's renderers.
		SetQuality();
		
		if (aShowParticle)
			BuildPlayerParticle(aMonsterData);
		
		// Looping states (idle, ready, weak, walk, run, bust_2) go on layer 1 and die holds its
		// last frame on layer 1. Everything else plays once on layer 2, which PlayAnim reads to
		// tell one-shot actions from states.
		foreach (AnimationState aAnim in mAvatar.oRole.animation)
		{
			if (aAnim.name.Contains("idle") || aAnim.name.Contains("ready") || aAnim.name.Contains("weak") || 
				aAnim.name.Contains("walk") || aAnim.name.Contains("run") || aAnim.name.Contains("bust_2"))
			{
				mAvatar.oRole.animation[aAnim.name].layer = 1;
				mAvatar.oRole.animation[aAnim.name].wrapMode = WrapMode.Loop;
			}
			else if (aAnim.name.Contains("die"))
			{
				mAvatar.oRole.animation[aAnim.name].layer = 1;
				mAvatar.oRole.animation[aAnim.name].wrapMode = WrapMode.ClampForever;
			}
			else
			{
				mAvatar.oRole.animation[aAnim.name].layer = 2;
				mAvatar.oRole.animation[aAnim.name].wrapMode = WrapMode.Once;
			}
		}
		
		// The shadow is shown only once the body, scale and animation setup are complete.
		mShadow.SetActive(true);
	}
	public void Clear()
	{
		// Nothing is loaded, so there is nothing to release. This also makes repeated calls
		// harmless.
		if (mNPCID == 0)
			return;
		
		StopAllCoroutines();
		
		oRole = null;
		mNPCID = 0;
		mDataIdx = 0;
		mFaceType = 0;
		mShadow.SetActiveRecursively(false);
		
		mAvatar.Clear();
		
		// Drops this instance's references in the shared weapon cache; UnloadWeapon ignores empty
		// names.
		UnloadWeapon(mWeaponPrefabName);
		UnloadWeapon(mWeaponLPrefabName);
		mWeaponPrefabName = string.Empty;
		mWeaponLPrefabName = string.Empty;
		if (mBossParticle != null)
			DestroyObject(mBossParticle);
		
		if (mPlayerParticle != null)
			DestroyObject(mPlayerParticle);
	}
	
	/// <summary>
	/// Warms the weapon cache for both hands. Each successful LoadWeapon adds one reference to the
	/// cached prefab.
	/// </summary>
	public static IEnumerator PreLoadWeapon(ushort iWeapID)
	{
		if (iWeapID == 0)
			yield break;
		
		TFileEquipDataC aWData = TEquip.Self.mData.FindData(iWeapID);
		if (aWData.MeshName != string.Empty)
		{
			yield return MGameSys.DoStartCoroutine(LoadWeapon(aWData.MeshName));
		}
		if (aWData.LMeshName != string.Empty)
		{
			yield return MGameSys.DoStartCoroutine(LoadWeapon(aWData.LMeshName));
		}
	}
	public IEnumerator SetWeapon(ushort iWeapID)
	{
		if (iWeapID == 0)
			yield break;
		
		// SC bodies never receive weapons, so their mWeaponType stays "un".
		if (mBodyType == "SC")
			yield break;
		
		// Without a loaded body, the weapons are shown on their own through SetOnlyWeapon,
		// parented to this object.
		if (oRole == null)
		{
			yield return MGameSys.DoStartCoroutine(SetOnlyWeapon(iWeapID));
			
			Debug.Log(gameObject.name + "'s oRole is null");
			yield break;
		}

		// Old instances are destroyed and their cache references released before the new weapon is
		// read.
		if (mWeapon != null)
		{
			UnloadWeapon(mWeaponPrefabName);
			DestroyObject(mWeapon);
			mWeapon = null;
		}
		if (mWeaponL != null)
		{
			UnloadWeapon(mWeaponLPrefabName);
			DestroyObject(mWeaponL);
			mWeaponL = null;
		}
		
		TFileEquipDataC aWData = TEquip.Self.mData.FindData(iWeapID);
		mWeaponType = string.Empty;
		mWeaponPrefabName = string.Empty;
		mWeaponLPrefabName = string.Empty;
		
		// The weapon type is the text before the first underscore of the mesh name, for example
		// "sw_01" gives "sw". The left mesh is used when the right one is empty.
		mWeaponType = aWData.MeshName.ToString().Split('_')[0];
		if (mWeaponType == string.Empty)
			mWeaponType = aWData.LMeshName.ToString().Split('_')[0];
		
		GameObject aWeaponHand;
		string aSide;
		TWeapPosData aData;
		if (aWData.MeshName != string.Empty)
		{
			yield return MGameSys.DoStartCoroutine(LoadWeapon(aWData.MeshName));
			if (!mWeaponAy.ContainsKey(aWData.MeshName) ||
				mWeaponAy[aWData.MeshName].mGo == null)
			{
				Debug.Log(iWeapID + " is not have weapon mesh(" + aWData.MeshName + ")");
				yield break;
			}
			
			// The right-hand attachment bone is found by its full path under Bip01. If it is
			// missing, no right weapon is created.
			Transform aTrans = oRole.transform.FindChild("Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Spine2/Bip01 Neck/Bip01 R Clavicle/Bip01 R UpperArm/Bip01 R Forearm/Bip01 R Hand/wr01");
			if (aTrans != null)
				aWeaponHand = aTrans.gameObject;
			else
				aWeaponHand = null;
				
			if (aWeaponHand != null)
			{
				mWeapon = Instantiate(mWeaponAy[aWData.MeshName].mGo) as GameObject;
				mWeaponPrefabName = aWData.MeshName;
				mWeapon.transform.parent = aWeaponHand.transform;
				if (aWData.MeshName != string.Empty)
				{
					string[] aStrAry = aWData.MeshName.ToString().Split('_');
					aSide = "R";
					// Placement key from body type, side and the first two parts of the mesh name,
					// for example MB with "sw_01" gives "MB_R_sw_01". Mesh names need at least one
					// underscore, or aStrAry[1] is out of range.
					string aWeapPosName = mBodyType + "_" + aSide + "_" + aStrAry[0] + "_" + aStrAry[1];
					
					if (!TWeapPos.Self.mWeapPos.TryGetValue(aWeapPosName, out aData))
					{
						Debug.Log(aWeapPosName + " null");
					}
					
					// Position, rotation and scale from the TWeapPos table are applied locally to
					// the hand bone.
					mWeapon.transform.localPosition = aData.Pos;
					mWeapon.transform.localEulerAngles = aData.Rot;
					mWeapon.transform.localScale = aData.Scale;
				}
			}
		}		
		if (aWData.LMeshName != string.Empty)
		{
			// The left weapon attaches to the matching wl01 bone under the left hand.
			aWeaponHand = oRole.transform.FindChild("Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Spine2/Bip01 Neck/Bip01 L Clavicle/Bip01 L UpperArm/Bip01 L Forearm/Bip01 L Hand/wl01").gameObject;
		
			yield return MGameSys.DoStartCoroutine(LoadWeapon(aWData.LMeshName));
			if (!mWeaponAy.ContainsKey(aWData.LMeshName) ||
				mWeaponAy[aWData.LMeshName].mGo == null)
			{
				Debug.Log(iWeapID + "is not have weapon mesh(" + aWData.LMeshName + ")");
				yield break;
			}
			
			if (mWeaponAy[aWData.LMeshName].mGo != null)
			{
				mWeaponL = Instantiate(mWeaponAy[aWData.LMeshName].mGo) as GameObject;
				mWeaponLPrefabName = aWData.LMeshName;
				mWeaponL.transform.parent = aWeaponHand.transform;
				if (aWData.LMeshName != string.Empty)
				{
					string[] aStrAry = aWData.LMeshName.ToString().Split('_');
					aSide = "L";
					string aWeapPosName = mBodyType + "_" + aSide + "_" + aStrAry[0] + "_" + aStrAry[1];
					
					if (!TWeapPos.Self.mWeapPos.TryGetValue(aWeapPosName, out aData))
					{
						Debug.Log(aWeapPosName + " null");
					}
					
					mWeaponL.transform.localPosition = aData.Pos;
					mWeaponL.transform.localEulerAngles = aData.Rot;
					mWeaponL.transform.localScale = aData.Scale;
				}
			}	
		}
		
		// A mesh in each hand replaces the weapon type with "mace" for clip names.
		if (aWData.MeshName != string.Empty && aWData.LMeshName != string.Empty)
		{
			mWeaponType = "mace";
		}
		
		// Idle is replayed so the clip for the new weapon type, such as MB@sw_idle instead of
		// MB@idle01, takes over.
		yield return StartCoroutine(PlayAnim(eSangoAnim.Idle));
	}
	
	/// <summary>
	/// Shows weapons without a body. They are parented to this transform at fixed offsets, and only
	/// the scale comes from the TWeapPos entry, always looked up under the "MG_" prefix and
	/// multiplied by 250.
	/// </summary>
	private IEnumerator SetOnlyWeapon(ushort iWeapID)
	{
		if (mWeapon != null)
		{
			UnloadWeapon(mWeaponPrefabName);
			DestroyObject(mWeapon);
			mWeapon = null;
		}
		if (mWeaponL != null)
		{
			UnloadWeapon(mWeaponLPrefabName);
			DestroyObject(mWeaponL);
			mWeaponL = null;
		}
		
		// Resets this object's scale so the fixed offsets and the ×250 scale give the same size
		// every time.
		transform.localScale = Vector3.one;
		
		TFileEquipDataC aWData = TEquip.Self.mData.FindData(iWeapID);
		mWeaponType = string.Empty;
		string aTypeStr = string.Empty;
		mWeaponPrefabName = string.Empty;
		mWeaponLPrefabName = string.Empty;
		
		mWeaponType = aWData.MeshName.ToString().Split('_')[0];
		if (mWeaponType == string.Empty)
			mWeaponType = aWData.LMeshName.ToString().Split('_')[0];
		
		string aSide;
		TWeapPosData aData;
		if (aWData.MeshName != string.Empty)
		{
			yield return MGameSys.DoStartCoroutine(LoadWeapon(aWData.MeshName));
			if (!mWeaponAy.ContainsKey(aWData.MeshName) ||
				mWeaponAy[aWData.MeshName].mGo == null)
			{
				Debug.Log(iWeapID + " is not have weapon mesh(" + aWData.MeshName + ")");
				yield break;
			}
			mWeapon = Instantiate(mWeaponAy[aWData.MeshName].mGo) as GameObject;
			
			mWeaponPrefabName = aWData.MeshName;
			mWeapon.transform.parent = transform;
			if (aWData.MeshName != string.Empty)
			{
				string[] aStrAry = aWData.MeshName.ToString().Split('_');
				aSide = "R";
				string aWeapPosName = "MG_" + aSide + "_" + aStrAry[0] + "_" + aStrAry[1];
				
				if (!TWeapPos.Self.mWeapPos.TryGetValue(aWeapPosName, out aData))
				{
					Debug.Log(aWeapPosName + " null");
				}

				mWeapon.transform.localPosition = new Vector3(15, 50f, 17);
            	mWeapon.transform.localRotation = Quaternion.Euler(new Vector3(300, 270f, 112));
				mWeapon.transform.localScale = aData.Scale * 250;
			}
		}		
		if (aWData.LMeshName != string.Empty)
		{
			yield return MGameSys.DoStartCoroutine(LoadWeapon(aWData.LMeshName));
			if (!mWeaponAy.ContainsKey(aWData.LMeshName) ||
				mWeaponAy[aWData.LMeshName].mGo == null)
			{
				Debug.Log(iWeapID + "is not have weapon mesh(" + aWData.LMeshName + ")");
				yield break;
			}
			if (mWeaponAy[aWData.LMeshName].mGo != null)
			{
				mWeaponL = Instantiate(mWeaponAy[aWData.LMeshName].mGo) as GameObject;
				mWeaponLPrefabName = aWData.LMeshName;
				mWeaponL.transform.parent = transform;
				if (aWData.LMeshName != string.Empty)
				{
					string[] aStrAry = aWData.LMeshName.ToString().Split('_');
					aSide = "L";
					
					string aWeapPosName = "MG_" + aSide + "_" + aStrAry[0] + "_" + aStrAry[1];
					
					// The type of the left mesh, such as "sw" or "bow", picks the final offset
					// adjustment below.
					aTypeStr = aStrAry[0];
					
					if (!TWeapPos.Self.mWeapPos.TryGetValue(aWeapPosName, out aData))
					{
						Debug.Log(aWeapPosName + " null");
					}
					
					mWeaponL.transform.localPosition = new Vector3(-22, 25.6f, -3.5f);
            		mWeaponL.transform.rotation = 	Quaternion.Euler(new Vector3(300, 90f, 112));
					mWeaponL.transform.localScale = aData.Scale * 250;
				}
			}	
		}
		
		// Two-handed "sw" weapons move both meshes apart, and a lone left "bow" is raised. Other
		// combinations keep the offsets set above.
		if (aWData.MeshName != string.Empty)
		{
			if (aWData.LMeshName != string.Empty)
			{
				mWeaponType = "mace";
				if (aTypeStr == "sw")
				{
					mWeapon.transform.localPosition = new Vector3(75f, 8f, 17f);
					mWeaponL.transform.localPosition = new Vector3(-38f, 39f, -3.5f);
				}
			}
		}
		else if (aWData.LMeshName != string.Empty )
		{
			if (aTypeStr == "bow")
			{
				mWeaponL.transform.localPosition = new Vector3(6.4f, 105f, -3.5f);
			}
		}
	}
	
	/// <summary>
	/// Loads the monster, then equips the weapon ID stored in the same record.
	/// </summary>
	public IEnumerator SetNPCID(TFileMonsterDataC iDate)
	{
		yield return MGameSys.DoStartCoroutine(SetNPCID(iDate.ID));
		yield return StartCoroutine(SetWeapon(iDate.WID));
	}
	
	/// <summary>
	/// At quality level 0, every body material gets the "Custom/Texture" shader unless its texture
	/// name contains "_A". In the editor, shaders are otherwise looked up again by name with
	/// Shader.Find, so the bundle's shader reference is swapped for the editor's copy.
	/// </summary>
	public void SetQuality()
	{
		SkinnedMeshRenderer[] aRenders = mAvatar.mRole.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
		Shader aNewShader = null;
		Shader aFaceShader = null;
		if (QualitySettings.GetQualityLevel() == 0) //Low
		{
			aNewShader = Shader.Find("Custom/Texture");
			aFaceShader = aNewShader;
		}
		foreach (SkinnedMeshRenderer aRender in aRenders)
		{
			foreach(Material aM in aRender.materials)
			{	
				// Textures marked "_A" keep their bundle shader even at low quality.
				if (QualitySettings.GetQualityLevel() == 0 && aM.mainTexture.name.Contains("_A")) //full alpha
				{
					if (Application.isEditor)
						aM.shader = Shader.Find(aM.shader.name);					
					
					continue;
				}
				
				// Low Quality
				if (QualitySettings.GetQualityLevel() == 0) 
				{
					if (aM.mainTexture.name.Contains("face")) //face shader block
					{
						aM.shader = aFaceShader;    
					}
					else
					{
						aM.shader = aNewShader;
					}	
				}
				else
				{
					if (Application.isEditor)
						aM.shader =  Shader.Find(aM.shader.name);
				}
			}
		}
		
		// Particle materials using custom or echoLogin shaders are refreshed by name in the editor
		// only.
		if (Application.isEditor)
		{
			ParticleRenderer[] aParticleRenders = mAvatar.mRole.gameObject.GetComponentsInChildren<ParticleRenderer>();
			foreach (ParticleRenderer aR in aParticleRenders)
			{
				foreach(Material aM in aR.materials)
				{
					if (aM.shader.name.ToLower().Contains("custom") ||
						aM.shader.name.Contains("echoLogin"))
					{
						aM.shader =  Shader.Find(aM.shader.name);					
					}
				}
			}
		}
	}

	/// <summary>
	/// Defaults to asynchronous loading from the bundle.
	/// </summary>
	public static IEnumerator LoadWeapon(string iWeapMeshStr)
	{
		yield return MGameSys.DoStartCoroutine(LoadWeapon(iWeapMeshStr, true));
	}
	
	/// <summary>
	/// Loads a weapon prefab into mWeaponAy with reference counting. The first caller adds an empty
	/// entry and downloads it, while later callers for the same key wait for mGo and then add a
	/// reference. Every successful call adds exactly one reference, which UnloadWeapon later
	/// removes.
	/// </summary>
	public static IEnumerator LoadWeapon(string iWeapMeshStr, bool iIsAsync)
	{
		float aTime = 0;
		if (mWeaponAy.ContainsKey(iWeapMeshStr))
		{
			// Another coroutine is loading this key. The wait ends when mGo appears or the key is
			// removed by a failure, and 20 seconds of accumulated deltaTime count as a timeout.
			while (mWeaponAy.ContainsKey(iWeapMeshStr) && 
					mWeaponAy[iWeapMeshStr].mGo == null)
			{
				aTime+=Time.deltaTime;
				if (aTime > 20) //Load Time out
				{
					mWeaponAy.Remove(iWeapMeshStr);
					Debug.Log("Load " + iWeapMeshStr + " Time out");
					yield break;
				}
				yield return null;
			}
			// A reference is added only if the entry survived the wait.
			if (mWeaponAy.ContainsKey(iWeapMeshStr))
				mWeaponAy[iWeapMeshStr].mReferCnt++;
			yield break;
		}
		
		// The empty entry reserves the key so that concurrent calls wait instead of starting a
		// second download.
		mWeaponAy.Add(iWeapMeshStr, new sBundleContent());
		WWW aWWW = null;
		bool mSuccess = false;
		
		// The downloaded copy in the temporary cache is tried first, then the copy under
		// BundleBaseURL.
		string aFilePath = "file://" + Application.temporaryCachePath + "/" + GAssetDLoad.sSavePath + "/" + iWeapMeshStr + ".unity3d";
		if (IsFileExist(aFilePath))
		{
			aWWW = new WWW(aFilePath);
			yield return aWWW;
			if (aWWW.error != null && aWWW.error != string.Empty) //Inet Error block
			{
				Debug.Log(aWWW.error);
				aWWW.Dispose();
			}
			else
			{
				mSuccess = true;
			}
		}

		// The packaged bundle under Weap/ is only fetched when the cached file could not be read.
		aFilePath = BundleBaseURL + "Weap/" + iWeapMeshStr + ".unity3d";
		if (!mSuccess && IsFileExist(aFilePath))
		{
			aWWW = new WWW(BundleBaseURL + "Weap/" + iWeapMeshStr + ".unity3d");
			yield return aWWW;
			if (aWWW.error != null && aWWW.error != string.Empty) //Inet Error block
			{
				Debug.Log(aWWW.error);
				aWWW.Dispose();
			}
			else
			{
				mSuccess = true;
			}
		}

		// Removing the placeholder wakes the waiting callers, who then add no reference.
		if (!mSuccess)
		{
			mWeaponAy.Remove(iWeapMeshStr);
			Debug.Log("Load " + iWeapMeshStr + " Error");
			yield break;
		}
		
		AssetBundleRequest aRequest = null;
		// The async path yields until the bundle request finishes; the sync path loads inside the
		// try block.
		if (iIsAsync)
		{
			aRequest = aWWW.assetBundle.LoadAsync(iWeapMeshStr, typeof(GameObject));
			yield return aRequest;
		}
		
		try
		{
			if (iIsAsync)
			{
				// An entry already filled is left alone, and an entry removed during the wait is
				// recreated.
				if (mWeaponAy.ContainsKey(iWeapMeshStr))
				{
					if (mWeaponAy[iWeapMeshStr].mGo == null)
						mWeaponAy[iWeapMeshStr].mGo = aRequest.asset as GameObject;
				}
				else
				{
					mWeaponAy.Add(iWeapMeshStr, new sBundleContent());
					mWeaponAy[iWeapMeshStr].mGo = aRequest.asset as GameObject;
				}
			}
			else
			{
				if (mWeaponAy.ContainsKey(iWeapMeshStr))
				{
					if (mWeaponAy[iWeapMeshStr].mGo == null)
						mWeaponAy[iWeapMeshStr].mGo = aWWW.assetBundle.Load(iWeapMeshStr, typeof(GameObject)) as GameObject;
				}
				else
				{
					mWeaponAy.Add(iWeapMeshStr, new sBundleContent());
					mWeaponAy[iWeapMeshStr].mGo = aWWW.assetBundle.Load(iWeapMeshStr, typeof(GameObject)) as GameObject;
				}
			}
			
			// The count grows only when the prefab was really obtained.
			if (mWeaponAy[iWeapMeshStr].mGo != null)
				mWeaponAy[iWeapMeshStr].mReferCnt++;
			
			// In the editor, custom and echoLogin shaders on the prefab and its particles are
			// looked up again by name.
			if (Application.isEditor)
			{
				MeshRenderer[] aRAy = mWeaponAy[iWeapMeshStr].mGo.GetComponents<MeshRenderer>();
				foreach(MeshRenderer aR in aRAy)
				{
					foreach(Material aM in aR.materials)
					{
						if (aM.shader.name.ToLower().Contains("custom") ||
							aM.shader.name.Contains("echoLogin"))
						{
							aM.shader =  Shader.Find(aM.shader.name);					
						}
					}
				}
				//particle
				ParticleRenderer[] aPRay = mWeaponAy[iWeapMeshStr].mGo.GetComponentsInChildren<ParticleRenderer>(true);
				foreach(ParticleRenderer aR in aPRay)
				{
					foreach(Material aM in aR.materials)
					{
						if (aM.shader.name.ToLower().Contains("custom") ||
							aM.shader.name.Contains("echoLogin"))
						{
							aM.shader =  Shader.Find(aM.shader.name);					
						}
					}
				}
			}
		}
		catch (System.Exception e)
		{
			if (iWeapMeshStr.Contains(iWeapMeshStr))
			{
				mWeaponAy.Remove(iWeapMeshStr);
			}
			Debug.Log(iWeapMeshStr + "  " + e);
		}
		
		// Unload(false) frees the bundle while keeping the prefab already loaded from it, so
		// cached entries stay usable.
		aWWW.assetBundle.Unload(false);
		aWWW.Dispose();
	}
	/// <summary>
	/// Releases one reference. For example, a count of 2 becomes 1 and the prefab stays, while 1
	/// becomes 0 and the prefab is destroyed and its key removed. Empty or unknown names are
	/// ignored.
	/// </summary>
	public static void UnloadWeapon(string iWeapMeshStr)
	{
		if (iWeapMeshStr == string.Empty)
			return;
		
		if (!mWeaponAy.ContainsKey(iWeapMeshStr))
			return;	
		
		if (mWeaponAy[iWeapMeshStr].mReferCnt > 0)
			mWeaponAy[iWeapMeshStr].mReferCnt--;
		
		if (mWeaponAy[iWeapMeshStr].mReferCnt != 0)
			return;
		
		// The prefab is an asset, not a scene object, so DestroyImmediate needs
		// allowDestroyingAssets set to true.
		DestroyImmediate(mWeaponAy[iWeapMeshStr].mGo, true);
		mWeaponAy.Remove(iWeapMeshStr);
		MMapChanSys.Self.mNeedUnloadUnuse = true;
	}

	/// <summary>
	/// Only EME values 1 to 5 with a nonzero STAR build an effect. The prefab name is
	/// StarParticle[EME-1][STAR-1], so EME 2 and STAR 3 read [1][2].
	/// </summary>
	public void BuildBossParticle(TFileMonsterDataC aData)
	{
		if (aData.EME < 1)
			return;
		
		if (aData.EME > 5)
			return;
		
		if (aData.STAR == 0) //when NPC
			return;
		
		mBossParticle = Instantiate(Resources.Load("Puzzle/StarP/" + PuzzleConst.StarParticle[aData.EME - 1][aData.STAR - 1])) as GameObject;
		// The effect is first placed at the role's origin at unit scale, then moved under Bip01 so
		// that it follows the skeleton. It starts hidden until SetBossParticleVisible shows it.
		mBossParticle.transform.parent = oRole.transform;
		mBossParticle.transform.localScale = Vector3.one;
		mBossParticle.transform.localPosition = Vector3.zero;
		mBossParticle.transform.parent = oRole.transform.FindChild("Bip01");
		
		mBossParticle.SetActive(false);
	}
	public void SetBossParticleVisible(bool iVisible)
	{
		if (mBossParticle == null)
			return;
		
		mBossParticle.SetActive(iVisible);
	}
	
	/// <summary>
	/// Uses the same EME range and table indexing as BuildBossParticle with StarParticlePlayer.
	/// SetNPCID calls it when aShowParticle is true.
	/// </summary>
	public void BuildPlayerParticle(TFileMonsterDataC aData)
	{
		if (aData.EME < 1)
			return;
		
		if (aData.EME > 5)
			return;
		
		mPlayerParticle = Instantiate(Resources.Load("Puzzle/StarPlayer/" + PuzzleConst.StarParticlePlayer[aData.EME - 1][aData.STAR - 1])) as GameObject;
		mPlayerParticle.transform.parent = oRole.transform;
		mPlayerParticle.transform.localScale = Vector3.one;
		// The effect sits 0.5 above the role's origin. It moves under Bip01 only if that bone
		// exists, and it starts visible.
		mPlayerParticle.transform.localPosition = new Vector3(0, 0.5f, 0);
		Transform aParent = oRole.transform.FindChild("Bip01");
		if (aParent != null)
			mPlayerParticle.transform.parent = aParent;
		
		mPlayerParticle.SetActive(true);
	}
	public void SetPlayerParticleVisible(bool iVisible)
	{
		if (mPlayerParticle == null)
			return;
		
		mPlayerParticle.SetActive(iVisible);
	}
	
	private void OnEnable() //for handle
	{
		// Re-enabling a loaded character restarts idle, since OnDisable stopped every coroutine on
		// this component.
		if (oRole != null)
		{
			StartCoroutine(PlayAnim(eSangoAnim.Idle));
		}
	}
	
	/// <summary>
	/// Loads one face texture into mFaces. Names not starting with LB, MB, LG or MG are skipped,
	/// and names shorter than two characters make Substring throw. Concurrent callers wait on the
	/// null placeholder for up to 20 seconds, like LoadWeapon.
	/// </summary>
	public static IEnumerator LoadFace(string aFaceStr)
	{
		float aTime = 0;
		if (aFaceStr.Substring(0, 2) != "LB" &&
			aFaceStr.Substring(0, 2) != "MB" &&
			aFaceStr.Substring(0, 2) != "LG" &&
			aFaceStr.Substring(0, 2) != "MG")
		{
			yield break;
		}
		
		if (mFaces.ContainsKey(aFaceStr))
		{
			while (mFaces.ContainsKey(aFaceStr) &&
					mFaces[aFaceStr] == null)
			{
				aTime+=Time.deltaTime;
				if (aTime > 20) //Load Time out
				{
					mFaces.Remove(aFaceStr);
					Debug.Log("Load " + aFaceStr + " Time out");
					yield break;
				}
				yield return null;
			}
			yield break;
		}
		
		// A null value reserves the key while the download runs; failure removes it again.
		mFaces.Add(aFaceStr, null);
		string aFaceKind = aFaceStr.Substring(0, 2);
		WWW aWWW = null;
		bool mSuccess = false;
		
		string aFilePath = "file://" + Application.temporaryCachePath + "/" + GAssetDLoad.sSavePath + "/" + aFaceStr + ".unity3d";
		if (IsFileExist(aFilePath)) //Local Path
		{
			aWWW = new WWW(aFilePath);
			yield return aWWW;
			if (aWWW.error != null && aWWW.error != string.Empty) //Inet Error block
			{
				Debug.Log(aWWW.error);
				aWWW.Dispose();
			}
			else
			{
				mSuccess = true;
			}
		}

		// The packaged bundle lies in a folder named "F" plus the first two letters, for example
		// "FMB/" for names starting with "MB".
		aFilePath = BundleBaseURL + "F" + aFaceKind + "/" + aFaceStr + ".unity3d";
		if (!mSuccess) //comeing path
		{
			aWWW = new WWW(BundleBaseURL + "F" + aFaceKind + "/" + aFaceStr + ".unity3d");
			yield return aWWW;
			if (aWWW.error != null && aWWW.error != string.Empty) //Inet Error block
			{
				Debug.Log(aWWW.error);
				aWWW.Dispose();
			}
			else
			{
				mSuccess = true;
			}
		}

		if (!mSuccess)
		{
			mFaces.Remove(aFaceStr);
			Debug.Log("Load " + aFaceStr + " Error");
			yield break;
		}
		
		try
		{
			if (mFaces.ContainsKey(aFaceStr))
			{
				if (mFaces[aFaceStr] == null)
				{
					// The texture inside the bundle has the same name as the bundle.
					mFaces[aFaceStr] = aWWW.assetBundle.Load(aFaceStr) as Texture2D;
				}
			}
			else
			{
				mFaces.Add(aFaceStr, aWWW.assetBundle.Load(aFaceStr) as Texture2D);
			}
		}
		catch(System.Exception e)
		{
			Debug.Log(aFaceStr + "  " + e);
		}
		
		aWWW.assetBundle.Unload(false);
		aWWW.Dispose();
	}
	
	/// <summary>
	/// Trims the shared caches by count, depending on the memory level. At level 1, bodies are
	/// cleared from 40 entries and weapons from 80; at level 0, from 15 and 30.
	/// </summary>
	public static void FreeBundleDataInLobby()
	{
		if (MGameSys.Self.mMemoryLevel ==  1) //警示記憶體等級
		{
			if (Avatar.mNpcAy.Count >= 40)
			{
				Avatar.ClearNpcAy();
			}
			if (mWeaponAy.Count >= 80)
			{
				ClearWeaponAy();
			}
		}
		
		if (MGameSys.Self.mMemoryLevel == 0) //警示記憶體等級
		{
			if (Avatar.mNpcAy.Count >= 15)
			{
				Avatar.ClearNpcAy();
			}
			if (mWeaponAy.Count >= 30)
			{
				ClearWeaponAy();
			}
		}
	}
	
	/// <summary>
	/// Every cached weapon prefab is destroyed whatever its reference count.
	/// </summary>
	public static void ClearWeaponAy()
	{
		foreach (KeyValuePair<string, sBundleContent> aPair in mWeaponAy)
		{
			DestroyImmediate(aPair.Value.mGo, true);
		}
		mWeaponAy.Clear();
	}
	public static void ClearFaceAy()
	{
		foreach (KeyValuePair<string, Texture> aPair in mFaces)
		{
			DestroyImmediate(aPair.Value, true);
		}
		mFaces.Clear();
	}
	
	/// <summary>
	/// Empties all four caches. Animation clips are only forgotten, not destroyed, while faces,
	/// weapons and bodies are cleared through their own methods.
	/// </summary>
	public static void FreeBundleData()
	{
		mAnims.Clear();
		ClearFaceAy();
		ClearWeaponAy();
		Avatar.ClearNpcAy();
	}
		
	/// <summary>
	/// Loads one animation clip into mAnims with the same placeholder, 20-second wait and
	/// cache-then-package order as LoadFace. The clip is held by an AnimHolder asset named "Anim"
	/// inside the bundle.
	/// </summary>
	public static IEnumerator LoadAnim(string aAnimStr)
	{
		float aTime = 0;
		if (mAnims.ContainsKey(aAnimStr))
		{
			while (mAnims.ContainsKey(aAnimStr) && mAnims[aAnimStr] == null)
			{
				yield return null;
				aTime+=Time.deltaTime;
				if (aTime > 20) //Load Time out
				{
					mAnims.Remove(aAnimStr);
					Debug.Log("Load " + aAnimStr + " Time out");
					yield break;
				}
			}
			yield break;
		}
		
		mAnims.Add(aAnimStr, null);
		WWW aWWW = null;
		bool mSuccess = false;
		
		string aFilePath = "file://" + Application.temporaryCachePath + "/" + GAssetDLoad.sSavePath + "/" + aAnimStr + ".assetbundle";
		if (IsFileExist(aFilePath)) //Local Path
		{
			aWWW = new WWW(aFilePath);
			yield return aWWW;
			if (aWWW.error != null && aWWW.error != string.Empty) //Inet Error block
			{
				Debug.Log(aWWW.error);
				aWWW.Dispose();
			}
			else
			{
				mSuccess = true;
			}
		}
		
		aFilePath = BundleBaseURL + "Anim/" + aAnimStr + ".assetbundle";
		if (!mSuccess) //comeing path
		{
			aWWW = new WWW(BundleBaseURL + "Anim/" + aAnimStr + ".assetbundle");
			yield return aWWW;
			if (aWWW.error != null && aWWW.error != string.Empty) //Inet Error block
			{
				Debug.Log(aWWW.error);
				aWWW.Dispose();
			}
			else
			{
				mSuccess = true;
			}
		}
		
		if (!mSuccess)
		{
			mAnims.Remove(aAnimStr);
			Debug.Log("Load " + aAnimStr + " Error");
			yield break;
		}
		
		try
		{
			if (mAnims.ContainsKey(aAnimStr))
			{
				if (mAnims[aAnimStr] == null)
				{	
					mAnims[aAnimStr] = ((AnimHolder)aWWW.assetBundle.Load("Anim")).mContent;
				}
			}
			else
			{
				mAnims.Add(aAnimStr, ((AnimHolder)aWWW.assetBundle.Load("Anim")).mContent);
			}
		}
		catch(System.Exception e)
		{
			Debug.Log(aAnimStr + "  " + e);
		}
		
		aWWW.assetBundle.Unload(false);
		aWWW.Dispose();
	}
	
	/// <summary>
	/// Makes sure a clip exists on the role before it plays. Only LB, MB, LG and MG bodies fetch
	/// clips on demand, while other body types rely on the clips built into their model.
	/// </summary>
	private IEnumerator ChkAnim(string aAnimStr)
	{
		if (!gameObject.activeInHierarchy)
			yield break;
		
		if (mAvatar.oRole == null)
		{
			Debug.Log(gameObject.name + " ChkAnim oRole is null");
			yield break;
		}
		
		switch(mBodyType)
		{
		case "MB":
		case "LB":
		case "MG":
		case "LG":
			break;
		default :
			yield break;
		}
		
		if (mAvatar.oRole.animation[aAnimStr] != null)
			yield break;
		
		
		// A second attempt follows when the first one removed the key after an error or timeout.
		yield return MGameSys.DoStartCoroutine(LoadAnim(aAnimStr));
		if (!mAnims.ContainsKey(aAnimStr))
		{
			yield return MGameSys.DoStartCoroutine(LoadAnim(aAnimStr));
		}
		
		if (!mAnims.ContainsKey(aAnimStr) || mAnims[aAnimStr] == null)
		{
			Debug.Log("Load " + aAnimStr + " Error");
			yield break;
		}
		
		// The role is checked again because Clear may have run while the clip was loading.
		if (mAvatar.oRole == null)
		{
			Debug.Log(mAvatar.name + " ChkAnim oRole is null");
			yield break;
		}
		mAvatar.oRole.animation.AddClip(mAnims[aAnimStr], aAnimStr);
		
		// Clips added later follow the same layer rules as in SetNPCID, with sit01b, talk and def
		// also counted as looping states.
		if (aAnimStr.Contains("idle") || aAnimStr.Contains("ready") || aAnimStr.Contains("weak")
			|| aAnimStr.Contains("walk") || aAnimStr.Contains("run") || aAnimStr.Contains("bust_2") ||
			aAnimStr.Contains("sit01b") || aAnimStr.Contains("talk") || aAnimStr.Contains("def"))
		{
			mAvatar.oRole.animation[aAnimStr].layer = 1;
			mAvatar.oRole.animation[aAnimStr].wrapMode = WrapMode.Loop;
		}
		else if (aAnimStr.Contains("die"))
		{
			mAvatar.oRole.animation[aAnimStr].layer = 1;
			mAvatar.oRole.animation[aAnimStr].wrapMode = WrapMode.ClampForever;
		}
		else
		{
			mAvatar.oRole.animation[aAnimStr].layer = 2;
			mAvatar.oRole.animation[aAnimStr].wrapMode = WrapMode.Once;
		}
	}
	
	/// <summary>
	/// Builds a clip name as body prefix, "@", then the action. For body "MB" and weapon type "sw",
	/// Atk1 gives "MB@sw_atk_01". With mWeaponType "un", the weapon-neutral names such as
	/// "MB@idle01" are used.
	/// </summary>
	public string GetAnimStr(eSangoAnim aAnim)
	{
		switch (aAnim)
		{
		case eSangoAnim.Atk1:
			return mBodyAnimStr + "@" + mWeaponType + "_atk_01";
			
		case eSangoAnim.Atk2:
			return mBodyAnimStr + "@" + mWeaponType + "_atk_02";
			
		case eSangoAnim.SpAtk1:
			return mBodyAnimStr + "@" + mWeaponType + "_ski_01";
			
		case eSangoAnim.SpAtk2:
			return mBodyAnimStr + "@" + mWeaponType + "_ski_02";
			
		case eSangoAnim.SpAtk3:
			return mBodyAnimStr + "@" + mWeaponType + "_ski_03";
			
		case eSangoAnim.Hited:
			if (mWeaponType == "un") return mBodyAnimStr + "@hit01";
			
			return mBodyAnimStr + "@" + mWeaponType + "_hit";
		case eSangoAnim.Die:
			return mBodyAnimStr + "@die01";
		case eSangoAnim.Ready:
			if (mWeaponType == "un") return mBodyAnimStr + "@ready01";
			
			return mBodyAnimStr + "@" + mWeaponType + "_idle_fight";
		case eSangoAnim.Idle:
			if (mWeaponType == "un") return mBodyAnimStr + "@idle01";

			return mBodyAnimStr + "@" + mWeaponType + "_idle";
		case eSangoAnim.Weak:
			if (mWeaponType == "un") return  mBodyAnimStr + "@weak01";
			
			return mBodyAnimStr + "@" + mWeaponType + "_weak";
		case eSangoAnim.Walk:
			return mBodyAnimStr + "@walk01";
		case eSangoAnim.Run:
			return mBodyAnimStr + "@run01";
		case eSangoAnim.Jump:
			return mBodyAnimStr + "@jump_1";
		case eSangoAnim.Bust:
			return mBodyAnimStr + "@bust_2";
		case eSangoAnim.Dash:
			if (mWeaponType == "un") return mBodyAnimStr + "@dash";
			
			return mBodyAnimStr + "@" + mWeaponType + "_dash";
		case eSangoAnim.Def:
			if (mWeaponType == "un") return mBodyAnimStr + "@def";
			
			return mBodyAnimStr + "@" + mWeaponType + "_def";
		case eSangoAnim.Dizzy:
			if (mWeaponType == "un") return mBodyAnimStr + "@dizzy01";
			
			return mBodyAnimStr + "@" + mWeaponType + "_dizzy";
		case eSangoAnim.Dodge:
			if (mWeaponType == "un") return mBodyAnimStr + "@dodge01";
			
			return mBodyAnimStr + "@" + mWeaponType + "_dodge";
		case eSangoAnim.Down:
			return mBodyAnimStr + "@down01";
		case eSangoAnim.Wave:
			return mBodyAnimStr + "@wave";
		case eSangoAnim.Salute:
			return mBodyAnimStr + "@salute";
		case eSangoAnim.Talk1:
			return mBodyAnimStr + "@talk01";
		case eSangoAnim.Talk2:
			return mBodyAnimStr + "@talk02";
		case eSangoAnim.Talk3:
			return mBodyAnimStr + "@talk03";
		case eSangoAnim.Talk4:
			return mBodyAnimStr + "@talk04";
		case eSangoAnim.Cry:
			return mBodyAnimStr + "@cry";
		case eSangoAnim.Lol:
			return mBodyAnimStr + "@lol";
		case eSangoAnim.Cheer:
			return mBodyAnimStr + "@cheer";
		case eSangoAnim.Kiss:
			return mBodyAnimStr + "@kiss";
		case eSangoAnim.Shy:
			return mBodyAnimStr + "@shy";
		case eSangoAnim.Angry:
			return mBodyAnimStr + "@angry";
		case eSangoAnim.Surprise:
			return mBodyAnimStr + "@surprise";
		case eSangoAnim.Smile:
			return mBodyAnimStr + "@smile";
		case eSangoAnim.Orz:
			return mBodyAnimStr + "@orz";
		case eSangoAnim.Pride:
			return mBodyAnimStr + "@pride";
		case eSangoAnim.Dull:
			return mBodyAnimStr + "@dull";
		case eSangoAnim.Provoke:
			return mBodyAnimStr + "@provoke";
		case eSangoAnim.Fear:
			return mBodyAnimStr + "@fear";
		case eSangoAnim.SitDown:
			return mBodyAnimStr + "@sit01a";
		case eSangoAnim.Sitting:
			return mBodyAnimStr + "@sit01b";
		case eSangoAnim.StandUp:
			return mBodyAnimStr + "@sit01c";
		case eSangoAnim.Turn:
			return mBodyAnimStr + "@turnning";
		case eSangoAnim.Playertouch:
			return mBodyAnimStr + "@playertouch01";
		case eSangoAnim.Ready2:
			if (mWeaponType == "un") return mBodyAnimStr + "@ready01";
			
			return mBodyAnimStr + "@" + mWeaponType + "_idle_fight";
		case eSangoAnim.sleep:
			if (mWeaponType == "un") return mBodyAnimStr + "@idle01";
			
			return mBodyAnimStr + "@" + mWeaponType + "_idle";
		// Any action not listed falls back to the idle clip name.
		default:
			if (mWeaponType == "un") return mBodyAnimStr + "@idle01";
			
			return mBodyAnimStr + "@" + mWeaponType + "_idle";
		}
	}
	
	public float GetAnimTime(eSangoAnim aAnim)
	{
		return mAvatar.GetAnimTime(GetAnimStr(aAnim));
	}
	
	/// <summary>
	/// On-demand body types are assumed to have a second attack because ChkAnim loads it when
	/// needed. Other bodies must already hold the clip.
	/// </summary>
	public bool ChkAtk2()
	{
		switch (mBodyType)
		{
		case "MB":
		case "LB":
		case "MG":
		case "LG":
			return true;
		}
		return mAvatar.oRole.animation[GetAnimStr(eSangoAnim.Atk2)] != null;
	}
	
	public bool HaveAnim(eSangoAnim iAnim)
	{
		return mAvatar.oRole.animation[GetAnimStr(iAnim)] != null;
	}
	
	public eSangoAnim[] GetAllAtkAnimAry()
	{
		eSangoAnim[] aAnimAry = {eSangoAnim.Atk1, eSangoAnim.Atk2, eSangoAnim.SpAtk1, eSangoAnim.SpAtk2, eSangoAnim.SpAtk3};
		return GetExistAnim(aAnimAry);
	}
	
	public eSangoAnim[] GetNormalAtkAnimAry()
	{
		eSangoAnim[] aAnimAry = {eSangoAnim.Atk1, eSangoAnim.Atk2};
		return GetExistAnim(aAnimAry);
	}
	
	/// <summary>
	/// For LB, MB, LG and MG the list is returned unchanged. For other body types, actions whose
	/// clip is absent from the role are removed.
	/// </summary>
	private eSangoAnim[] GetExistAnim(eSangoAnim[] iAnim)
	{
		switch (mBodyType)
		{
		case "MB":
		case "LB":
		case "MG":
		case "LG":
			return iAnim;
		}
		
		List<eSangoAnim> aAnimLst = new List<eSangoAnim>();
		for (int i = 0; i < iAnim.Length; i++)
		{
			if (HaveAnim(iAnim[i]))
			{
				aAnimLst.Add(iAnim[i]);
			}
		}
		
		return aAnimLst.ToArray();
	}
	
	public bool IsPlaying(eSangoAnim iAnim)
	{
		string aAnimStr = GetAnimStr(iAnim);
		return mAvatar.IsPlaying(aAnimStr);
	}
	
	/// <summary>
	/// Plays with a random face (face ID 0) at normal speed (1).
	/// </summary>
	public IEnumerator PlayAnim(eSangoAnim iAnim)
	{
		if (!gameObject.activeInHierarchy)
			yield break;
		yield return StartCoroutine(PlayAnim(iAnim, 0));
	}
	public IEnumerator PlayAnim(eSangoAnim iAnim, int iFaceTimeID)
	{
		if (!gameObject.activeInHierarchy)
			yield break;
		yield return StartCoroutine(PlayAnim(iAnim, iFaceTimeID, 1));
	}
	
	/// <summary>
	/// Sets the state to return to after an action and starts it at once. SitDown leads to Sitting,
	/// the listed emotes and StandUp lead to Idle, and other actions change nothing.
	/// </summary>
	public IEnumerator ChkIdle(eSangoAnim aAnim)
	{
		if (!gameObject.activeInHierarchy)
			yield break;
		
		string aIdle;
		switch (aAnim)
		{
		case eSangoAnim.SitDown:
			aIdle = GetAnimStr(eSangoAnim.Sitting);
			yield return StartCoroutine(ChkAnim(aIdle));
			mIdleAnim = eSangoAnim.Sitting;
			mAvatar.PlayAnim(aIdle);
			break;
			
		case eSangoAnim.Wave:
		case eSangoAnim.Salute:
		case eSangoAnim.Cry:
		case eSangoAnim.Lol:
		case eSangoAnim.Cheer:
		case eSangoAnim.Kiss:
		case eSangoAnim.Shy:
		case eSangoAnim.Angry:
		case eSangoAnim.Surprise:
		case eSangoAnim.Smile:
		case eSangoAnim.Orz:
		case eSangoAnim.Pride:
		case eSangoAnim.Dull:
		case eSangoAnim.Provoke:
		case eSangoAnim.Fear:
		case eSangoAnim.StandUp:
		case eSangoAnim.Playertouch:
			aIdle = GetAnimStr(eSangoAnim.Idle);
			yield return StartCoroutine(ChkAnim(aIdle));
			mIdleAnim = eSangoAnim.Idle;
			mAvatar.PlayAnim(aIdle);
			break;
		}
	}

	/// <summary>
	/// Loads the clip, prepares the follow-up idle, then plays. Layer-2 actions play over the idle
	/// already started on layer 1, wait until they finish and then restore the idle face. Layer-1
	/// states become the new mIdleAnim and start without waiting.
	/// </summary>
	public IEnumerator PlayAnim(eSangoAnim aAnim, int iFaceTimeID, float iSpeed)
	{
		if (gameObject == null)
			yield break;
		
		if (!gameObject.activeInHierarchy)
			yield break;
		
		if (oRole == null)
			yield break;
	
		mNowAnimStr = GetAnimStr(aAnim);
		yield return StartCoroutine(ChkAnim(mNowAnimStr));
		yield return StartCoroutine(ChkIdle(aAnim));
		
		if (!gameObject.activeInHierarchy)
			yield break;
		
		if (mAvatar.oRole == null)
			yield break;
		
		// A clip that could not be loaded or is not on the model ends the call without playing
		// anything.
		if (mAvatar.oRole.animation[mNowAnimStr] == null)
		{
			yield break;
		}
		
		if (this != null &&
			gameObject != null)
		{
			if (mAvatar.GetAnimLayer(mNowAnimStr) == 2) //only layer 2 anim blue face action
			{
				StartCoroutine(ChgFace(aAnim, iFaceTimeID));
				yield return StartCoroutine(mAvatar.CoPlayAnimSpeed(mNowAnimStr, iSpeed));
				// Clearing the token lets the idle face start even when it uses the same
				// face-timing ID as the action.
				mNowFaceTimeID = 0;
				if (this != null &&
					gameObject != null &&
					gameObject.activeInHierarchy)
				{
					StartCoroutine(ChgFace(mIdleAnim, 0));
				}
			}
			else
			{		
				mIdleAnim = aAnim;
				
				if (this != null &&
					gameObject != null &&
					gameObject.activeInHierarchy)
				{
					StartCoroutine(ChgFace(aAnim, iFaceTimeID));
				}
				mAvatar.PlayAnimSpeed(mNowAnimStr, iSpeed);
			}
		}
	}
	
	/// <summary>
	/// Only LB, MB, LG and MG bodies change faces. With iFaceTimeID 0, a timing is picked at random
	/// from the ActFace row numbered (int)aAnim + 1.
	/// </summary>
	private IEnumerator ChgFace(eSangoAnim aAnim, int iFaceTimeID)
	{
		if (!gameObject.activeInHierarchy)
			yield break;
		
		switch(mBodyType)
		{
		case "MB":
		case "LB":
		case "MG":
		case "LG":
			break;
		default :
			yield break;
		}	
		
		if (iFaceTimeID == 0)
		{
			TActFace aActFace = TActFaceData.Self.mData.FindData((int)aAnim + 1);
			// A zero first entry means the row has no face timings for this action.
			if (aActFace.FactTimeAy[1] == 0)
			{
				Debug.Log("Can't Find Action " + aAnim + " in ActFaceData");
				yield break;
			}
			
			// Entry 0 holds the count, and the int Random.Range excludes its upper bound. For a
			// count of 3 it picks entry 1, 2 or 3.
			StartCoroutine(PlayFace(aActFace.FactTimeAy[Random.Range(1, aActFace.FactTimeAy[0] + 1)]));
			
			yield break;
		}
		
		StartCoroutine(PlayFace(iFaceTimeID));
	}
	
	/// <summary>
	/// Shows the faces of one face-timing entry. With a single face it sets that texture once; with
	/// two it alternates them until mNowFaceTimeID changes. Asking for the timing already running
	/// does nothing.
	/// </summary>
	private IEnumerator PlayFace(int iFaceTimeID)
	{
		if (mFace == null)
			yield break;
		
		if (mNowFaceTimeID == iFaceTimeID)
			yield break;
		
		mNowFaceTimeID = iFaceTimeID;
		TFaceTime aFaceTime = TFaceTimeData.Self.mData.FindData(iFaceTimeID);
		string aFace1 = string.Empty;
		string aFace2 = string.Empty;
		if (aFaceTime.FaceID1 != 0)
		{
			aFace1 = TFacceEmotionStrData.Self.FindStr(aFaceTime.FaceID1, mBodyType, mFaceType);
		}
		if (aFaceTime.FaceID2 != 0)
		{
			aFace2 = TFacceEmotionStrData.Self.FindStr(aFaceTime.FaceID2, mBodyType, mFaceType);
		}
		if (aFace1 != string.Empty) //load face texture block
		{
			yield return MGameSys.DoStartCoroutine(LoadFace(aFace1));
		}
		else
		{
			yield break;
		}
		
		if (aFace2 != string.Empty) //load face texture block
		{
			yield return MGameSys.DoStartCoroutine(LoadFace(aFace2));
		}
		
		// Another face request may have started while the textures loaded, and in that case this
		// one is abandoned.
		if (mNowFaceTimeID != iFaceTimeID)
			yield break;
		
		if (aFaceTime.FaceID2 == 0)
		{
			if (mFaces.ContainsKey(aFace1) && mFaces[aFace1] != null)
			{
				mFace.mainTexture = mFaces[aFace1];
			}
			else
			{
				Debug.Log(aFace1 + " not contain");
			}
			yield break;
		}
		
		if (aFace2 == string.Empty)
			yield break;
		
		if (!mFaces.ContainsKey(aFace1))
		{
			Debug.Log(aFace1 + " not contain");
			yield break;
		}
		if (!mFaces.ContainsKey(aFace2))
		{
			Debug.Log(aFace2 + " not contain");
			yield break;
		}
		
		// Times are in milliseconds, so a Time1 of 200 shows face 1 for 0.2 seconds before face 2.
		// The token is checked after each wait so that a newer request ends the loop.
		while (mNowFaceTimeID == iFaceTimeID)
		{
			if (!mFaces.ContainsKey(aFace1))
			{
				Debug.Log(aFace1 + " not contain");
				yield break;
			}
			mFace.mainTexture = mFaces[aFace1];
			yield return new WaitForSeconds(aFaceTime.Time1 / 1000f);
			if (mNowFaceTimeID != iFaceTimeID)
				yield break;
			
			if (!mFaces.ContainsKey(aFace2))
			{
				Debug.Log(aFace2 + " not contain");
				yield break;
			}
			mFace.mainTexture = mFaces[aFace2];
			yield return new WaitForSeconds(aFaceTime.Time2 / 1000f);
		}
	}
	
	/// <summary>
	/// Like PlayAnim but without face changes or idle tracking; the time and speed are passed
	/// straight to Avatar.
	/// </summary>
	public IEnumerator PlayAnimTime(eSangoAnim aAnim, float aTime)
	{
		mNowAnimStr = GetAnimStr(aAnim);
		yield return StartCoroutine(ChkAnim(mNowAnimStr));
		mAvatar.PlayAnim(mNowAnimStr, aTime);
	}
	public IEnumerator PlayAnimSpeed(eSangoAnim aAnim, float aSpeed)
	{
		mNowAnimStr = GetAnimStr(aAnim);
		yield return StartCoroutine(ChkAnim(mNowAnimStr));
		mAvatar.PlayAnimSpeed(mNowAnimStr, aSpeed);
	}
	public IEnumerator CoPlayAnimSpeed(eSangoAnim aAnim, float aSpeed)
	{
		mDoAct = true;
		mNowAnimStr = GetAnimStr(aAnim);
		yield return StartCoroutine(ChkAnim(mNowAnimStr));
		yield return StartCoroutine(mAvatar.CoPlayAnimSpeed(mNowAnimStr, aSpeed));
		mDoAct = false;
	}
	public void StopAnim()
	{
		mAvatar.StopAnim();
	}
	
	/// <summary>
	/// Plays the weapon sound registered for the current clip in TAnimEvent as
	/// "Weapon/&lt;name&gt;.wav". It returns early when no music system exists or the clip has no
	/// entry.
	/// </summary>
	private void AnimEvent(int iStep)
	{
		if (MGameSys.Self.mMusic == null)
			return;
		
		if (!TAnimEvent.Self.mDataAy.ContainsKey(mNowAnimStr))
		{
			Debug.Log("AnimEvent is not have Key(" + mNowAnimStr + ")");
			return;
		}
			
		string aS = (string)TAnimEvent.Self.mDataAy[mNowAnimStr].Sud;
		
		bool aCanPlayEff = true;
		
		// During the game scene at memory level 0 or quality level 0, sounds play only when the
		// current round is the stage's last.
		if (MMapChanSys.Self.mScene == EScene.Game)
		{
			if (MGameSys.Self.mMemoryLevel == 0 || QualitySettings.GetQualityLevel() == 0) //防止第一關的音效被打斷
			{
				if (Puzzle.Self.mStage.mRound != Puzzle.Self.mStage.mStageLen - 1)
				{
					aCanPlayEff = false;
				}
			}
		}
		
		if (aCanPlayEff)
		{			
			StartCoroutine(MGameSys.Self.mMusic.PlayEffFormStream("Weapon/" + aS + ".wav"));
		}
	}
	
	
	/// <summary>
	/// Root of the packaged bundles. On device it is the APK's assets/Android folder read through a
	/// jar URL, and in the editor it is StreamingAssets/Android.
	/// </summary>
	public static string BundleBaseURL
	{
		get
		{
			if(!Application.isEditor)
				return "jar:file://" + Application.dataPath + "!/assets/Android/";  
			else
				return "file://" + Application.dataPath + "/StreamingAssets/Android/";
		}
	}
	
	
	
	//功能為移除unity Application.CalculateLength bug
	private static bool IsFileExist(string iPath) //移除計算
	{
		// Every path counts as present, so loaders always try the cached file first and learn of a
		// missing file only from the WWW error.
		return true;
	}	
}
