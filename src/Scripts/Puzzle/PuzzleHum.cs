/*
 * Builds, updates and animates one combatant of the match-three battle, either a player character
 * or a monster. First, one SetNPCID overload fills its stats from the monster file, its level and
 * mark, and its equipment. Then StageInit and RoundInit reset the state that lasts for a stage or
 * a round. During a round, cleared gems feed the AddMainEle, AddSubEle and Add*EleNum counters,
 * and damage is applied through AtkHum into mAtkData or mSubAtkData. Skills go through UseSkill
 * first, where iIsUse false is a dry check, and then through PlayUseSkill, which animates the
 * results UseSkill left in those records. Health changes lower or raise mHp and set
 * mRequestUpdateBlood, and Update then starts UpdateBlood to move the displayed bar toward mHp.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Several virtual members have empty or minimal bodies here, such as PlayAtkEmeny, GoDie and
/// SkillHealMaxHp. The code also casts itself or its enemies to PuzzleEnemy, PuzzlePvPEnemy and
/// PuzzlePvPPet, so those types supply the specialised behaviour. Many passive queries read the
/// arrays of Puzzle.Self.mPvEPlayer[0], not this object's own arrays.
/// </summary>
public class PuzzleHum : MonoBehaviour
{
    /// <summary>
    /// One row of the PvE auto-attack table. GetPvEAutoAtk uses BaseAtk as the multiplier for one
    /// cleared gem and adds EleNumAtk for each further gem.
    /// </summary>
    public struct sPvEAutoAtk
    {
        /// <summary>
        /// The rows must stay in ascending Level order. GetPvEAutoAtk scans from the last row
        /// backwards and uses the first row whose Level the attacker reaches.
        /// </summary>
        public int Level;       //等級
        public float BaseAtk;   //2個屬性攻擊力倍率
        public float EleNumAtk;
        public sPvEAutoAtk(int iLevel, float iBaseAtk, float iEleNumAtk) { Level = iLevel; BaseAtk = iBaseAtk; EleNumAtk = iEleNumAtk; }
    }
    /// <summary>
    /// Unity creates MonoBehaviours itself, so no setup happens here. Stats come from SetNPCID, and
    /// per-stage state comes from StageInit.
    /// </summary>
    public PuzzleHum()
    {
    }
    //pve 自動攻擊
    public static readonly sPvEAutoAtk[] mPvEAutoAtk = new[]
    {
        new sPvEAutoAtk(  1, 0.50f, 0.25f),
        new sPvEAutoAtk( 20, 0.55f, 0.26f),
        new sPvEAutoAtk( 40, 0.60f, 0.27f),
        new sPvEAutoAtk( 60, 0.65f, 0.28f),

        new sPvEAutoAtk( 80, 0.70f, 0.29f),
        new sPvEAutoAtk(100, 0.72f, 0.30f),
        new sPvEAutoAtk(120, 0.74f, 0.30f),
        new sPvEAutoAtk(140, 0.76f, 0.30f),

        new sPvEAutoAtk(160, 0.78f, 0.30f),
        new sPvEAutoAtk(180, 0.80f, 0.30f),
        new sPvEAutoAtk(200, 0.82f, 0.30f),
        new sPvEAutoAtk(220, 0.84f, 0.30f),

        new sPvEAutoAtk(240, 0.86f, 0.30f),
        new sPvEAutoAtk(260, 0.88f, 0.30f),
        new sPvEAutoAtk(280, 0.90f, 0.30f),
        new sPvEAutoAtk(300, 0.92f, 0.30f),
      };

    /// <summary>
    /// Used as this combatant's slot in an attacker's TAtkData arrays (AtkBefore, AtkAfter,
    /// Relation) when it is hit. It is also passed to PuzzleSkill.AddBuff, so it must stay within
    /// the bounds of those arrays.
    /// </summary>
    public int mIndex; //6王0發動, 1皮 2~32人 

    //角色,怪物ID
    public int mNpcID;
    /// <summary>
    /// UpdateBlood sets this flag once the bar has finished falling to zero. AtkHum skips only
    /// targets that have both mHp 0 and this flag set, so a target at 0 HP whose bar is still
    /// moving is not skipped.
    /// </summary>
    public bool mIsDied;

    //角色,怪物頭像ID
    public string mAvatarID;

    //角色,怪物武器類型
    public ePuzzleWeapType mWeapType;

    //角色,怪物武器
    public TSaveEItem mWeapon;

    /// <summary>
    /// Star count from the monster file. ReCountMainAttr turns 1 to 7 stars into an HP multiplier,
    /// and any other value leaves HP unscaled.
    /// </summary>
    public byte mSTAR;
    //玩家等級
    public int mLevel;

    public int mFormationID;
    /// <summary>
    /// Set by GetFormationLv: 1 plus the strengthen level, plus 2 more when the flash card is
    /// active.
    /// </summary>
    public byte mFormationLv; //隊型強化LV

    //玩家武器強化LV
    public byte mStrengLv;

    //是否開啟開心卡片
    public bool mFlashCard;

    public int mFMT;
    public int mMaxHp;     //最大Hp
    public int mHp;        //Hp

    public static Vector3 mEmptyPos = new Vector3(100, 0, 0);
    public static string[] mBloodColor = new string[] { "MonsterBlood_Empty", "MonsterBlood_Filled_4", "MonsterBlood_Filled_1", "MonsterBlood_Filled_2", "MonsterBlood_Filled_5", "MonsterBlood_Filled_3" };
    /// <summary>
    /// Per-round tallies of cleared gems that match this combatant's main element or its camp's
    /// element. Normal and enhanced gems are counted separately. RoundInit replaces these tallies,
    /// and GetPvPAtk turns them into a damage multiplier.
    /// </summary>
    protected sAddEleData mAddMainEle;
    /// <summary>
    /// Same tallies as mAddMainEle, but matched against mSubElement (the weapon's element) instead
    /// of mElement.
    /// </summary>
    protected sAddEleData mAddSubEle;
    /// <summary>
    /// Running total of main-element gems in the current round. AddEleNum and AddPvEAutoEleNum
    /// increase it, and RoundInit sets it back to 0.
    /// </summary>
    protected int mEleNum;     //消除屬性個數
    /// <summary>
    /// Running total of sub-element gems in the current round. It is kept like mEleNum by the Sub
    /// counterparts of those methods.
    /// </summary>
    protected int mSubEleNum;  //消除屬性個數

    //角色,怪物主屬性
    public ePuzzleElement mElement;
    //角色,怪物副屬性
    public ePuzzleElement mSubElement;
    //角色,怪物勢力
    public ePuzzleCamp mCamp;

    public int mAtk;   //攻擊力
    public int mSubAtk;   //副屬性攻擊力
    /// <summary>
    /// Makes ReCountSubAttr scale the weapon sub-attack once per build, even though it is called
    /// once for each armour piece. Clear resets it to false.
    /// </summary>
    private bool mSubAtkReCounted;
    public int mHeal;  //回復力
    public int mDef;   //防禦力

    /// <summary>
    /// The HP value the bar currently shows, as a float. UpdateBlood moves it toward mHp frame by
    /// frame. SetNPCID sets it to 0, so the first bar update fills the bar from empty.
    /// </summary>
    public float mNewHp;
    public ushort mSkill;      //技能
    /// <summary>
    /// Full cooldown in rounds after the skill is used. SetNPCID derives it from the skill file,
    /// and the TSaveItem overload can shorten it.
    /// </summary>
    public byte mEachSkillRound;    //技能
    /// <summary>
    /// Rounds left before the skill is ready. UsePvPSkill counts it down and stops at 0. A
    /// successful UseSkill(true) resets it to mEachSkillRound.
    /// </summary>
    public byte mSkillRound;   //技能回合數
    public ushort mLeaderSkill; //隊長技能
    /// <summary>
    /// Three slots; SetNPCID fills slot 0 from the file's ACK field.
    /// </summary>
    public ushort[] mSiegeSkill; //傷疤技

    public ePuzzleNpcKind mKind; //怪物種類

    /// <summary>
    /// Record of one attack or heal action: the target array, the chosen index, the AllAtk flag,
    /// and the per-target values before and after modifiers. Clear, RoundInit and each UseSkill
    /// replace it, and the Play* coroutines read it to animate the results.
    /// </summary>
    public TAtkData mAtkData;
    public TAtkData mSubAtkData;
    /// <summary>
    /// Opposing side and own side. Targeting returns indexes into these arrays, and AllAtk loops
    /// walk the whole enemy array.
    /// </summary>
    public PuzzleHum[] mEnemy;
    public PuzzleHum[] mFriend;
    /// <summary>
    /// GetAtkTacticIdx stores the element here before targeting. CompareByEleRelation needs an
    /// element, but the CompareFun delegate signature has no parameter for one, so it reads this
    /// field.
    /// </summary>
    public ePuzzleElement mTacticElement; //攻擊戰術屬性
    public ePuzzleAtkTactic mAtkTactic;
    public ePuzzleHealTactic mHealTactic;
    /// <summary>
    /// 255 slots, newly allocated by each SetNPCID. The passive getters below read the slots of
    /// mPvEPlayer[0] only, such as 100 to 104, 125 to 128, 148, 163 to 169, 180 to 192.
    /// </summary>
    public float[] mPassive;
    /// <summary>
    /// 255 slots, newly allocated by each StageInit. AtkHum reads a target's slot 110 as a defence
    /// multiplier and slot 179 as a flat defence reduction.
    /// </summary>
    public float[] mBuff;
    /// <summary>
    /// Six buff slots, newly allocated by each StageInit.
    /// </summary>
    public PuzzleBuff[] mSkillBuff;
    public bool mIsAnim;
    public bool mShock;
    public float mShowBloodDelta;
    /// <summary>
    /// One half of a hand-off with mUpdateBlooding. Code that changes HP sets this flag, and Update
    /// clears it and starts UpdateBlood only when no bar animation is already running. A request
    /// that arrives during an animation is cleared without starting a second one.
    /// </summary>
    public bool mRequestUpdateBlood;
    /// <summary>
    /// True while an UpdateBlood coroutine is running. StageInit clears it at the start of a stage.
    /// </summary>
    public bool mUpdateBlooding;

    //血條
    public UISlider mBlood;
    //血條Sprite
    public UIFilledSprite mBloodSprite;
    //傷害, 加血 數字
    public UILabel mBloodDelta;
    public PuzzleHitNum[] mEmenyHit;
    public PuzzleHitNum[] mSubHit;
    public TextMesh mNowHpStr;
    public PuzzleHitNum[] mContinueAtkNum;
    public PuzzleHitNum[] mContinueAtkSubNum;
    //================
    // 方法
    //================
    /// <summary> 設定產生角色,怪物 </summary>
    public void SetNPCID(int aID, int aLv, byte aMark)
    {
        //清除角色,怪物資料
        Clear();

        // Clear has just run, so an ID of 0 returns with zero stats and fresh, empty attack
        // records. Every field below is filled only for a real monster ID.
        mNpcID = aID;

        // The overloads that take a saved item or a fight record call this first and then add
        // equipment and bonuses on top.
        if (aID == 0)
        { return; }

        //從檔案裡取得資料
        TFileMonsterDataC mFile = TFileMonster.Self.mMonster.FindData(aID);
        // HP, attack and heal each go through Puzzle.CalcStats. It receives the file's base, max
        // and growth fields for that stat, the requested level, the file's max level and the mark.
        mSTAR = mFile.STAR;
        //角色,怪物等級
        mLevel = aLv;

        //角色,怪物頭像ID
        mAvatarID = mFile.BDT;

        //角色,怪物主屬性
        mElement = (ePuzzleElement)mFile.EME;

        //角色,怪物勢力
        mCamp = (ePuzzleCamp)mFile.GRP;

        //角色,怪物Hp
        mMaxHp = Puzzle.CalcStats(mFile.HP, mFile.MHP, mFile.HPM, aLv, mFile.MLV, aMark);
        // mHp starts full while mNewHp stays 0, so the first bar update animates the bar from
        // empty to full.
        mHp = mMaxHp;
        mNewHp = 0f;
        //角色,怪物攻擊力
        mAtk = Puzzle.CalcStats(mFile.ATB, mFile.MAT, mFile.ATM, aLv, mFile.MLV, aMark);

        //角色,怪物回復力
        mHeal = Puzzle.CalcStats(mFile.REB, mFile.MRE, mFile.REM, aLv, mFile.MLV, aMark);

        //角色,怪物技能
        mSkill = mFile.NK;
        //隊型
        mFormationID = mFile.FMT;

        // Base cooldown comes straight from the skill file's FR field. The TSaveItem overload
        // recomputes it with strengthen reductions.
        if (mSkill != 0)
        {
            var q = TFileSkill.Self.mSkill.FindData(mSkill);
            mEachSkillRound = q.FR;
            mSkillRound = mEachSkillRound;
        }
        else
        {
            mEachSkillRound = 0;
            mSkillRound = 0;
        }

        // A fresh passive array on each build, so multipliers from a previous NPC do not carry
        // over.
        mPassive = new float[255];

        //角色,怪物隊長技
        mLeaderSkill = mFile.LK;

        //角色,怪物探索技
        mSiegeSkill = new ushort[3];
        // Slots 1 and 2 are left at zero here.
        mSiegeSkill[0] = mFile.ACK;

        //角色,怪物武器類型
        mWeapType = ePuzzleWeapType.un;
        // WID 0 means the file has no weapon, so the type stays un. An equipped weapon in the
        // overloads overrides this value.
        if (mFile.WID != 0)
        {
            mWeapType = (ePuzzleWeapType)TEquip.Self.mData.FindData(mFile.WID).AKind;
        }

        // Hides the damage/heal number until SetBloodDeltaText shows it again.
        if (mBloodDelta != null)
        {
            mBloodDelta.gameObject.SetActive(false);
        }

        //角色,怪物種類
        mKind = (ePuzzleNpcKind)mFile.SKD;
    }

    /// <summary> 設定產生角色,怪物 </summary>
    public virtual void SetNPCID(TSaveItem iItem)
    {
        // Builds the base stats from the item's ID, level and mark. It then adds the item's flat
        // growth, the strengthen and flash-card cooldown reduction, the weapon's sub-element and
        // sub-attack, and the armour in equipment slots 1 and up.
        SetNPCID((int)iItem.ID, (int)iItem.Lv, iItem.Mark);

        // The base call also returns early for ID 0. This second check keeps the bonuses below off
        // an empty slot.
        if (iItem.ID == 0)
        { return; }
      
        // Flat per-item growth values are added on top of the CalcStats results, and HP is
        // refilled to the new maximum.
        mMaxHp += iItem.HPLv;
        mHp = mMaxHp;
        mNewHp = 0f;
        mHeal += iItem.RHPLv;
        mAtk += iItem.ATKLv;

        //角色,怪物武器ID
        mWeapon = GManData.GetWeapon(iItem);
        //玩家武器強化LV
        mStrengLv = (byte)GManData.GetStrengthLv(iItem.EMK);

        // Bit 1 of the item's mark is read as the flash card. It affects cooldown, formation level
        // and the rates in ReCountSubAttr.
        mFlashCard = GMark.Is(iItem.Mark, 1);

        if (mSkill != 0)
        {
            // Each strengthen level counts as one reduction step, and the flash card adds two more
            // steps.
            int aReduceLv = mStrengLv;
            if (mFlashCard)
            { aReduceLv += 2; }
            var aSkillData = TFileSkill.Self.mSkill.FindData(mSkill);
            // The cut is EDSSD times the number of steps, capped at FR so the byte result cannot
            // drop below zero. Example: FR 10, EDSSD 1, strengthen 3 with flash card gives 5 steps
            // and a cooldown of 5.
            mEachSkillRound = (byte)(aSkillData.FR - Mathf.Min(aSkillData.EDSSD * aReduceLv, (int)aSkillData.FR));
            // MinCD is a floor applied after the cut. In the example above, a MinCD of 6 raises
            // the cooldown from 5 to 6.
            mEachSkillRound = (byte)Mathf.Max((int)mEachSkillRound, (int)aSkillData.MinCD);
            mSkillRound = mEachSkillRound;
        }
        else
        {
            mEachSkillRound = 0;
            mSkillRound = 0;
        }

        // Formation level depends on the same strengthen level and flash card as the cooldown
        // reduction.
        mFormationLv = GetFormationLv(mStrengLv, mFlashCard);

        // Equipment slot 0 is the weapon. It sets the weapon kind, takes the sub-element from the
        // equipment row's Status field, and takes the sub-attack from attribute index 1.
        if (mWeapon.ID != 0)
        {
            int[] aAtrAy = TEquip.Self.GetEquipAttr(mWeapon);
            var q = TEquip.Self.mData.FindData(mWeapon.ID);

            mWeapType = (ePuzzleWeapType)q.AKind;
            mSubElement = (ePuzzleElement)(q.Status);
            mSubAtk = aAtrAy[1];
        }

        // Two stat modes chosen by GManData.mPVPKind. Kinds 0 and 1 add armour HP and heal
        // unchanged. Other kinds scale the base HP by star count and scale armour HP, heal and the
        // weapon sub-attack by NPC kind. Defence, attribute index 4, is added unscaled in both
        // modes.
        if (IsReCountAllAttr() == true)
        {
            // Runs before the armour loop, so the star rate multiplies only the base and item HP,
            // not the HP added by armour.
            ReCountMainAttr();
            for(int i=1; i< iItem.EquipAy.Length; i++)
            {
                if (iItem.EquipAy[i] != 0)
                {
                    int[] aEqAtrAy = TEquip.Self.GetEquipAttr(GManData.GetItem(iItem.EquipAy[i]));
                    mDef += aEqAtrAy[4];
                    // The current mSubAtk is passed as iSubAtk, so the first call passes the
                    // equality test and sets mSubAtkReCounted. Later calls then leave the
                    // sub-attack alone. With no armour in slots 1 and up, the sub-attack is never
                    // scaled.
                    ReCountSubAttr( aEqAtrAy[2], mSubAtk, aEqAtrAy[3] );
                }
            }
        }
        else
        {
            // The loops start at 1 because slot 0 is the weapon handled above. Empty slots have
            // item ID 0 and are skipped.
            for (int i = 1; i < iItem.EquipAy.Length; i++)
            {
                if (iItem.EquipAy[i] != 0)
                {
                    int[] aEqAtrAy = TEquip.Self.GetEquipAttr(GManData.GetItem(iItem.EquipAy[i]));
                    mMaxHp += aEqAtrAy[2];
                    mHeal += aEqAtrAy[3];
                    mDef += aEqAtrAy[4];
                }
            }
        }

        // HP is refilled after the equipment HP has been added, so the combatant starts the fight
        // at full HP.
        mHp = mMaxHp;
    }

    /// <summary>
    /// Same layering as the TSaveItem overload, applied to a monster record whose equipment array
    /// holds equipment data directly. Here the cooldown keeps its base value and no flat growth is
    /// added. mWeapon keeps only the weapon ID. EDataAy must have at least one element.
    /// </summary>
    public virtual void SetNPCID(TFMonsterData iItem)
    {
        SetNPCID(iItem.ID, iItem.LV, iItem.Mark);
        // Only the ID is copied into mWeapon; its other fields keep their defaults.
        mWeapon = new TSaveEItem(); mWeapon.ID = iItem.EDataAy[0].ID;

        mStrengLv = (byte)GManData.GetStrengthLv(iItem.EMK);
        mFlashCard = GMark.Is(iItem.Mark, 1);
        mFormationLv = GetFormationLv(mStrengLv, mFlashCard);

        // Slot 0 is read as the weapon, as in the TSaveItem overload.
        if (iItem.EDataAy[0].ID != 0)
        {
            int[] aAtrAy = TEquip.Self.GetEquipAttr(iItem.EDataAy[0]);
            var q = TEquip.Self.mData.FindData(mWeapon.ID);

            mWeapType = (ePuzzleWeapType)q.AKind;
            mSubElement = (ePuzzleElement)(q.Status);
            mSubAtk = aAtrAy[1];
        }

        // Same two stat modes as the TSaveItem overload, decided by GManData.mPVPKind.
        if (IsReCountAllAttr() == true)
        {
            ReCountMainAttr();
            for (int i = 1; i < iItem.EDataAy.Length; i++)
            {
                if (iItem.EDataAy[i].ID != 0)
                {
                    int[] aEqAtrAy = TEquip.Self.GetEquipAttr(iItem.EDataAy[i]);
                    mDef += aEqAtrAy[4];
                    ReCountSubAttr(aEqAtrAy[2], mSubAtk, aEqAtrAy[3]);
                }
            }
        }
        else
        {
            for (int i = 1; i < iItem.EDataAy.Length; i++)
            {
                if (iItem.EDataAy[i].ID != 0)
                {
                    int[] aEqAtrAy = TEquip.Self.GetEquipAttr(iItem.EDataAy[i]);
                    mMaxHp += aEqAtrAy[2];
                    mHeal += aEqAtrAy[3];
                    mDef += aEqAtrAy[4];
                }
            }
        }

        mHp = mMaxHp;
    }

    /// <summary> 設定產生角色,怪物 </summary>
    public virtual void SetNPCID(TPushFightHum iItem)
    {

        // Builds from a fight record. It reads strengthen level and flash card to set the
        // formation level, but leaves the cooldown as the base call set it. The weapon's ID, Mark
        // and AddLv are copied into a fresh mWeapon when slot 0 is filled.
        SetNPCID((int)iItem.ID, (int)iItem.Lv, iItem.Mark);

        // Strengthen level and flash card are needed before the weapon and armour are processed,
        // because ReCountSubAttr checks both.
        mStrengLv = (byte)GManData.GetStrengthLv(iItem.EMK);
        mFlashCard = GMark.Is(iItem.Mark, 1);
        //初始化武器
        mWeapon = new TSaveEItem();

        mFormationLv = GetFormationLv(mStrengLv, mFlashCard);

        //角色武器
        if (iItem.EquipAy[0].ID != 0)
        {
            // Attribute index 1 of the weapon becomes the sub-attack, as in the other overloads.
            int[] aAtrAy = TEquip.Self.GetEquipAttr(iItem.EquipAy[0]);
            var q = TEquip.Self.mData.FindData(iItem.EquipAy[0].ID);

            mWeapType = (ePuzzleWeapType)q.AKind;
            mSubElement = (ePuzzleElement)(q.Status);
            mSubAtk = aAtrAy[1];

            // mWeapon is filled only when slot 0 has a weapon. Otherwise it keeps the empty value
            // created above, whose ID is 0, and case 29 of UseSkill then reports the skill as
            // unusable.
            mWeapon.ID = iItem.EquipAy[0].ID;
            mWeapon.Mark = iItem.EquipAy[0].Mark;
            mWeapon.AddLv = iItem.EquipAy[0].AddLv;
        }
       
        // Same two stat modes and the same slot 1 and up armour loop as the other overloads.
        if (IsReCountAllAttr() == true)
        {
            ReCountMainAttr();
            for (int i = 1; i < iItem.EquipAy.Length; i++)
            {
                if (iItem.EquipAy[i].ID != 0)
                {
                    int[] aEqAtrAy = TEquip.Self.GetEquipAttr(iItem.EquipAy[i]);
                    mDef += aEqAtrAy[4];
                    ReCountSubAttr(aEqAtrAy[2], mSubAtk, aEqAtrAy[3]);
                }
            }
        }
        else
        {
            for (int i = 1; i < iItem.EquipAy.Length; i++)
            {
                if (iItem.EquipAy[i].ID != 0)
                {
                    int[] aEqAtrAy = TEquip.Self.GetEquipAttr(iItem.EquipAy[i]);
                    mMaxHp += aEqAtrAy[2];
                    mHeal += aEqAtrAy[3];
                    mDef += aEqAtrAy[4];
                }
            }
        }
         

        mHp = mMaxHp;
    }    

    //取得隊型強化Lv
    public static byte GetFormationLv(byte iStrengLv, bool iFlashCard)
    {
        // Example: strengthen level 8 with a flash card gives 1 + 8 + 2 = 11. Level 0 without the
        // card gives 1.
        byte aLv = 1;
        aLv += iStrengLv;
        if (iFlashCard)
        { aLv += 2; }
        return aLv;
    }

    /// <summary> 清除角色,怪物資料 </summary>
    public virtual void Clear()
    {
        // Resets the fields that SetNPCID sets, together with the weapon, sub-element and skill
        // state. Fresh attack records are created, so no previous action's results remain.
        mNpcID = 0;
        mAvatarID = string.Empty;
        mElement = ePuzzleElement.None;
        mMaxHp = 0;
        mHp = 0;
        mNewHp = 0;
        mAtk = 0;
        mHeal = 0;
        mSkill = 0;
        mSkillRound = 0;
        mEachSkillRound = 0;
        mWeapon = new TSaveEItem();
        mSubElement = ePuzzleElement.None;
        mSubAtk = 0;
        mSubAtkReCounted = false;
        mLeaderSkill = 0;
        mStrengLv = 0;
        mFlashCard = false;
        mIsDied = false;
        //角色,怪物攻擊資料
        mAtkData = new TAtkData(true);
        mSubAtkData = new TAtkData(true);
    }

    public virtual void StageInit()
    {
        // Clears the bar-animation state and allocates new buff storage at the start of each
        // stage.
        StopCoroutine("UpdateBlood");
        mUpdateBlooding = false;
        mSkillBuff = new PuzzleBuff[6] ;
        mBuff = new float[255];
        // In SiegePvE a living combatant is refilled to full HP between stages. One with 0 HP
        // stays at 0.
        if (MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE && mHp != 0)
        {
            mHp = mMaxHp;
        }

		// Only an active object requests a bar refresh. Unity runs Update and coroutines only on
		// active objects, and Update is what consumes the request.
		if (this.gameObject.activeInHierarchy)
        {
            mRequestUpdateBlood = true;
        }
    }
    public virtual void RoundInit()
    {
        //清除角色,怪物資料
        mAtkData = new TAtkData(true);
        mSubAtkData = new TAtkData(true);

        if (mBloodDelta != null)
        {
            mBloodDelta.gameObject.SetActive(false);
        }

        // These counts are compared against 5 in the Add*EleNum methods, so they must start each
        // round at 0.
        mEleNum = 0;
        mSubEleNum = 0;

        mAddMainEle = new sAddEleData();
        mAddSubEle = new sAddEleData();

        // Buff durations tick down here, once per RoundInit call.
        PuzzleSkill.ReduceBuffRound(this);

    }

    public virtual IEnumerator UsePvPSkill()
    {
        // Only counts the cooldown down; it never fires the skill. Dead or skill-less combatants
        // do not tick. The coroutine finishes in the frame it starts, with no yields.
        if (mHp <= 0)
        {
            yield break;
        }

        if (mSkill == 0)
        {
            yield break;
        }

        // The counter stops at 0, so a ready skill stays ready.
        if (mSkillRound > 0)
        { mSkillRound--; }
    }
    


    public IEnumerator PreUseSkillLight()
    {
        // Particle index is mElement - 1, so mElement must be a real element within mClearP's
        // range. The effect is moved 0.1 along negative z from the combatant's position.
        Puzzle.Self.mClearP[(byte)mElement - 1].gameObject.transform.position = mPosition() + new Vector3(0, 0, -0.1f); //位置需繞開特效UI
        Puzzle.Self.mClearP[(byte)mElement - 1].Emit();

        // Half-second pause so the flash plays before the attack or buff animation that follows.
        yield return new WaitForSeconds(0.5f);
    }

    /// <summary> 使用技能 </summary>
    /// <param name="iIsUse"> 是否使用 </param>
    /// <returns> 是否發動成功 </returns>
    public virtual bool UseSkill(bool iIsUse)
    {
        // Two-step contract. With iIsUse false, the method only answers whether the skill could
        // fire; several attack cases answer true without checking for a target. With iIsUse true,
        // it applies the effect to stats or the board and, on success, resets the cooldown.
        // PlayUseSkill then animates the results stored in mAtkData.
        TFileSkillDataC mFile = TFileSkill.Self.mSkill.FindData(mSkill);
        mAtkData = new TAtkData(true);
        mSubAtkData = new TAtkData(true);

        int aAtk;
        int aNum;
        bool aIsUse = false;

        // The skill row's Effect number selects the behaviour. An Effect not listed leaves aIsUse
        // false, so the skill reports failure in both steps.
        switch (mFile.Effect)
        {
            case 1:
                if (iIsUse == false)
                {
                    return true;
                }

                // When bit 1 of the player's GameMark is not set, the teaching UI is hidden and a
                // fixed attack of 9999 replaces the attack-scaled value.
                if (!GMark.Is(GManData.mPlayer.GameMark, 1))
                {
                    MNewUserGuide.Self.HideTeachUI();//無中生有 不計傷害
                    aAtk = 9999;
                }
                else
                {
                    // Rounds half up. Example: mAtk 1001 with Modulus 1.5 gives 1501.5 + 0.5 =
                    // 1502.
                    aAtk = Mathf.FloorToInt(mAtk * mFile.Modulus + 0.5f);
                }

                mAtkData.AllAtk = true;
                aIsUse = SkillAtk(aAtk);
                break;
            case 2:
                if (iIsUse == false)
                {
                    return true;
                }

                // Flat damage: Modulus is truncated and used as the attack value, independent of
                // mAtk.
                aAtk = Mathf.FloorToInt(mFile.Modulus);
                mAtkData.AllAtk = true;
                aIsUse = SkillAtk(aAtk);
                break;
            case 3:
                // Gem conversions pass iIsUse through, so Puzzle.DoTransEle both answers the dry
                // check and performs the change. The last argument, 1 or 2, matches PlayTransEle
                // and PlayTransEle_2 in PlayUseSkill.
                aIsUse = Puzzle.Self.DoTransEle(iIsUse, ePuzzleElement.Heart, ePuzzleElement.Fire, 1);
                break;
            case 4:
                aIsUse = Puzzle.Self.DoTransEle(iIsUse, ePuzzleElement.Heart, ePuzzleElement.Water, 1);
                break;
            case 5:
                aIsUse = Puzzle.Self.DoTransEle(iIsUse, ePuzzleElement.Heart, ePuzzleElement.Wood, 1);
                break;
            case 6:
                aIsUse = Puzzle.Self.DoTransEle(iIsUse, ePuzzleElement.Heart, ePuzzleElement.Bright, 1);
                break;
            case 7:
                aIsUse = Puzzle.Self.DoTransEle(iIsUse, ePuzzleElement.Heart, ePuzzleElement.Dark, 1);
                break;
            case 8:
                aIsUse = Puzzle.Self.DoTransEle(iIsUse, ePuzzleElement.Wood, ePuzzleElement.Heart, 1);
                break;
            case 9:
                aIsUse = Puzzle.Self.DoTransEle(iIsUse, ePuzzleElement.Fire, ePuzzleElement.Heart, 1);
                break;
            case 10:
                aIsUse = Puzzle.Self.DoTransEle(iIsUse, ePuzzleElement.Water, ePuzzleElement.Heart, 1);
                break;
            case 11:
                aIsUse = Puzzle.Self.DoTransEle(iIsUse, ePuzzleElement.Dark, ePuzzleElement.Heart, 1);
                break;
            case 12:
                aIsUse = Puzzle.Self.DoTransEle(iIsUse, ePuzzleElement.Bright, ePuzzleElement.Heart, 1);
                break;
            case 13:
                aIsUse = Puzzle.Self.DoTransEle(iIsUse, ePuzzleElement.Water, ePuzzleElement.Heart, 1);
                // The two conversions are separate statements, so both run. The skill counts as
                // used if either succeeds.
                aIsUse |= Puzzle.Self.DoTransEle(iIsUse, ePuzzleElement.Wood, ePuzzleElement.Heart, 2);
                break;
            case 14:
                aIsUse = Puzzle.Self.DoTransEle(iIsUse, ePuzzleElement.Fire, ePuzzleElement.Heart, 1);
                aIsUse |= Puzzle.Self.DoTransEle(iIsUse, ePuzzleElement.Wood, ePuzzleElement.Heart, 2);
                break;
            case 15:
                aIsUse = Puzzle.Self.DoTransEle(iIsUse, ePuzzleElement.Fire, ePuzzleElement.Heart, 1);
                aIsUse |= Puzzle.Self.DoTransEle(iIsUse, ePuzzleElement.Water, ePuzzleElement.Heart, 2);
                break;
            case 16:
                aIsUse = Puzzle.Self.DoTransEle(iIsUse, ePuzzleElement.Wood, ePuzzleElement.Heart, 1);
                aIsUse |= Puzzle.Self.DoTransEle(iIsUse, ePuzzleElement.Dark, ePuzzleElement.Heart, 2);
                break;
            case 17:
                aIsUse = Puzzle.Self.DoTransEle(iIsUse, ePuzzleElement.Fire, ePuzzleElement.Heart, 1);
                aIsUse |= Puzzle.Self.DoTransEle(iIsUse, ePuzzleElement.Bright, ePuzzleElement.Heart, 2);
                break;
            case 18:
                // Random board conversion; it is animated with the same PlayTransEle as the fixed
                // conversions.
                aIsUse = Puzzle.Self.DoRandEle(iIsUse);
                break;
            case 19:
                aIsUse = Puzzle.Self.DoTransEle(iIsUse, ePuzzleElement.Water, ePuzzleElement.Fire, 1);
                break;
            case 20:
                aIsUse = Puzzle.Self.DoTransEle(iIsUse, ePuzzleElement.Wood, ePuzzleElement.Water, 1);
                break;
            case 21:
                aIsUse = Puzzle.Self.DoTransEle(iIsUse, ePuzzleElement.Fire, ePuzzleElement.Wood, 1);
                break;
            case 22:
                aIsUse = Puzzle.Self.DoTransEle(iIsUse, ePuzzleElement.Dark, ePuzzleElement.Bright, 1);
                break;
            case 23:
                aIsUse = Puzzle.Self.DoTransEle(iIsUse, ePuzzleElement.Bright, ePuzzleElement.Dark, 1);
                break;
            //====================================================================
            //回復**
            //====================================================================
            //回復-固定回復量
            case 24:
                // Flat heal of the truncated Modulus. SkillHeal chooses one friend and stores the
                // amount in mAtkData for PlaySkillHeal.
                aNum = Mathf.FloorToInt(mFile.Modulus);
                aIsUse = SkillHeal(iIsUse, aNum);
                break;
            //回復-回復Maxhp
            case 25:
                // The base class returns false, so this effect only works in types that override
                // SkillHealMaxHp.
                aIsUse = SkillHealMaxHp(iIsUse);
                break;
            //回復-回復力倍率
            case 26:
                // Example: Modulus 1.5 with mHeal 300 heals 450.
                aNum = Mathf.FloorToInt(mFile.Modulus * mHeal + 0.5f);
                aIsUse = SkillHeal(iIsUse, aNum);
                break;
            //====================================================================
            //增益**
            //====================================================================
            //一定時間內所有敵人無法操作
            case 27:
                if (iIsUse == false)
                {
                    return true;
                }
                // Every enemy still alive gets its mRemainRound raised by the truncated Modulus.
                // The loop casts each enemy to PuzzleEnemy, so mEnemy must hold that type here.
                Puzzle.Self.mClearP[(byte)mElement - 1].gameObject.transform.position = mPosition() + new Vector3(-0.02f, 0, 0); //位置需繞開特效UI
                Puzzle.Self.mClearP[(byte)mElement - 1].Emit();
                foreach (var item in mEnemy)
                {
                    if (item.mHp != 0)
                    {
                        ((PuzzleEnemy)item).mRemainRound += (byte)mFile.Modulus;
                    }
                }
                aIsUse = true;
                break;

            //固定回復量(隊友人數X)
            case 28:
                // Scales with the player's current friend count. Example: NowFNum 3, Modulus 0.5
                // and mHeal 200 give 300.
                aNum = Mathf.FloorToInt(GManData.mPlayer.NowFNum * mFile.Modulus * mHeal + 0.5f);
                aIsUse = SkillHeal(iIsUse, aNum);
                break;
            //====================================================================
            //特殊 **
            //====================================================================
            //以副屬性攻擊力連續攻擊敵人
            case 29:
                //若本身有裝備武器
                if (iIsUse == false)
                {
                    // The dry check reports the skill as usable only when a weapon is equipped.
                    return mWeapon.ID != 0;
                }

                //找尋目標 若無則取當前對像
                if (Puzzle.Self.mTargetIdx == -1)
                {
                    // The board-wide target Puzzle.Self.mTargetIdx is reused when set. Otherwise
                    // the tactic chooses a target and the choice is written back, so later actions
                    // aim at the same enemy.
                    Puzzle.Self.mTargetIdx = GetAtkTacticIdx(mElement);
                }

                // Still -1 means no living enemy was found, or the tactic value is unknown, so the
                // skill fails without acting.
                if (Puzzle.Self.mTargetIdx == -1)
                {
                    return false;
                }

                mAtkData.AtkIdx = Puzzle.Self.mTargetIdx;

                // Damage is mSubAtk scaled by Modulus. The sub-attack record is set to
                // single-target, repeated hits, and the shared PuzzleConst.PvPContinueAtk is set
                // to 5 before SkillAtk runs.
                aAtk = Mathf.FloorToInt(mSubAtk * mFile.Modulus + 0.5f);
                mSubAtkData.AllAtk = false;
                mSubAtkData.ContinueAtk = true;
                PuzzleConst.PvPContinueAtk = 5;
                aIsUse = SkillAtk(aAtk);
                break;
            //====================================================================
            //增益 一定時間內上屬陽 **
            //====================================================================
            case 37:
            case 38:
            case 39:
            case 40:
            case 41:
            case 42:
            case 43:
                // Self buffs go onto mPvEPlayer[0], cast to PuzzleHum. PuzzleSkill.AddBuff
                // receives iIsUse and handles the dry check itself.
                aIsUse = PuzzleSkill.AddBuff(iIsUse, (PuzzleHum)Puzzle.Self.mPvEPlayer[0], mFile, mIndex);
                break;
            case 44:
                if (iIsUse == false)
                {
                    return true;
                }

                //找尋目標 若無則取當前對像
                if (Puzzle.Self.mTargetIdx == -1)
                {
                    Puzzle.Self.mTargetIdx = GetAtkTacticIdx(mElement);
                }

                if (Puzzle.Self.mTargetIdx == -1)
                {
                    return false;
                }

                mAtkData.AtkIdx = Puzzle.Self.mTargetIdx;

                // Same repeated-hit setup as case 29, but scaled from mAtk instead of mSubAtk.
                aAtk = Mathf.FloorToInt(mAtk * mFile.Modulus + 0.5f);
                mSubAtkData.AllAtk = false;
                mSubAtkData.ContinueAtk = true;
                PuzzleConst.PvPContinueAtk = 5;
                aIsUse = SkillAtk(aAtk);
                break;
            //增益 一定時間內提升ALL敵人BUF/DEBUF
            case 45:
            case 48:
                // Buffs or debuffs applied to the whole enemy array through PuzzleSkill.AddBuff.
                aIsUse = PuzzleSkill.AddBuff(iIsUse, mEnemy, mFile, mIndex);
                break;
            case 49:
                // The skill row's Modulus is multiplied by mAtk before AddBuff receives the row.
                mFile.Modulus *= mAtk;
                aIsUse = PuzzleSkill.AddBuff(iIsUse, mEnemy, mFile, mIndex);
                break;
            //增益 成為下一個受到攻擊減半(解除DEBUF後，下次受敵方攻發時
            case 50:
                aIsUse = PuzzleSkill.AddBuff(iIsUse, (PuzzleHum)Puzzle.Self.mPvEPlayer[0], mFile, mIndex);
                break;
            //攻擊敵人(指定=XX%)
            case 51:
                if (iIsUse == false)
                {
                    return true;
                }

                //找尋目標 若無則取當前對像
                if (Puzzle.Self.mTargetIdx == -1)
                {
                    Puzzle.Self.mTargetIdx = GetAtkTacticIdx(mElement);
                }

                if (Puzzle.Self.mTargetIdx == -1)
                {
                    return false;
                }

                mAtkData.AtkIdx = Puzzle.Self.mTargetIdx;
                // Single-target hit of mAtk times Modulus, on the target chosen above.
                aAtk = Mathf.FloorToInt(mAtk * (mFile.Modulus) + 0.5f);
                mAtkData.AllAtk = false;
                aIsUse = SkillAtk(aAtk);                
                break;
            //增益 成為下一次陰屬性攻擊降低攻擊(一回合)
            case 52:
                aIsUse = PuzzleSkill.AddBuff(iIsUse, (PuzzleHum)Puzzle.Self.mPvEPlayer[0], mFile, mIndex);
                break;
            //固定對敵人全體指定HP%數傷害
            case 53:
                if (iIsUse == false)
                {
                    return true;
                }
                // AllAtk makes RatioHpAtk hit every enemy.
                mAtkData.AllAtk = true;
                // Ignores defence and element, so each enemy loses Modulus of its current HP.
                // Example: an enemy at 2000 HP with Modulus 0.2 takes 400.
                aIsUse = RatioHpAtk(mFile.Modulus, false, false);
                break;
            //增傷X倍(隊友人數X)
            case 54:
                if (iIsUse == false)
                {
                    return true;
                }

                //找尋目標 若無則取當前對像
                if (Puzzle.Self.mTargetIdx == -1)
                {
                    Puzzle.Self.mTargetIdx = GetAtkTacticIdx(mElement);
                }

                if (Puzzle.Self.mTargetIdx == -1)
                {
                    return false;
                }

                mAtkData.AtkIdx = Puzzle.Self.mTargetIdx;
                // Example: NowFNum 4, Modulus 0.5 and mAtk 1000 give 2000 damage to the chosen
                // target.
                aAtk = Mathf.FloorToInt(GManData.mPlayer.NowFNum * mFile.Modulus * mAtk + 0.5f);
                mAtkData.AllAtk = false;
                aIsUse = SkillAtk(aAtk);
                break;
            case 55:
                if (iIsUse == false)
                {
                    return true;
                }
                // Same team-size scaling as case 54, but applied to every enemy with no target
                // selection.
                aAtk = Mathf.FloorToInt(GManData.mPlayer.NowFNum * mFile.Modulus * mAtk + 0.5f);
                mAtkData.AllAtk = true;
                aIsUse = SkillAtk(aAtk);
                break;
            //攻擊敵人一人, 倍率為1~X+1隨機
            case 56:
                if (iIsUse == false)
                {
                    return true;
                }

                //找尋目標 若無則取當前對像
                if (Puzzle.Self.mTargetIdx == -1)
                {
                    Puzzle.Self.mTargetIdx = GetAtkTacticIdx(mElement);
                }

                if (Puzzle.Self.mTargetIdx == -1)
                {
                    return false;
                }

                mAtkData.AtkIdx = Puzzle.Self.mTargetIdx;
                float aRatio;
                // A Modulus below 1 fixes the ratio at 1, so the hit equals mAtk.
                if(mFile.Modulus < 1)
                {
                    aRatio = 1;
                }else
                {
                    // Unity's float Random.Range includes both ends, so Modulus 3 gives a ratio
                    // anywhere from 1 to 4.
                    aRatio = UnityEngine.Random.Range(0, mFile.Modulus) + 1;
                }
                aAtk = Mathf.FloorToInt(mAtk * (aRatio) + 0.5f);
                mAtkData.AllAtk = false;
                aIsUse = SkillAtk(aAtk);
                break;

        }
		// The dry check returns here, before the cooldown reset below. Cases that returned true
		// earlier never reach this line.
		if(iIsUse == false)
		{
			return aIsUse;
		}

		if(aIsUse == false)
		{ return false; }

        // The cooldown resets only after an effect has been applied successfully.
        mSkillRound = mEachSkillRound;
        return true;
    }

    public virtual IEnumerator PlayUseSkill()
    {
        // Uses the same Effect numbers as UseSkill to choose the animation, and must run after
        // UseSkill(true) because PlaySkillAtk and PlaySkillHeal read the records UseSkill filled.
        // An unlisted Effect plays nothing.
        TFileSkillDataC mFile = TFileSkill.Self.mSkill.FindData(mSkill);
        switch (mFile.Effect)
        {
            case 1:
            case 2:
                yield return StartCoroutine(PlaySkillAtk());
                break;
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
            case 12:
                // Single conversions and random conversions play one transform animation.
                yield return StartCoroutine(Puzzle.Self.PlayTransEle());
                break;
            case 13:
            case 14:
            case 15:
            case 16:
            case 17:
                yield return StartCoroutine(Puzzle.Self.PlayTransEle());
                // Double conversions play both phases, matching the 1 and 2 arguments given to
                // DoTransEle.
                yield return StartCoroutine(Puzzle.Self.PlayTransEle_2());
                break;
            case 18:
            case 19:
            case 20:
            case 21:
            case 22:
            case 23:
                yield return StartCoroutine(Puzzle.Self.PlayTransEle());
                break;
            //====================================================================
            //回復**
            //====================================================================
            //回復-固定回復量
            case 24:
            //回復-回復Maxhp
            case 25:
            //回復-回復力倍率
            case 26:
                // Heal effects share PlaySkillHeal, which flies a light from this combatant to the
                // friend index SkillHeal stored.
                yield return StartCoroutine(PlaySkillHeal());
                break;
            //====================================================================
            //增益**
            //====================================================================
            //一定時間內所有敵人無法操作
            case 27:
                yield return StartCoroutine(PreUseSkillLight());
                break;

            //隊友數影響回復
            case 28:
                yield return StartCoroutine(PlaySkillHeal());
                break;
            //====================================================================
            //特殊 **
            //====================================================================
            //以副屬性攻擊力連續攻擊敵人
            case 29:
                yield return StartCoroutine(PlaySkillContinueAtk());
                break;

            //增益 一定時間內上屬陽
            case 37:
            case 38:
            case 39:
            case 40:
            case 41:
            case 42:
            case 43:
                yield return StartCoroutine(PreUseSkillLight());
                break;

            case 44:
                yield return StartCoroutine(PlaySkillContinueAtk());
                break;
            //增益 一定時間內提升ALL敵人BUF

            case 45:
                yield return StartCoroutine(PreUseSkillLight());
                break;
            //增益 一定時間內提升ALL敵人DEBUF
            case 48:
            case 49:
                yield return StartCoroutine(PreUseSkillLight());
                break;
            //增益 成為下一個受到攻擊減半(解除DEBUF後，下次受敵方攻發時
            case 50:
                yield return StartCoroutine(PreUseSkillLight());                
                break;

            //攻擊敵人(指定=XX%)
            case 51:
                yield return StartCoroutine(PlaySkillAtk());
                break;
            //增益 成為下一次陰屬性攻擊降低攻擊(一回合)
            case 52:
                yield return StartCoroutine(PreUseSkillLight());
                break;
            //固定對敵人全體指定HP%數傷害
            case 53:
            //增傷X倍(隊友人數X)
            case 54:
            case 55:
            //攻擊敵人一人, 倍率為1~X+1隨機
            case 56:
                yield return StartCoroutine(PlaySkillAtk());
                break;


        }
    }

    /// <summary>
    /// Fewer than 3 gems deals nothing. Each gem beyond 3 and each combo beyond 1 adds 0.25 to the
    /// multiplier. Example: attack 1000, 5 gems, 3 combos gives 1 + 0.5 + 0.5 = 2, so 2000.
    /// </summary>
    public static int GetAtk(int aAtk, int aEleNum, int aCombo)
    {
        // A combo of 0 would lower the multiplier by 0.25, because the combo term is not clamped.
        if (aEleNum < 3)
        {
            return 0;
        }
        float aRatio = 1f;

        // Both terms add linearly, so gems and combos stack.
        aEleNum -= 3;
        aRatio += 0.25f * aEleNum;

        aCombo -= 1;
        aRatio += 0.25f * aCombo;

        return Mathf.FloorToInt(aAtk * aRatio + 0.5f);
    }

    /// <summary>
    /// Picks the highest table row whose Level the attacker reaches, then adds EleNumAtk for each
    /// gem after the first. Example: level 95 uses the 80 row (0.70, 0.29); 3 gems give 0.70 + 2 ×
    /// 0.29 = 1.28, so attack 1000 deals 1280.
    /// </summary>
    public static int GetPvEAutoAtk(int aAtk, int aEleNum, int aLv)
    {
        if (aEleNum < 1)
        {
            return 0;
        }

        // Scans from the end, so the first row that matches is the highest threshold reached.
        for (int i = mPvEAutoAtk.Length - 1; i >= 0; i--)
        {
            if (aLv >= mPvEAutoAtk[i].Level)
            {
                // A level below 1 matches no row and falls through to 0.
                float xRatio = mPvEAutoAtk[i].BaseAtk + (aEleNum - 1) * mPvEAutoAtk[i].EleNumAtk;
                return Mathf.FloorToInt(aAtk * xRatio + 0.5f);
            }
        }

        return 0;
    }

    /// <summary>
    /// Each exactly matching gem counts 1 and each enhanced main-element gem 1.5. Each camp gem
    /// counts 1 and each small camp gem 0.5. Example: 3 + 1 × 1.5 + 1 + 2 × 0.5 = 6.5, so attack
    /// 200 deals 1300. All-zero tallies deal 0.
    /// </summary>
    public static int GetPvPAtk(int aAtk, sAddEleData iData)
    {
        float xRatio = 0f;

        xRatio += iData.mEle;
        xRatio += iData.mBigEle * 1.5f;
        xRatio += iData.mCamp;
        xRatio += iData.mSmallCamp * 0.5f;

        return Mathf.FloorToInt(aAtk * xRatio + 0.5f);
    }

    /// <summary>
    /// Reads the player's element passive slot (100 to 104) and floors it at 1, so a missing or low
    /// passive cannot reduce damage. None gives 1, and an element outside the five logs an error
    /// and also gives 1.
    /// </summary>
    public float GetPvEPassiveEleAtkPer(ePuzzleElement iElement)
    {
        float aAtkPassive = 1f;
        switch (iElement)
        {
            case ePuzzleElement.None: aAtkPassive = 1f; break;
            case ePuzzleElement.Fire: aAtkPassive = Puzzle.Self.mPvEPlayer[0].mPassive[100]; break;
            case ePuzzleElement.Water: aAtkPassive = Puzzle.Self.mPvEPlayer[0].mPassive[101]; break;
            case ePuzzleElement.Wood: aAtkPassive = Puzzle.Self.mPvEPlayer[0].mPassive[102]; break;
            case ePuzzleElement.Dark: aAtkPassive = Puzzle.Self.mPvEPlayer[0].mPassive[103]; break;
            case ePuzzleElement.Bright: aAtkPassive = Puzzle.Self.mPvEPlayer[0].mPassive[104]; break;
            default:
                Debug.LogError("NpcID:" + mNpcID + " main element passive cant find");
                aAtkPassive = 1f;
                break;
        }

        // Unset slots hold 0, which this floor turns into 1.
        return Mathf.Max(1f, aAtkPassive);
    }
    /// <summary>
    /// Self LeaderPassive EleAtkPer. Passive Id:100~104
    /// </summary>
    /// <param name="iElement"></param>
    /// <returns></returns>
    public bool IsLeaderPassiveEleAtkPer(ePuzzleElement iElement)
    {
        // Reports whether the leader's passive provides the element slot. Callers use this to
        // decide whether to raise the leader prompt flag on Puzzle.Self.
        switch (iElement)
        {
            case ePuzzleElement.None: return false;
            case ePuzzleElement.Fire: return Puzzle.Self.mPvEPlayer[0].mLeaderPassive[100];
            case ePuzzleElement.Water: return Puzzle.Self.mPvEPlayer[0].mLeaderPassive[101];
            case ePuzzleElement.Wood: return Puzzle.Self.mPvEPlayer[0].mLeaderPassive[102];
            case ePuzzleElement.Dark: return Puzzle.Self.mPvEPlayer[0].mLeaderPassive[103];
            case ePuzzleElement.Bright: return Puzzle.Self.mPvEPlayer[0].mLeaderPassive[104];
            default:
                Debug.LogError("NpcID:" + mNpcID + " Leader Passive Ele Atk Per cant find");
                return false;
        }
    }
    /// <summary>
    /// Friend LeaderPassive EleAtkPer. Passive Id:100~104
    /// </summary>
    /// <param name="iElement"></param>
    /// <returns></returns>
    public bool IsFriendPassiveEleAtkPer(ePuzzleElement iElement)
    {
        switch (iElement)
        {
            case ePuzzleElement.None: return false;
            case ePuzzleElement.Fire: return Puzzle.Self.mPvEPlayer[0].mFriendPassive[100];
            case ePuzzleElement.Water: return Puzzle.Self.mPvEPlayer[0].mFriendPassive[101];
            case ePuzzleElement.Wood: return Puzzle.Self.mPvEPlayer[0].mFriendPassive[102];
            case ePuzzleElement.Dark: return Puzzle.Self.mPvEPlayer[0].mFriendPassive[103];
            case ePuzzleElement.Bright: return Puzzle.Self.mPvEPlayer[0].mFriendPassive[104];
            default:
                Debug.LogError("NpcID:" + mNpcID + " Friend Passive Ele Atk Per cant find");
                return false;
        }
    }

    /// <summary>
    /// Camp passive slots 125 to 127 map Shu, Wei and Wu. Any other camp reads slot 128.
    /// </summary>
    public float GetPvEPassiveCampAtk(ePuzzleCamp iCamp)
    {
        float aAtkPassive = 1f;
        switch (iCamp)
        {
            case ePuzzleCamp.Shu: aAtkPassive = Puzzle.Self.mPvEPlayer[0].mPassive[125]; break;
            case ePuzzleCamp.Wei: aAtkPassive = Puzzle.Self.mPvEPlayer[0].mPassive[126]; break;
            case ePuzzleCamp.Wu: aAtkPassive = Puzzle.Self.mPvEPlayer[0].mPassive[127]; break;
            // The default branch covers every camp not named above, so slot 128 is read for all of
            // them.
            default: aAtkPassive = Puzzle.Self.mPvEPlayer[0].mPassive[128]; break;
        }

        // Floored at 1 like the element passive.
        return Mathf.Max(1f, aAtkPassive);
    }

    /// <summary>
    /// Self LeaderPassive CampAtk. Passive Id:125~128
    /// </summary>
    /// <param name="iCamp"></param>
    /// <returns></returns>
    public bool IsLeaderPassiveCampAtk(ePuzzleCamp iCamp)
    {
        switch (iCamp)
        {
            case ePuzzleCamp.Shu: return Puzzle.Self.mPvEPlayer[0].mLeaderPassive[125];
            case ePuzzleCamp.Wei: return Puzzle.Self.mPvEPlayer[0].mLeaderPassive[126];
            case ePuzzleCamp.Wu: return Puzzle.Self.mPvEPlayer[0].mLeaderPassive[127];
            default: return Puzzle.Self.mPvEPlayer[0].mLeaderPassive[128];
        }
    }
    /// <summary>
    /// Friend LeaderPassive CampAtk. Passive Id:125~128
    /// </summary>
    /// <param name="iCamp"></param>
    /// <returns></returns>
    public bool IsFriendPassiveCampAtk(ePuzzleCamp iCamp)
    {
        switch (iCamp)
        {
            case ePuzzleCamp.Shu: return Puzzle.Self.mPvEPlayer[0].mFriendPassive[125];
            case ePuzzleCamp.Wei: return Puzzle.Self.mPvEPlayer[0].mFriendPassive[126];
            case ePuzzleCamp.Wu: return Puzzle.Self.mPvEPlayer[0].mFriendPassive[127];
            default: return Puzzle.Self.mPvEPlayer[0].mFriendPassive[128];
        }
    }

    /// <summary>
    /// Kind passive slots 163 to 169 in enum order. None and unlisted kinds keep 1.
    /// </summary>
    public float GetPvEPassiveKindAtk(ePuzzleNpcKind iKind)
    {
        float aAtkPassive = 1f;
        switch (iKind)
        {
            case ePuzzleNpcKind.None: break;
            case ePuzzleNpcKind.Average: aAtkPassive = Puzzle.Self.mPvEPlayer[0].mPassive[163]; break;
            case ePuzzleNpcKind.Support: aAtkPassive = Puzzle.Self.mPvEPlayer[0].mPassive[164]; break;
            case ePuzzleNpcKind.Attack: aAtkPassive = Puzzle.Self.mPvEPlayer[0].mPassive[165]; break;
            case ePuzzleNpcKind.Defence: aAtkPassive = Puzzle.Self.mPvEPlayer[0].mPassive[166]; break;
            case ePuzzleNpcKind.Spirit: aAtkPassive = Puzzle.Self.mPvEPlayer[0].mPassive[167]; break;
            case ePuzzleNpcKind.Evolution: aAtkPassive = Puzzle.Self.mPvEPlayer[0].mPassive[168]; break;
            case ePuzzleNpcKind.Strong: aAtkPassive = Puzzle.Self.mPvEPlayer[0].mPassive[169]; break;
            default: break;
        }

        // Floored at 1 like the element passive.
        return Mathf.Max(1f, aAtkPassive);
    }
    /// <summary>
    /// Self LeaderPassive KindAtk. Passive Id:163~169
    /// </summary>
    /// <param name="iKind"></param>
    /// <returns></returns>
    public bool IsLeaderPassiveKindAtk(ePuzzleNpcKind iKind)
    {
        switch (iKind)
        {
            case ePuzzleNpcKind.None: return false;
            case ePuzzleNpcKind.Average: return Puzzle.Self.mPvEPlayer[0].mLeaderPassive[163];
            case ePuzzleNpcKind.Support: return Puzzle.Self.mPvEPlayer[0].mLeaderPassive[164];
            case ePuzzleNpcKind.Attack: return Puzzle.Self.mPvEPlayer[0].mLeaderPassive[165];
            case ePuzzleNpcKind.Defence: return Puzzle.Self.mPvEPlayer[0].mLeaderPassive[166];
            case ePuzzleNpcKind.Spirit: return Puzzle.Self.mPvEPlayer[0].mLeaderPassive[167];
            case ePuzzleNpcKind.Evolution: return Puzzle.Self.mPvEPlayer[0].mLeaderPassive[168];
            case ePuzzleNpcKind.Strong: return Puzzle.Self.mPvEPlayer[0].mLeaderPassive[169];
            default: return false;
        }
    }
    /// <summary>
    /// Friend LeaderPassive KindAtk. Passive Id:163~169
    /// </summary>
    /// <param name="iKind"></param>
    /// <returns></returns>
    public bool IsFriendPassiveKindAtk(ePuzzleNpcKind iKind)
    {
        switch (iKind)
        {
            case ePuzzleNpcKind.None: return false;
            case ePuzzleNpcKind.Average: return Puzzle.Self.mPvEPlayer[0].mFriendPassive[163];
            case ePuzzleNpcKind.Support: return Puzzle.Self.mPvEPlayer[0].mFriendPassive[164];
            case ePuzzleNpcKind.Attack: return Puzzle.Self.mPvEPlayer[0].mFriendPassive[165];
            case ePuzzleNpcKind.Defence: return Puzzle.Self.mPvEPlayer[0].mFriendPassive[166];
            case ePuzzleNpcKind.Spirit: return Puzzle.Self.mPvEPlayer[0].mFriendPassive[167];
            case ePuzzleNpcKind.Evolution: return Puzzle.Self.mPvEPlayer[0].mFriendPassive[168];
            case ePuzzleNpcKind.Strong: return Puzzle.Self.mPvEPlayer[0].mFriendPassive[169];
            default: return false;
        }
    }
    /// <summary>
    /// Bonus only at the player's full HP: iHp must equal mPvEPlayer[0].mMaxHp. The leader or
    /// friend must also own slot 148, and its multiplier must be above 1. It then raises the
    /// matching prompt flags and returns the raw multiplier.
    /// </summary>
    public float GetPvEPassiveFullHpDmg(int iHp)
    {
        if (Puzzle.Self.mPvEPlayer[0].mMaxHp != iHp)
        {
            return 1f;
        }

        // Without either owner the multiplier is ignored, even if slot 148 holds a value.
        if (!Puzzle.Self.mPvEPlayer[0].mLeaderPassive[148] && !Puzzle.Self.mPvEPlayer[0].mFriendPassive[148])
        {
            return 1;
        }

        if (Puzzle.Self.mPvEPlayer[0].mPassive[148] <= 1f)
        {
            return 1;
        }


        // The prompt flags are only ever set to true here; clearing them is left to Puzzle.
        Puzzle.Self.mIsAskLeaderJump |= Puzzle.Self.mPvEPlayer[0].mLeaderPassive[148];
        Puzzle.Self.mIsAskFriendJump |= Puzzle.Self.mPvEPlayer[0].mFriendPassive[148];

        return Puzzle.Self.mPvEPlayer[0].mPassive[148];
    }

    /// <summary>
    /// Low-HP bonus from slot 180. iPer is a threshold from 1 to 100; 0 or anything above 100 turns
    /// the bonus off. Example: 250 of 1000 HP is 25 percent, which qualifies against a threshold of
    /// 30.
    /// </summary>
    public float GetPvEHpReducePerAtkAdd(int iPer, int iHp)
    {
        if (iPer == 0)
        {
            return 1f;
        }

        // Values above 100 are treated as no bonus rather than always qualifying.
        if (iPer > 100)
        {
            return 1f;
        }

        if (!Puzzle.Self.mPvEPlayer[0].mLeaderPassive[180] && !Puzzle.Self.mPvEPlayer[0].mFriendPassive[180])
        {
            return 1;
        }

        //HP百分比需不高於指定值才有效
        float aHpPer = (float)iHp / (float)(Puzzle.Self.mPvEPlayer[0].mMaxHp) * 100;
        // HP exactly at the threshold still qualifies, because only a strictly higher percentage
        // is rejected.
        if (aHpPer > iPer)
        {
            return 1;
        }
        

        Puzzle.Self.mIsAskLeaderJump |= Puzzle.Self.mPvEPlayer[0].mLeaderPassive[180];
        Puzzle.Self.mIsAskFriendJump |= Puzzle.Self.mPvEPlayer[0].mFriendPassive[180];

        return Puzzle.Self.mPvEPlayer[0].mPassive[180];
    }

    /// <summary>
    /// Weapon element passive slots 181 to 185. Prompt flags are raised only when the ratio exceeds
    /// 1, and the result is floored at 1.
    /// </summary>
    public float GetEleWeaponAtkRate(ePuzzleElement iElement)
    {
        float aRatio = 1f;

        switch (iElement)
        {
            case ePuzzleElement.None: aRatio = 1f; break;
            case ePuzzleElement.Fire: aRatio = Puzzle.Self.mPvEPlayer[0].mPassive[181]; break;
            case ePuzzleElement.Water: aRatio = Puzzle.Self.mPvEPlayer[0].mPassive[182]; break;
            case ePuzzleElement.Wood: aRatio = Puzzle.Self.mPvEPlayer[0].mPassive[183]; break;
            case ePuzzleElement.Dark: aRatio = Puzzle.Self.mPvEPlayer[0].mPassive[184]; break;
            case ePuzzleElement.Bright: aRatio = Puzzle.Self.mPvEPlayer[0].mPassive[185]; break;
            default: aRatio = 1f; break;
        }

        // Prompt flags are set only when the passive actually increases damage.
        if (aRatio > 1)
        {
            Puzzle.Self.mIsAskLeaderJump |= IsLeaderPassiveEleWeaponAtkRate(iElement);
            Puzzle.Self.mIsAskFriendJump |= IsFriendPassiveEleWeaponAtkRate(mElement);
        }

        return Mathf.Max(1f, aRatio);
    }
    /// <summary>
    /// Self LeaderPassive EleWeaponAtkRate. Passive Id:181~185
    /// </summary>
    /// <param name="iElement"></param>
    /// <returns></returns>
    public bool IsLeaderPassiveEleWeaponAtkRate(ePuzzleElement iElement)
    {
        switch (iElement)
        {
            case ePuzzleElement.None: return false;
            case ePuzzleElement.Fire: return Puzzle.Self.mPvEPlayer[0].mLeaderPassive[181];
            case ePuzzleElement.Water: return Puzzle.Self.mPvEPlayer[0].mLeaderPassive[182];
            case ePuzzleElement.Wood: return Puzzle.Self.mPvEPlayer[0].mLeaderPassive[183];
            case ePuzzleElement.Dark: return Puzzle.Self.mPvEPlayer[0].mLeaderPassive[184];
            case ePuzzleElement.Bright: return Puzzle.Self.mPvEPlayer[0].mLeaderPassive[185];
            default: return false;
        }
    }
    /// <summary>
    /// Friend LeaderPassive EleWeaponAtkRate. Passive Id:181~185
    /// </summary>
    /// <param name="iElement"></param>
    /// <returns></returns>
    public bool IsFriendPassiveEleWeaponAtkRate(ePuzzleElement iElement)
    {
        switch (iElement)
        {
            case ePuzzleElement.None: return false;
            case ePuzzleElement.Fire: return Puzzle.Self.mPvEPlayer[0].mFriendPassive[181];
            case ePuzzleElement.Water: return Puzzle.Self.mPvEPlayer[0].mFriendPassive[182];
            case ePuzzleElement.Wood: return Puzzle.Self.mPvEPlayer[0].mFriendPassive[183];
            case ePuzzleElement.Dark: return Puzzle.Self.mPvEPlayer[0].mFriendPassive[184];
            case ePuzzleElement.Bright: return Puzzle.Self.mPvEPlayer[0].mFriendPassive[185];
            default: return false;
        }
    }

    /// <summary>
    /// Bonus for clearing 3, 4 or 5 distinct colours, read from slots 186 to 188. Each count needs
    /// its Puzzle flag, which CountClearEleColor sets. Any other count, or no Puzzle instance,
    /// gives 1.
    /// </summary>
    public float GetClearEleColorAtkRate(byte iEleColor)
    {
        if (Puzzle.Self == null)
        {
            return 1f;
        }

        byte xAtkPassiveIdx;
        switch (iEleColor)
        {
            // Each case needs its own flag, so a 3-colour query still returns 1 unless
            // mClear3ColorAtkRate was set.
            case 3:
                if (!Puzzle.Self.mClear3ColorAtkRate)
                {
                    return 1f;
                }
                xAtkPassiveIdx = 186;
                break;
            case 4:
                if (!Puzzle.Self.mClear4ColorAtkRate)
                {
                    return 1f;
                }
                xAtkPassiveIdx = 187;
                break;
            case 5:
                if (!Puzzle.Self.mClear5ColorAtkRate)
                {
                    return 1f;
                }
                xAtkPassiveIdx = 188;
                break;
            default:
                return 1f;
        }

        // The slot must belong to the leader or the friend before its value is used.
        if (!Puzzle.Self.mPvEPlayer[0].mLeaderPassive[xAtkPassiveIdx] && !Puzzle.Self.mPvEPlayer[0].mFriendPassive[xAtkPassiveIdx])
        {
            return 1f;
        }

        Puzzle.Self.mIsAskLeaderJump |= Puzzle.Self.mPvEPlayer[0].mLeaderPassive[xAtkPassiveIdx];
        Puzzle.Self.mIsAskFriendJump |= Puzzle.Self.mPvEPlayer[0].mFriendPassive[xAtkPassiveIdx];

        return Puzzle.Self.mPvEPlayer[0].mPassive[xAtkPassiveIdx];
    }

    /// <summary>
    /// Counts how many colour flags in Puzzle.Self.mClearColorAtkRate are set. Each threshold
    /// reached turns on a cumulative flag: 4 colours sets both the 3 and 4 flags. Flags are only
    /// turned on here. With Puzzle.Self null the count stays 0, so no flag is touched.
    /// </summary>
    public void CountClearEleColor()
    {
        byte xColorNum = 0;

        if (Puzzle.Self != null)
        {
            for (int i = 0; i < Puzzle.Self.mClearColorAtkRate.Length; i++)
            {
                if (Puzzle.Self.mClearColorAtkRate[i])
                {
                    xColorNum++;
                }
            }
        }

        // The checks are independent, so every threshold up to the count gets its flag.
        if (xColorNum >= 3)
        {
            Puzzle.Self.mClear3ColorAtkRate = true;
        }

        if (xColorNum >= 4)
        {
            Puzzle.Self.mClear4ColorAtkRate = true;
        }
        if (xColorNum >= 5)
        {
            Puzzle.Self.mClear5ColorAtkRate = true;
        }
    }

    /// <summary>
    /// Multiplies every combo passive whose threshold is reached, so the bonuses stack. Table index
    /// i needs at least i + 1 combos: 4, 5, 8 and 11 combos unlock slots 189 to 192. Example: 8
    /// combos with all three unlocked slots at 1.1 gives 1.331.
    /// </summary>
    public float GetCombosAtkRate(int iCombos, bool iJump)
    {
        float aRatio = 1f;

        if (iCombos < 3)
        {
            aRatio = 1f;
        }

        // Indexes without a slot stay 0 and are skipped in the loop.
        byte xMaxComboNum = 11;
        byte[] xComboCfg = new byte[xMaxComboNum];
        xComboCfg[3] = 189;
        xComboCfg[4] = 190;
        xComboCfg[7] = 191;
        xComboCfg[10] = 192;

        for (int i = 0; i < xMaxComboNum; i++)
        {
            // A passive value of 0 is skipped rather than multiplied in, which would zero the
            // ratio. iJump false computes the ratio without raising the prompt flags.
            if (xComboCfg[i] != 0 && iCombos - 1 >= i && Puzzle.Self.mPvEPlayer[0].mPassive[xComboCfg[i]] != 0)
            {
                aRatio *= Puzzle.Self.mPvEPlayer[0].mPassive[xComboCfg[i]];
                if (iJump)
                {
                    Puzzle.Self.mIsAskLeaderJump |= Puzzle.Self.mPvEPlayer[0].mLeaderPassive[xComboCfg[i]];
                    Puzzle.Self.mIsAskFriendJump |= Puzzle.Self.mPvEPlayer[0].mFriendPassive[xComboCfg[i]];
                }
            }
        }
        return aRatio;
    }

    //取得Hit判定播放比例
    public float GetHitScale(int aCombo)
    {
        // Grows 0.1 per combo after the first, capped at 2 from 11 combos on. A combo of 0 gives
        // 0.9.
        float aRatio = 1f + 0.1f * (aCombo - 1);
        return Mathf.Min(aRatio, 2f); 
    }

    /// <summary>
    /// A single clear of 5 or more gems switches the attack to hit all enemies. The flag is never
    /// switched back here, so it holds for the rest of the round.
    /// </summary>
    public virtual void AddEleNum(int iNum)
    {
        if (iNum >= 5)
        { mAtkData.AllAtk = true; }
        mEleNum += iNum;
    }

    /// <summary>
    /// Same rule as AddEleNum, for the sub-attack record.
    /// </summary>
    public virtual void AddSubEleNum(int iNum)
    {
        if (iNum >= 5)
        { mSubAtkData.AllAtk = true; }

        mSubEleNum += iNum;
    }

    /// <summary>
    /// ToOrigElement maps an enhanced gem to its base element. A gem counts when its base matches
    /// the main element or the camp's element; otherwise it returns false and nothing is counted.
    /// If both match, both tallies grow.
    /// </summary>
    public virtual bool AddMainEle(ePuzzleElement iEle)
    {
        ePuzzleElement aOrig = PuzzleConst.ToOrigElement(iEle);

        //主屬性 包含主副屬性
        if (aOrig != mElement && aOrig != PuzzleConst.ToEPuzzleElement(mCamp))
        {
            return false;
        }

        //主屬性相等
        if (aOrig == mElement)
        {
            // An exact match counts as a normal gem, and a different gem with the same base counts
            // as enhanced.
            if (iEle == mElement)
            {
                mAddMainEle.mEle += 1;
            }
            else
            {
                mAddMainEle.mBigEle += 1;
            }
        }

        //副屬性相等
        if (aOrig == PuzzleConst.ToEPuzzleElement(mCamp))
        {
            // The camp tally uses the same normal and enhanced split, with the element derived
            // from mCamp.
            if (iEle == PuzzleConst.ToEPuzzleElement(mCamp))
            {
                mAddMainEle.mCamp += 1;
            }
            else
            {
                mAddMainEle.mSmallCamp += 1;
            }
        }

        // Recomputed on every call: three or more counted gems in total switch to an attack on all
        // enemies.
        mAtkData.AllAtk = mAddMainEle.GetSum() >= 3 ? true : false;
        return true;
    }
    /// <summary>
    /// Same matching as AddMainEle, but the element side uses mSubElement and the results go to the
    /// sub tallies and mSubAtkData.
    /// </summary>
    public virtual bool AddSubEle(ePuzzleElement iEle)
    {
        ePuzzleElement aOrig = PuzzleConst.ToOrigElement(iEle);

        //主屬性 包含主副屬性
        if (aOrig != mSubElement && aOrig != PuzzleConst.ToEPuzzleElement(mCamp))
        {
            return false;
        }

        //主屬性相等
        if (aOrig == mSubElement)
        {
            if (iEle == mSubElement)
            {
                mAddSubEle.mEle += 1;
            }
            else
            {
                mAddSubEle.mBigEle += 1;
            }
        }

        //副屬性相等
        if (aOrig == PuzzleConst.ToEPuzzleElement(mCamp))
        {
            if (iEle == PuzzleConst.ToEPuzzleElement(mCamp))
            {
                mAddSubEle.mCamp += 1;
            }
            else
            {
                mAddSubEle.mSmallCamp += 1;
            }
        }

        mSubAtkData.AllAtk = mAddSubEle.GetSum() >= 3 ? true : false;
        return true;
    }
    /// <summary>
    /// Unlike AddEleNum, this checks the running round total, so several small clears adding up to
    /// 5 also switch to an attack on all enemies.
    /// </summary>
    public virtual void AddPvEAutoEleNum(int iNum)
    {
        mEleNum += iNum;
        if (mEleNum >= 5)
        { mAtkData.AllAtk = true; }
    }

    public virtual void AddPvEAutoSubEleNum(int iNum)
    {   
        mSubEleNum += iNum;

        if (mSubEleNum >= 5)
        { mSubAtkData.AllAtk = true; }

    }

    //攻擊
    public void AtkHum(int iAtk, PuzzleHum iHum)
    {
        AtkHum(iAtk, mElement, iHum, ref mAtkData, true, true);
    }
    /// <summary>
    /// Applies one hit. It records the raw value, applies the element relation (×1.5 or ×0.5,
    /// rounded) and subtracts defence with a floor of 1, then lowers the target's HP without going
    /// below 0. Example: 1000 with a ×1.5 relation gives 1500; defence 200 with buff slot 110 at
    /// 0.5 becomes 100, leaving 1400.
    /// </summary>
    public void AtkHum(int iAtk, ePuzzleElement iElement, PuzzleHum iHum, ref TAtkData iAtkData, bool iCalDef, bool iCalEle)
    {
        // Empty slots (ID 0) are skipped.
        if (iHum.mNpcID == 0)
        { return; }

        // Targets that are fully dead are skipped; a 0 HP target still marked alive is not.
        if (iHum.mHp == 0 && iHum.mIsDied == true)
        { return; }

        // Results are stored at the target's mIndex, so every index must fit the TAtkData arrays.
        iAtkData.AtkBefore[iHum.mIndex] = iAtk;
        iAtkData.Relation[iHum.mIndex] = ePuzzleEleRelation.None;
        if (iCalEle == true)
        {
            // With iCalEle false the relation stays None and the value passes through unchanged.
            iAtkData.Relation[iHum.mIndex] = Puzzle.GetRelation(iElement, iHum.mElement);
        }

        switch (iAtkData.Relation[iHum.mIndex])
        {
            case ePuzzleEleRelation.Generation:
                // Results round half up.
                iAtkData.AtkAfter[iHum.mIndex] = Mathf.FloorToInt(iAtk * 1.50f + 0.5f); //相克
                break;
            case ePuzzleEleRelation.Inhibition:
                iAtkData.AtkAfter[iHum.mIndex] = Mathf.FloorToInt(iAtk * 0.50f + 0.5f); //相生
                break;
            default:
                iAtkData.AtkAfter[iHum.mIndex] = iAtk;
                break;
        }

        if (iCalDef == true)
        {


            int aDef = iHum.mDef;

            // A nonzero buff slot 110 scales defence. 0 means no buff rather than zero defence.
            if (iHum.mBuff[110] != 0)
            {
                aDef = Mathf.FloorToInt(iHum.mDef * iHum.mBuff[110] + 0.5f);
            }

            // Buff slot 179 subtracts a flat amount, truncated, after the scaling. Defence can go
            // negative and so add damage.
            if (iHum.mBuff[179] != 0)
            {
                aDef -= Mathf.FloorToInt(iHum.mBuff[179]);
            }
            // Each hit that counts defence deals at least 1.
            iAtkData.AtkAfter[iHum.mIndex] = Mathf.Max(iAtkData.AtkAfter[iHum.mIndex] - aDef, 1);
        }

        // Subtracts the smaller of the damage and the remaining HP, so mHp stops at 0. Updating
        // the bar is left to the caller.
        iHum.mHp -= ((iHum.mHp > iAtkData.AtkAfter[iHum.mIndex]) ? iAtkData.AtkAfter[iHum.mIndex] : iHum.mHp);
        if (Puzzle.IsFileLog)
        {
            string[] aStrs = new[] {
                                                        string.Empty + (this is PuzzlePvPPet ? "Btn" : "Up") + mIndex + " Ele:" + iElement + " Atk:" + iAtkData.AtkAfter[iHum.mIndex] +
                                                        (" to" + (this is PuzzlePvPPet ? "Up" : "Btn")) + iHum.mIndex  + " Hp:" + iHum.mHp,
                                                    };
            Puzzle.AddFileLog(aStrs);
        }

    }

    public void SubAtkHum(int iAtk, PuzzleHum iHum)
    {
        AtkHum(iAtk, mSubElement, iHum, ref mSubAtkData, true, true);
    }

    //取得攻擊戰術
    public int GetAtkTacticIdx(ePuzzleElement iElement)
    {
        // Stores the element for CompareByEleRelation before the tactic runs; an unknown tactic
        // returns -1.
        mTacticElement = iElement;
        switch (mAtkTactic)
        {
            case ePuzzleAtkTactic.EleRelation: return AtkWhoByWeakness();
            case ePuzzleAtkTactic.Atk: return AtkWhoByPower();
            case ePuzzleAtkTactic.LowHp: return AtkWhoByLowHp();
            case ePuzzleAtkTactic.SkillCD: return AtkWhoBySkillCD();
            case ePuzzleAtkTactic.Heal: return AtkWhoByHeal();
            default: return -1;
        }
    }
    /// <summary>
    /// Each AtkWho* method passes FindWho a priority list of comparers. The first decisive comparer
    /// wins, and later ones only break ties.
    /// </summary>
    public int AtkWhoByWeakness()
    {
        int aIdx = -1;
        aIdx = FindWho(mEnemy,
                                        CompareByEleRelation,
                                        CompareByLowHp);

        return aIdx;
    }

    public int AtkWhoByPower()
    {
        int aIdx = -1;
        aIdx = FindWho(mEnemy,
                                        CompareByAtk,
                                        CompareByLowHp);

        return aIdx;
    }

    public int AtkWhoByLowHp()
    {
        int aIdx = -1;
        aIdx = FindWho(mEnemy,
                                        CompareByLowHp,
                                        CompareByEleRelation);

        return aIdx;
    }

    public int AtkWhoBySkillCD()
    {
        int aIdx = -1;
        aIdx = FindWho(mEnemy,
                                        CompareBySkillCD,
                                        CompareByLowHp);

        return aIdx;
    }

    /// <summary>
    /// Three-level priority: highest heal first, then the better element relation, then the lowest
    /// HP.
    /// </summary>
    public int AtkWhoByHeal()
    {
        int aIdx = -1;
        aIdx = FindWho(mEnemy,
                                        CompareByHeal,
                                        CompareByEleRelation,
                                        CompareByLowHp);

        return aIdx;
    }


    //取得回復戰術
    public int GetHealTacticIdx()
    {
        // Heal tactics pick among friends through FindHealWho, which also skips friends at full
        // HP. An unknown tactic returns -1.
        switch (mHealTactic)
        {
            case ePuzzleHealTactic.LowHp: return HealWhoByLowHp();
            case ePuzzleHealTactic.Atk: return HealWhoByAtk();
            case ePuzzleHealTactic.LowHpPer: return HealWhoByLowHpPer();
            case ePuzzleHealTactic.SkillCD: return HealWhoBySkillCD();
            case ePuzzleHealTactic.Wei: return HealWhoByWei();
            case ePuzzleHealTactic.Wu: return HealWhoByWu();
            case ePuzzleHealTactic.Shu: return HealWhoByShu();
            case ePuzzleHealTactic.Other: return HealWhoByOther();
            default: return -1;
        }
    }
    /// <summary>
    /// Lowest current HP only. On a tie the earlier index is kept.
    /// </summary>
    public int HealWhoByLowHp()
    {
        int aIdx = -1;
        aIdx = FindHealWho(mFriend,
                                         CompareByLowHp);

        return aIdx;
    }

    public int HealWhoByAtk()
    {

        int aIdx = -1;
        aIdx = FindHealWho(mFriend,
                                        CompareByAtk,
                                        CompareByLowHp);

        return aIdx;
    }

    public int HealWhoByLowHpPer()
    {

        int aIdx = -1;
        aIdx = FindHealWho(mFriend,
                                        CompareByLowHpPer,
                                        CompareByLowHp);

        return aIdx;
    }

    public int HealWhoBySkillCD()
    {

        int aIdx = -1;
        aIdx = FindHealWho(mFriend,
                                        CompareBySkillCD,
                                        CompareByLowHp);

        return aIdx;
    }

    public int HealWhoByWei()
    {

        int aIdx = -1;
        aIdx = FindHealWho(mFriend,
                                        CompareByWei,
                                        CompareByLowHp);

        return aIdx;
    }

    public int HealWhoByWu()
    {

        int aIdx = -1;
        aIdx = FindHealWho(mFriend,
                                        CompareByWu,
                                        CompareByLowHp);

        return aIdx;
    }

    public int HealWhoByShu()
    {

        int aIdx = -1;
        aIdx = FindHealWho(mFriend,
                                        CompareByShu,
                                        CompareByLowHp);

        return aIdx;
    }
    public int HealWhoByOther()
    {

        int aIdx = -1;
        aIdx = FindHealWho(mFriend,
                                        CompareByOther,
                                        CompareByLowHp);

        return aIdx;
    }

    /// <summary>
    /// Compares a challenger (first argument) with the current pick (second). 1 means replace the
    /// pick, -1 keep it, 0 ask the next comparer.
    /// </summary>
    private delegate sbyte CompareFun(PuzzleHum aHum1, PuzzleHum aHum2);
    //遍歷所有角色, 第一個人為(第一所有人比較過後)
    private int FindWho(PuzzleHum[] aHumAy, params CompareFun[] aFunAy)
    {
        // Walks the array keeping one candidate. The first living entry becomes the candidate, and
        // later entries replace it only when a comparer returns 1. If every comparer returns 0,
        // the earlier index stays. Returns -1 when the array is null or everyone has 0 HP.
        int aIdx = -1;
        if (aHumAy != null)
        {
            for (int i = 0; i < aHumAy.Length; i++)
            {
                if (i == aIdx)
                { continue; }

                // Entries at 0 HP are never picked.
                if (aHumAy[i].mHp == 0)
                { continue; }

                // The first living entry is taken without any comparison.
                if (aIdx == -1)
                {
                    aIdx = i;
                    continue;
                }

                // Comparers run in priority order. A decisive result of 1 or -1 stops the chain,
                // so later comparers only break ties.
                for (int j = 0; j < aFunAy.Length; j++)
                {
                    sbyte aRet = aFunAy[j](aHumAy[i], aHumAy[aIdx]);
                    if (aRet == 1 )
                    {
                        aIdx = i;
                        break;
                    }

                    if (aRet == -1 )
                    {
						break;
					}
				}
            }
        }

        return aIdx;
    }
    //遍歷所有角色, 第一個人為(第一所有人比較過後)
    private int FindHealWho(PuzzleHum[] aHumAy, params CompareFun[] aFunAy)
    {
        // Same selection rules as FindWho.
        int aIdx = -1;
        if (aHumAy != null)
        {
            for (int i = 0; i < aHumAy.Length; i++)
            {
                if (i == aIdx)
                { continue; }

                if (aHumAy[i].mHp == 0)
                { continue; }

                // Friends at full HP are also skipped, so a team at full health yields -1.
                if (aHumAy[i].mHp == aHumAy[i].mMaxHp)
                { continue; }

                if (aIdx == -1)
                {
                    aIdx = i;
                    continue;
                }

                for (int j = 0; j < aFunAy.Length; j++)
                {
                    sbyte aRet = aFunAy[j](aHumAy[i], aHumAy[aIdx]);
                    if (aRet == 1)
                    {
                        aIdx = i;
                        break;
                    }

                    if (aRet == -1)
                    {
                        break;
                    }
                }
            }
        }

        return aIdx;
    }

    //Hp1HIGH, 0EQU, -1LOW
    private sbyte CompareByAtk(PuzzleHum aHum1, PuzzleHum aHum2)
    {
        // Higher attack wins.
        if (aHum1.mAtk > aHum2.mAtk)
        {
            return 1;
        }
        else if (aHum1.mAtk == aHum2.mAtk)
        {
            return 0;
        }
        return -1;
    }
    //Hp1HIGH, 0EQU, -1LOW
    private sbyte CompareBySkillCD(PuzzleHum aHum1, PuzzleHum aHum2)
    {
        // The shorter full cooldown wins.
        if (aHum1.mEachSkillRound < aHum2.mEachSkillRound)
        {
            return 1;
        }
        else if (aHum1.mEachSkillRound == aHum2.mEachSkillRound)
        {
            return 0;
        }
        return -1;
    }
    //Hp1HIGH, 0EQU, -1LOW
    private sbyte CompareByHeal(PuzzleHum aHum1, PuzzleHum aHum2)
    {
        if (aHum1.mHeal > aHum2.mHeal)
        {
            return 1;
        }
        else if (aHum1.mHeal == aHum2.mHeal)
        {
            return 0;
        }
        return -1;
    }
    //Hp1LIGH, 0EQU, -1HIGH
    private sbyte CompareByLowHp(PuzzleHum aHum1, PuzzleHum aHum2)
    {
        // Lower current HP wins.
        if (aHum1.mHp < aHum2.mHp)
        {
            return 1;
        }
        else if (aHum1.mHp == aHum2.mHp)
        {
            return 0;
        }
        return -1;
    }
    //Hp1LIGH, 0EQU, -1HIGH
    private sbyte CompareByLowHpPer(PuzzleHum aHum1, PuzzleHum aHum2)
    {
        // The lower HP fraction wins. Example: 300/1000 = 0.3 beats 500/800 = 0.625.
        float aHp1 = (float)aHum1.mHp / aHum1.mMaxHp;
        float aHp2 = (float)aHum2.mHp / aHum2.mMaxHp;
        if (aHp1 < aHp2)
        {
            return 1;
        }
        else if (aHp1 == aHp2)
        {
            return 0;
        }
        return -1;
    }
    //1>, 0=, -1<
    private sbyte CompareByEleRelation(PuzzleHum aHum1, PuzzleHum aHum2)
    {
        // Relations are compared by the numeric order of the ePuzzleEleRelation enum against the
        // stored tactic element. The larger value wins.
        ePuzzleEleRelation aR1 = Puzzle.GetRelation(mTacticElement, aHum1.mElement);
        ePuzzleEleRelation aR2 = Puzzle.GetRelation(mTacticElement, aHum2.mElement);

        if (aR1 > aR2)
        {
            return 1;
        }
        else if (aR1 == aR2)
        {
            return 0;
        }
        return -1;
    }

    /// <summary>
    /// Returns 1, replacing the pick, when the current pick is Wei and the challenger is not. Every
    /// other case returns 0, which passes the decision to CompareByLowHp.
    /// </summary>
    private sbyte CompareByWei(PuzzleHum aHum1, PuzzleHum aHum2)
    {
        if (aHum2.mCamp == ePuzzleCamp.Wei && aHum1.mCamp != ePuzzleCamp.Wei)
        {
            return 1;
        }
        return 0;
    }
    private sbyte CompareByWu(PuzzleHum aHum1, PuzzleHum aHum2)
    {
        if (aHum2.mCamp == ePuzzleCamp.Wu && aHum1.mCamp != ePuzzleCamp.Wu)
        {
            return 1;
        }
        return 0;
    }
    private sbyte CompareByShu(PuzzleHum aHum1, PuzzleHum aHum2)
    {
        if (aHum2.mCamp == ePuzzleCamp.Shu && aHum1.mCamp != ePuzzleCamp.Shu)
        {
            return 1;
        }
        return 0;
    }
    private sbyte CompareByOther(PuzzleHum aHum1, PuzzleHum aHum2)
    {
        if (aHum2.mCamp == ePuzzleCamp.Other && aHum1.mCamp != ePuzzleCamp.Other)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// In PvE the target is chosen through FindAtkEmeny; other modes rely on an AtkIdx set earlier.
    /// Each hit is the given fraction of the target's current HP, rounded half up, before AtkHum's
    /// modifiers. It returns true in every case.
    /// </summary>
    private bool RatioHpAtk(float aRatio, bool iCalDef, bool iCalEle)
    {
        mAtkData.Target = mEnemy;
        //自動選擇目標
        if (MMapChanSys.Self.mMode == ePuzzleMode.PvE)
        {
            mAtkData.AtkIdx = FindAtkEmeny(mElement);
        }

        int aAtk;
        // With AllAtk every enemy slot is visited. AtkHum itself skips empty and dead slots.
        if (mAtkData.AllAtk)
        {
            for (int i = 0; i < mEnemy.Length; i++)
            {
                aAtk = Mathf.FloorToInt(mEnemy[i].mHp * aRatio + 0.5f);
                AtkHum(aAtk, mElement, mEnemy[i], ref mAtkData, iCalDef, iCalEle);
            }
        }
        else
        {
            aAtk = Mathf.FloorToInt(mEnemy[mAtkData.AtkIdx].mHp * aRatio + 0.5f);
            AtkHum(aAtk, mElement, mEnemy[mAtkData.AtkIdx], ref mAtkData, iCalDef, iCalEle);
        }

        return true;
    }

    /// <summary>
    /// Skill damage with defence and element relation both applied.
    /// </summary>
    public virtual bool SkillAtk(int iAtk)
    {
        return SkillAtk(iAtk, true, true);
    }
    /// <summary>
    /// Flat-damage counterpart of RatioHpAtk, with the same target rules. It reports success even
    /// when AtkHum skipped every target.
    /// </summary>
    public virtual bool SkillAtk(int iAtk, bool iCalDef, bool iCalEle)
    {
        mAtkData.Target = mEnemy;
        //自動選擇目標
        if (MMapChanSys.Self.mMode == ePuzzleMode.PvE)
        {
            // PvE replaces any AtkIdx set earlier with FindAtkEmeny's result, which keeps the
            // selected target if it is still alive.
            mAtkData.AtkIdx = FindAtkEmeny(mElement);
        }

        // AllAtk attacks every enemy; otherwise the single index in mAtkData.AtkIdx is used and
        // must be valid.
        if (mAtkData.AllAtk)
        {
            //對全體進行攻擊
            for (int i = 0; i < mEnemy.Length; i++)
            {
                AtkHum(iAtk, mElement, mEnemy[i], ref mAtkData, iCalDef, iCalEle);
            }
        }
        else
        {
            //對一人進行攻擊
            AtkHum(iAtk, mElement, mEnemy[mAtkData.AtkIdx], ref mAtkData, iCalDef, iCalEle);
        }

        return true;
    }

    public IEnumerator PlaySkillAtk()
    {
        // Flash, then the attack animation, which does nothing in this class. A PuzzlePvPEnemy
        // then waits one frame at a time until its mIsPlaying flag clears.
        yield return StartCoroutine(PreUseSkillLight());
        yield return StartCoroutine(PlayAtkEmeny());
        // Only PvP enemies wait; every other type ends as soon as the attack animation coroutine
        // ends.
        if (this is PuzzlePvPEnemy)
        {
            while (((PuzzlePvPEnemy)this).mIsPlaying)
            {
                yield return false;
            }
        }
    }
    public IEnumerator PlaySkillContinueAtk()
    {
        yield return StartCoroutine(PreUseSkillLight());
        yield return StartCoroutine(PlayAtkEmeny());
        if (this is PuzzlePvPEnemy)
        {
            while (((PuzzlePvPEnemy)this).mIsPlaying)
            {
                yield return false;
            }
        }
    }

    //自動選擇攻擊誰(屬性相剋,或自相剋)
    public int FindAtkEmeny(ePuzzleElement iElement)
    {
        // In PvE the target selected on the board is kept while that enemy is alive. Otherwise the
        // living enemy with the greatest element relation is chosen, and ties go to lower HP and
        // then to the earlier index. Returns -1 when no enemy is alive.
        int aIdx = -1;
        if (MMapChanSys.Self.mMode == ePuzzleMode.PvE
            && Puzzle.Self.mTargetIdx != -1
            && Puzzle.Self.mEnemy[Puzzle.Self.mTargetIdx].mHp != 0)
        {
            return Puzzle.Self.mTargetIdx;
        }
        // Dead enemies are skipped, and the first living one is the starting pick.
        for (int i = 0; i < mEnemy.Length; i++)
        {
            if (mEnemy[i].mHp == 0)
            { continue; }
            if (aIdx == -1)
            {
                aIdx = i;
            }
            else
            {
                ePuzzleEleRelation aRelation1 = Puzzle.GetRelation(iElement, mEnemy[i].mElement);
                ePuzzleEleRelation aRelation2 = Puzzle.GetRelation(iElement, mEnemy[aIdx].mElement);
                // A better relation replaces the pick outright, whatever the HP.
                if (aRelation1 > aRelation2)
                {
                    aIdx = i;
                }
                else if (aRelation1 == aRelation2)
                {
                    // HP decides only when the relations are equal.
                    if (mEnemy[i].mHp < mEnemy[aIdx].mHp)
                    {
                        aIdx = i;
                        continue;
                    }
                }
            }
        }

        return aIdx;
    }

    /// <summary>
    /// The base attack animations only yield one frame.
    /// </summary>
    public virtual IEnumerator PlayAtkEmeny()
    {
        yield return null;
    }
    public virtual IEnumerator PlaySubAtkEmeny()
    {
        yield return null;
    }

    public static void PlayAtkSound(ePuzzleElement aElement)
    {
        // Plays each element's sound at most once while its flag in
        // Puzzle.Self.mAlyPlayElementSound stays set. Clearing those flags is left to Puzzle.
        string xSoundFileName = string.Empty;
        // The element's byte value is the flag index, so it must fit the flag array.
        if (Puzzle.Self.mAlyPlayElementSound[(byte)aElement] == true)
        {
            return;
        }
        // The flag is set even for elements with no sound file, such as Heart, so later calls for
        // them return early too.
        Puzzle.Self.mAlyPlayElementSound[(byte)aElement] = true;
        switch (aElement)
        {
            case ePuzzleElement.Wood: xSoundFileName = "Attack_1.mp3"; break;
            case ePuzzleElement.Fire: xSoundFileName = "Attack_0.mp3"; break;
            case ePuzzleElement.Water: xSoundFileName = "Attack_2.mp3"; break;
            case ePuzzleElement.Dark: xSoundFileName = "Attack_3.mp3"; break;
            case ePuzzleElement.Bright: xSoundFileName = "Attack_4.mp3"; break;
        }

        if (xSoundFileName != string.Empty)
        {
            MGameSys.DoStartCoroutine(Puzzle.Self.mMusic.PlayEffFormStream(xSoundFileName));
        }

    }
    /// <summary>
    /// Heal-to-full skill; the base class cannot use it.
    /// </summary>
    public virtual bool SkillHealMaxHp(bool iIsUse)
    {
        return false;
    }
    public virtual bool SkillHeal(bool iIsUse, int iHeal)
    {
        // Heals one friend chosen by Puzzle.FindHealWho and stores the index and amount in
        // mAtkData for PlaySkillHeal. AddHeal receives iIsUse, so the dry check runs through the
        // same path.
        Debug.Log("PuzzleHum.SkillHeal");
        if (mFriend == null)
        { return false; }

        // When AllAtk is set, the heal is not applied and false is returned.
        if (mAtkData.AllAtk == false)
        {
            //單人回復
            int xAtkIdx = Puzzle.FindHealWho(mFriend);
            // -1 means no friend is alive and missing HP, so the skill fails.
            if (xAtkIdx == -1)
            {
                return false;
            }

            // PlaySkillHeal reads these two values, so they must be written before it runs.
            mAtkData.AtkIdx = xAtkIdx;
            mAtkData.AtkAfter[xAtkIdx] = iHeal;
            return mFriend[xAtkIdx].AddHeal(iIsUse, iHeal);
        }

        return false;
    }

    public virtual IEnumerator PlaySkillHeal()
    {
        // Reads the target and amount SkillHeal stored. It flashes heart particle slot 5 at this
        // combatant, waits, flies the attack light to the friend, then plays the friend's heal
        // number.
        int aWhoIdx = mAtkData.AtkIdx;
        int aHead = mAtkData.AtkAfter[aWhoIdx];
        Vector3 aSour = mPosition();
        Vector3 aDest = mFriend[aWhoIdx].mPosition();
        // The destination takes the source's z so the light flies at one depth.
        aDest = new Vector3(aDest.x, aDest.y, aSour.z);
        Puzzle.Self.mAtkLight[aWhoIdx].mElement = ePuzzleElement.Heart;
        Puzzle.Self.mClearP[5].gameObject.transform.position = mPosition(); //位置需繞開特效UI
        Puzzle.Self.mClearP[5].Emit();

        // Fixed half-second pause before the light starts moving.
        yield return new WaitForSeconds(0.5f);
        yield return StartCoroutine(Puzzle.Self.mAtkLight[aWhoIdx].DoJumpMove(aSour, aDest, Puzzle.Self.mAtkLightTime));
        yield return StartCoroutine(mFriend[aWhoIdx].PlayAddHeal(aHead));
    }

    public void AddHealNum(int aNum)
    {
        int aHead = aNum;
        AddHeal(true, aHead);
    }

    /// <summary>
    /// Refuses a combatant at full HP, even in the dry check. Otherwise it adds the heal and caps
    /// HP at mMaxHp. The bar is not updated here.
    /// </summary>
    public bool AddHeal(bool iIsUse, int iHeal)
    {
        // A full-HP target makes the heal skill report as unusable.
        if (mMaxHp == mHp)
        {
            return false;
        }

        // The dry check stops here without changing HP.
        if (iIsUse == false)
        {
            return true;
        }

        mHp += iHeal;
        mHp = Mathf.Min(mHp, mMaxHp);

        return true;
    }

    public virtual IEnumerator PlayAddHeal(int iHeal)
    {
        if (mBloodDelta != null)
        {
            // The number shown is the smaller of iHeal and mMaxHp - mHp. It is started in
            // parallel, not awaited.
            StartCoroutine(SetBloodDeltaText(Mathf.Min(iHeal, mMaxHp - mHp)));
        }

        // The bar refresh runs through Update. This waits out the bar's movement time so callers
        // can chain after it.
        if (mBlood != null)
        {
            mRequestUpdateBlood = true;
            yield return new WaitForSeconds(Puzzle.mBloodMoveTime);
        }
    }

    /// <summary>
    /// Moves mNewHp toward mHp at a speed that covers the whole gap in mBloodMoveTime. Example:
    /// 1000 to 400 in 0.5 s moves at -1200 per second, about 20 per frame at 60 fps. It stops on
    /// passing mHp, then snaps to mHp and starts GoDie at 0 HP. The loop is capped at 100000
    /// frames.
    /// </summary>
    public virtual IEnumerator UpdateBlood()
    {
        if (mBlood == null)
        {
            yield break;
        }

        // Marks the animation as running so Update does not start a second one.
        mUpdateBlooding = true;

        // Already empty on both sides: the bar is set to 0 and GoDie does not run.
        if (mHp == 0 && mNewHp == 0)
        {
            mBlood.sliderValue = 0;
            mUpdateBlooding = false;
            yield break;
        }

        // No gap: the bar and text are set directly and the method ends without dying.
        if (mHp == mNewHp)
        {
            mBlood.sliderValue = mNewHp / mMaxHp;
            if (this.mNowHpStr != null)
            {
                this.mNowHpStr.text = Convert.ToString(this.mHp);
            }
            mUpdateBlooding = false;
            yield break;
        }
        // Speed is computed once from the gap at the start, so the step is the same every frame.
        float aV = (mHp - mNewHp) / Puzzle.mBloodMoveTime;
        float aFHp = mNewHp;

        // Each pass advances by the frame's delta time and yields one frame. Overshooting mHp ends
        // the loop.
        for (int i = 0; i < 100000; i++)
        {
            aFHp += Time.deltaTime * aV;

            if (aV > 0)
            {
                if (aFHp >= mHp)
                {
                    mNewHp = mHp;
                    break;
                }
            }
            else
            {
                if (aFHp <= mHp)
                {
                    mNewHp = mHp;
                    break;
                }
            }

            // The shown value is floored to a whole number. The slider uses the unrounded value
            // for smooth motion.
            mNewHp = Mathf.FloorToInt(aFHp);
            mBlood.sliderValue = aFHp / mMaxHp;
            if (this.mNowHpStr != null)
            {
                this.mNowHpStr.text = Convert.ToString(this.mHp);
            }
            yield return null;
        }

        // Snaps to the exact target whether the loop ended by passing mHp or by reaching the frame
        // cap.
        mNewHp = mHp;
        mBlood.sliderValue = mNewHp / mMaxHp;
        if (this.mNowHpStr != null)
        {
            this.mNowHpStr.text = Convert.ToString(this.mHp);
        }
        // Death is decided only once the bar has finished falling.
        if (mHp <= 0)
        {
            mIsDied = true;
            yield return StartCoroutine(GoDie());
        }

        // Releases the animation flag so a new refresh request can start one.
        mUpdateBlooding = false;
        mShock = false;
    }

    public virtual IEnumerator GoDie()
    {
        yield return null;
    }

    public IEnumerator SetBloodDeltaText(int aDelta)
    {
        yield return StartCoroutine(SetBloodDeltaText(aDelta, 0, Puzzle.mBloodMoveTime));
    }

    /// <summary>
    /// Counts the label from aStartDelta to aDelta over aTime. Positive values are green with a
    /// plus sign, and negative ones are red with their own minus sign. A delta of 0 shows nothing.
    /// </summary>
    public IEnumerator SetBloodDeltaText(int aDelta, int aStartDelta, float aTime)
    {
        // Zero is treated as no change, so the label stays hidden.
        if (aDelta == 0)
        {
            yield break;
        }

        mBloodDelta.gameObject.SetActive(true);
        StartCoroutine(SetBloodScale(0.6f));
        string aSign = string.Empty;
        // The sign is added only for positive values; negative numbers already print their minus
        // sign.
        if (aDelta > 0)
        {
            mBloodDelta.color = new Color(0, 1f, 0, 1f);
            aSign = "+";
        }
        else
        {
            mBloodDelta.color = new Color(1.0f, 0, 0, 1f);
        }
        // FunMono.Line supplies the intermediate values, one per frame.
        foreach (var aD in FunMono.Line(aStartDelta, aDelta, aTime))
        {
            mBloodDelta.text = aSign + aD;
            yield return null;
        }

        // In SiegePvE the label is hidden when counting ends; other modes leave it visible.
        if (MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE)
        {
            mBloodDelta.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Scales the damage label each frame by values from FunMono.Sin, started alongside the number
    /// count-up.
    /// </summary>
    public IEnumerator SetBloodScale(float iTime)
    {
        foreach (var aD in FunMono.Sin(45, 135, iTime))
        {
            // Each value is multiplied by 60 and used as both the x and y scale; z stays 1.
            float aScaleF = 30 * aD * 2;
            Vector3 aScaleV = new Vector3(aScaleF, aScaleF, 1);
            mBloodDelta.gameObject.transform.localScale = aScaleV;
            yield return null;
        }
    }

    /// <summary>
    /// Virtual so derived types can report a different anchor point for effects and lights.
    /// </summary>
    public virtual Vector3 mPosition()
    {
        return gameObject.transform.position;
    }

    // 攻擊光由自己飛到第iIdx個敵人 (同一深度)
    public void GetAtkLightPos(int iIdx, ref Vector3 iSour, ref Vector3 iDest)
    {
        // Fills the light's flight endpoints toward enemy iIdx.
        iSour = mPosition();
        iDest = mEnemy[iIdx].mPosition();
        // The destination takes the source's z so the flight stays at one depth.
        iDest.z = iSour.z;
    }

    /// <summary>
    /// Writes one combatant's final stats to the file log. It does nothing when file logging is off
    /// or the slot is empty.
    /// </summary>
    public void FileHumLog()
    {
        if (!Puzzle.IsFileLog)
        {
            return;
        }

        if (mNpcID == 0)
        {
            return;
        }

        // Looks up the display name through the monster file's NameID.
        var xData = TFileMonster.Self.mMonster.FindData(mNpcID);
        var xStr = TUITextManager.Self.GetUIText(xData.NameID);

        List<string> aStrs = new List<string>();
        aStrs.Add(mIndex + " " + xStr + " Ele:" + mElement + " Atk:" + mAtk + " Hp:" + mMaxHp + " Heal:" + mHeal);
        aStrs.Add("SubEle:" + mSubElement + " SubAtk:" + mSubAtk);

        Puzzle.AddFileLog(aStrs.ToArray());
        aStrs.Clear(); aStrs = null;
    }

    /// <summary>
    /// Runs the bar refresh hand-off every frame: a pending request is cleared, and UpdateBlood
    /// starts only when none is running.
    /// </summary>
    void Update()
    {
        if (mRequestUpdateBlood == true)
        {
            mRequestUpdateBlood = false;
            // The flag is set before the coroutine starts, so a request on the next frame cannot
            // start a second animation.
            if (mUpdateBlooding == false)
            {
                mUpdateBlooding = true;
                StartCoroutine(UpdateBlood());
            }
        }
    }

    //计算全属性的情况
    public bool IsReCountAllAttr()
    {
        // PvP kinds 0 and 1 keep raw stats; every other kind rescales them.
        if (GManData.mPVPKind == 0 || GManData.mPVPKind == 1)
        {
            return false;
        }

        return true;
    }
    //星星数重算战力(仅支持Main)
    private void ReCountMainAttr()
    {
        // The same mPVPKind guard as IsReCountAllAttr, so a direct call in those modes has no
        // effect.
        if (GManData.mPVPKind == 0 || GManData.mPVPKind == 1)
        {
            return;
        }

        // The star rate rises from 1 to 1.75 in quarter steps, then jumps to 3, 4 and 5. Any other
        // star value keeps 1.
        float aStarRate = 1;
        switch (mSTAR)
        {
            case 1: aStarRate = 1f; break;
            case 2: aStarRate = 1.25f; break;
            case 3: aStarRate = 1.50f; break;
            case 4: aStarRate = 1.75f; break;
            case 5: aStarRate = 3f; break;
            case 6: aStarRate = 4f; break;
            case 7: aStarRate = 5f; break;
        }

        // Example: 5 stars turns 2000 HP into 6000.
        mMaxHp = Mathf.FloorToInt(mMaxHp * aStarRate + 0.5f);
    }

    //装备重算战力数据(仅Sub)
    private void ReCountSubAttr(int iEqAddHp, int iSubAtk, int iEqAddHeal)
    {
        if (GManData.mPVPKind == 0 || GManData.mPVPKind == 1)
        {
            return;
        }


        // Rates depend on NPC kind, and a strengthen level of exactly 8 with the flash card
        // selects the higher set. Kinds not listed keep rate 1. Example: Support at strengthen 8
        // with flash card turns 100 armour HP into 200 and 50 heal into 150.
        float aHpRate = 1;
        float aAtkRate = 1;
        float aHealRate = 1;
        //強化兌換率計算
        switch (mKind)
        {
            case ePuzzleNpcKind.Average:
                aHpRate = 1.5f;
                aAtkRate = 1.5f;
                aHealRate = 1.5f;
                // Only strengthen 8 together with the flash card upgrades the rates; level 8 alone
                // keeps the lower set.
                if (mStrengLv == 8 && mFlashCard)
                {
                    aHpRate = 2f;
                    aAtkRate = 2f;
                    aHealRate = 2f;
                }
                break;
            case ePuzzleNpcKind.Support:
                aHpRate = 1.5f;
                aAtkRate = 1.5f;
                aHealRate = 2f;
                if (mStrengLv == 8 && mFlashCard)
                {
                    aHpRate = 2f;
                    aAtkRate = 2f;
                    aHealRate = 3f;
                }
                break;
            case ePuzzleNpcKind.Attack:
                aHpRate = 1f;
                aAtkRate = 2f;
                aHealRate = 1f;
                if (mStrengLv == 8 && mFlashCard)
                {
                    aHpRate = 1.5f;
                    aAtkRate = 2.5f;
                    aHealRate = 1.5f;
                }
                break;
            case ePuzzleNpcKind.Defence:
                aHpRate = 2f;
                aAtkRate = 1f;
                aHealRate = 1f;
                if (mStrengLv == 8 && mFlashCard)
                {
                    aHpRate = 2.5f;
                    aAtkRate = 1.5f;
                    aHealRate = 1.5f;
                }
                break;
            case ePuzzleNpcKind.Spirit:
                aHpRate = 3f;
                aAtkRate = 2f;
                aHealRate = 2f;
                if (mStrengLv == 8 && mFlashCard)
                {
                    aHpRate = 4f;
                    aAtkRate = 2.5f;
                    aHealRate = 3f;
                }
                break;
        }

        //星數影響初始數據換算
        mMaxHp += Mathf.FloorToInt(iEqAddHp * aHpRate + 0.5f);

        // The weapon sub-attack is scaled once per build, and later armour pieces leave it
        // unchanged.
        if (mSubAtk == iSubAtk && !mSubAtkReCounted)
        {
            mSubAtk = Mathf.FloorToInt(iSubAtk * aAtkRate + 0.5f);
            mSubAtkReCounted = true;
        }
        // Armour heal is scaled and added for every piece, like armour HP.
        mHeal += Mathf.FloorToInt(iEqAddHeal * aHealRate + 0.5f);
    }
}
