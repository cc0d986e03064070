/*
 * Drives one PvP opponent on the puzzle battle board. It keeps two running attack totals, main and
 * sub, whose setters keep two on-screen NGUI labels in sync. Awake builds per-slot pools of attack
 * lights and hit numbers, and the SetNPCID overloads later tint those pools to the monster's
 * elements. Matched elements come in through AddMainEle/AddSubEle and animate the totals. AtkPet
 * then passes the totals to AtkHum/SubAtkHum for the chosen targets. PlayAtkEmeny plays the attack
 * animation and starts PlayAtkLightAndShowHit, then waits on mIsShowHit and mAvatar.mDoAct before
 * clearing mIsPlaying.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


using UnityEngine;

public class PuzzlePvPEnemy:PuzzleEnemy
{
    /// <summary>
    /// Backing value for the main attack total shown by mHitBlood.
    /// </summary>
    private int _mNewHit;


    /// <summary>
    /// Pending main attack total. Every assignment also refreshes mHitBlood, so mHitBlood must
    /// exist (created in Awake) before the first set. Setting 37 shows the text "37".
    /// </summary>
    public int mNewHit
    {
        get
        {
            return _mNewHit;
        }
        set
        {
            _mNewHit = value;

            // Zero hides the label instead of showing "0". This is how the total vanishes after an
            // attack lands or at RoundInit.
            if (value==0)
            {
                mHitBlood.gameObject.SetActive(false);
            }
            else
            {
                mHitBlood.text = value.ToString();
                mHitBlood.gameObject.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Backing value for the sub attack total shown by mSubHitBlood.
    /// </summary>
    private int _mNewSubHit;

    /// <summary>
    /// Pending sub attack total, mirroring mNewHit but driving mSubHitBlood.
    /// </summary>
    public int mNewSubHit
    {
        get
        {
            return _mNewSubHit;
        }
        set
        {
            _mNewSubHit = value;
            if (value==0)
            {
                mSubHitBlood.gameObject.SetActive(false);
            }
            else
            {
                mSubHitBlood.text = value.ToString();
                mSubHitBlood.gameObject.SetActive(true);
            }
        }
    }

    
    /// <summary>
    /// True from the moment PlayAtkEmeny starts its animation until it has waited out the hit
    /// display and avatar action.
    /// </summary>
    public bool mIsPlaying;
    /// <summary>
    /// Raised and cleared by PlayAtkLightAndShowHit. The main and sub runs share this single flag,
    /// and PlayAtkEmeny polls it each frame.
    /// </summary>
    public bool mIsShowHit;

   
    /// <summary>
    /// Running-total labels, parented under m2DPos and tinted to the element colors in SetNPCID.
    /// </summary>
    protected UILabel mHitBlood;
    protected UILabel mSubHitBlood;

    /// <summary>
    /// Hit-number pools indexed by target slot, so slot i of the board always uses entry i.
    /// </summary>
    private PuzzleHitNum[] mHitNum;
    private PuzzleHitNum[] mSubHitNum;

    /// <summary>
    /// Attack-light pools, also indexed by target slot.
    /// </summary>
    private PuzzleAtkLight[] mMainHitLight;
    private PuzzleAtkLight[] mSubHitLight;
    
    
    
    /// <summary>
    /// Positions and scale for the total labels in m2DPos local space. PlayJumpHit arcs the label
    /// between y 10 and y 60. When a sub attack exists, the main label sits at y 50 and the sub
    /// label at y 10 so they do not overlap.
    /// </summary>
    private Vector3 JumpHitOrigPos = new Vector3(0, 10, 0);
    private Vector3 JumpHitJumpPos = new Vector3(0, 60, 0);
    private Vector3 JumpHitOrigScale = new Vector3(50,60,1);
    private Vector3 JumpHitMainPos = new Vector3(0, 50, 0);

    private Vector3 JumpHitSubPos = new Vector3(0,10,0);
    /// <summary>
    /// Runs base.Awake first, because the steps below parent objects to m2DPos. The UIPanel gives
    /// the NGUI labels under m2DPos a panel to draw in.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        m2DPos.AddComponent<UIPanel>();
        // Children below are given large local scales (100 for lights, 30 for numbers) that this
        // 0.005 scale shrinks. For example, 100 × 0.005 = 0.5 relative to this object's parent.
        transform.localScale = new Vector3(0.005f, 0.005f, 0.005f);//PvP专属的比较小....
        // The same HitNum prefab is cloned for both total labels and for every hit-number pool.
        // The labels go under m2DPos and the pools under this transform.
        var hitAssetAB = Resources.Load("Puzzle/HitNum") as GameObject;
        var hitNum = Instantiate(hitAssetAB) as GameObject;
        mHitBlood = hitNum.GetComponent<UILabel>();
        hitNum.name = "JumpHum";
        hitNum.transform.parent = m2DPos.transform;
        hitNum.transform.localPosition = JumpHitOrigPos;
        hitNum.transform.localScale = JumpHitOrigScale;


        hitNum = Instantiate(hitAssetAB) as GameObject;
       
        mSubHitBlood = hitNum.GetComponent<UILabel>();
        hitNum.name = "JumpSubHum";
        hitNum.transform.parent = m2DPos.transform;
        hitNum.transform.localPosition = JumpHitSubPos;
        hitNum.transform.localScale = JumpHitOrigScale;


      


        var attackLightAB = Resources.Load("Puzzle/AtkLight") as GameObject;
        mMainHitLight = new PuzzleAtkLight[PuzzleConst.MaxEmeny];
        // One light per pet slot, parented to this transform so it shares the small PvP scale.
        for (int i = 0; i < PuzzleConst.MaxPet; i++)
        {
            var hitEffectObj = Instantiate(attackLightAB) as GameObject;
            hitEffectObj.name = "mMainHitLight" + i;
            mMainHitLight[i] = hitEffectObj.AddComponent<PuzzleAtkLight>();
            hitEffectObj.transform.parent = transform;
            hitEffectObj.transform.localScale = new Vector3(100, 100, 0);
        }
        attackLightAB = Resources.Load("Puzzle/AtkLight") as GameObject;
        mSubHitLight = new PuzzleAtkLight[PuzzleConst.MaxEmeny];
        for (int i = 0; i < PuzzleConst.MaxPet; i++)
        {
            var hitEffectObj = Instantiate(attackLightAB) as GameObject;
            hitEffectObj.name = "mSubHitLight" + i;
            mSubHitLight[i] = hitEffectObj.AddComponent<PuzzleAtkLight>();
            hitEffectObj.transform.parent = transform;
            hitEffectObj.transform.localScale = new Vector3(100, 100, 0);
        }
        //攻击溢出时需要连发几枚飞弹
        mContinueAtkNum = new PuzzleHitNum[PuzzleConst.MaxContinueAtkArray];
        // Main continue-attack pool. PlayAtkLightAndShowHit draws from it when one hit is split
        // into PvPContinueAtk smaller numbers.
        hitAssetAB = Resources.Load("Puzzle/HitNum") as GameObject;
        for (int i = 0; i < PuzzleConst.MaxContinueAtkArray; i++)
        {
            var jumpAttackInfo = Instantiate(hitAssetAB) as GameObject;
            jumpAttackInfo.name = "mContinueAtkNum" + i;
            mContinueAtkNum[i] = jumpAttackInfo.GetComponent<PuzzleHitNum>();
            mContinueAtkNum[i].transform.parent = transform;
            mContinueAtkNum[i].transform.localScale = new Vector3(30, 30, 0 );

        }
        // Sub continue-attack pool, given mSubElement in the SetNPCID overloads.
        mContinueAtkSubNum = new PuzzleHitNum[PuzzleConst.MaxContinueAtkArray];
        hitAssetAB = Resources.Load("Puzzle/HitNum") as GameObject;
        for (int i = 0; i < PuzzleConst.MaxContinueAtkArray; i++)
        {
            var jumpAttackInfo = Instantiate(hitAssetAB) as GameObject;
            jumpAttackInfo.name = "mContinueAtkSubNum" + i;
            mContinueAtkSubNum[i] = jumpAttackInfo.GetComponent<PuzzleHitNum>();
            mContinueAtkSubNum[i].transform.parent = transform;
            mContinueAtkSubNum[i].transform.localScale = new Vector3(30, 30, 0 );

        }
        //先產生需要的數量
        mHitNum = new PuzzleHitNum[PuzzleConst.MaxPet];
        // Per-slot main numbers. The sub pool below reuses this loaded prefab.
        hitAssetAB = Resources.Load("Puzzle/HitNum") as GameObject;
        for (int i = 0; i < PuzzleConst.MaxPet; i++)
        {
            var jumpAttackInfo = Instantiate(hitAssetAB) as GameObject;
            mHitNum[i] = jumpAttackInfo.GetComponent<PuzzleHitNum>();
            mHitNum[i].transform.parent = transform;
            mHitNum[i].transform.localScale = new Vector3(30, 30, 0 );

        }
        mSubHitNum = new PuzzleHitNum[PuzzleConst.MaxPet];
        for (int i = 0; i < PuzzleConst.MaxPet; i++)
        {
            var jumpAttackInfo = Instantiate(hitAssetAB) as GameObject;
            mSubHitNum[i] = jumpAttackInfo.GetComponent<PuzzleHitNum>();
            mSubHitNum[i].transform.parent = transform;
            mSubHitNum[i].transform.localScale = new Vector3(30, 30, 0);

        }
        //产生1个表示增减血量的NGUI
        var ngui = Resources.Load("Puzzle/NGUILabel") as GameObject;
        // Heal-delta label, green and hidden until used. PlayAtkEmeny hides it again at the start
        // of each attack.
        var objNgui = Instantiate(ngui) as GameObject;
        mBloodDelta = objNgui.GetComponent<UILabel>();
        objNgui.transform.parent = m2DPos.transform;
        objNgui.transform.localPosition = new Vector3(0, -32, -0.5f);
        objNgui.transform.localScale = new Vector3(30, 30, 1);
        mBloodDelta.color = new Color(0, 1, 0, 1);
        mBloodDelta.gameObject.SetActive(false);
    }

    /// <summary>
    /// Clears both totals after the base reset, which hides both labels at the start of a round.
    /// </summary>
    public override void RoundInit()
    {
        base.RoundInit();
        mIsShowHit = false;
        mNewHit = 0;
        mNewSubHit = 0;
    }
    
    
    #region Jump Hit Coroutine
  
    /// <summary>
    /// Counts mNewHit linearly toward aDestHit over mJumpHitTime while the label arcs up and back
    /// on a sine from 0 to π. Example: from 0 to 30 with mJumpHitTime 0.5, the value rises 60 per
    /// second and the angle 2π per second. At 0.25 s the value is 15 and the label is at its peak
    /// of y 60.
    /// </summary>
    public IEnumerator PlayJumpHit(int aDestHit)
    {
        float aBloodVelocity = (aDestHit - mNewHit) / Puzzle.Self.mJumpHitTime;
        float aTime = 0;
        var aAngleVelocity = Mathf.PI / Puzzle.Self.mJumpHitTime;
        var aNewAngle = 0f;
        // Progress accumulates in a float and is floored each frame, so fractional steps are not
        // lost to the integer property.
        float aNewHit = mNewHit;
        // The value is unchanged, but the assignment runs the setter and refreshes the label's
        // text and visibility.
        mNewHit = Mathf.FloorToInt(aNewHit);
        mHitBlood.gameObject.transform.localPosition = JumpHitOrigPos;
        yield return null;
        while (aTime < Puzzle.Self.mJumpHitTime)
        {
            aTime += Time.deltaTime;
            aNewAngle += aAngleVelocity * Time.deltaTime;
            aNewHit += aBloodVelocity*Time.deltaTime;
            mHitBlood.gameObject.transform.localPosition = JumpHitOrigPos + new Vector3(0, (JumpHitJumpPos.y - JumpHitOrigPos.y) * Mathf.Sin(aNewAngle), 0);
            mNewHit = Mathf.FloorToInt(aNewHit);

            yield return null;
            
        }
        // Snaps to the exact target and home position, since the last frame can overshoot or fall
        // short.
        mNewHit = aDestHit;
        mHitBlood.gameObject.transform.localPosition = JumpHitOrigPos;

    }


    /// <summary>
    /// Used when a sub attack exists. It lifts the main label to y 50, starts a scale pulse, and
    /// writes each value that FunMono.Line yields into mNewHit, one per frame.
    /// </summary>
    public IEnumerator MainJumpHit(int iDestHit)
    {
        mHitBlood.gameObject.transform.localPosition = JumpHitMainPos;

        StartCoroutine(MainJumpHitScale(1));
        foreach (var aHit in FunMono.Line(mNewHit, iDestHit, Puzzle.Self.mJumpHitTime))
        {
            mNewHit = aHit;
            yield return true;
        }
    }
	
    /// <summary>
    /// Pulses the main label's scale as a base plus the values FunMono.Sin yields over
    /// mJumpHitTime. The base grows from GetHitScale(iCombo-1) toward GetHitScale(iCombo). With
    /// iCombo 1, the only value passed here, the growth rate is 0 and the base is
    /// max(GetHitScale(0), 1).
    /// </summary>
    public IEnumerator MainJumpHitScale(int iCombo)
	{
        float aV;
        if (iCombo==1)
        {//1便显示，所以这不会直接跳到第1
            aV = 0;
        }
        else
        {
            aV = (GetHitScale(iCombo) - GetHitScale(iCombo - 1)) / Puzzle.Self.mJumpHitTime;
        }
	    // Clamps the starting base to at least 1 so the label never pulses from below its original
	    // scale.
	    var aNew = Mathf.Max(GetHitScale(iCombo-1), 1);
	    
	    foreach (var aSinScale in FunMono.Sin(0, 180, Puzzle.Self.mJumpHitTime))
	    {
            mHitBlood.gameObject.transform.localScale = JumpHitOrigScale * (aNew + aSinScale); 
            aNew += aV * Time.deltaTime;
	        
	        yield return true;
	    }
        // Settles on the scale for this combo once the pulse ends.
        mHitBlood.gameObject.transform.localScale = JumpHitOrigScale * GetHitScale(iCombo);

	}
    //enemy
    public IEnumerator SubJumpHit(int iDestHit)
    {
        // Mirror of MainJumpHit for the sub label, which stays at y 10 below the main one.
        mSubHitBlood.gameObject.transform.localPosition = JumpHitSubPos;

        StartCoroutine(SubJumpHitScale(1));
        foreach (var aHit in FunMono.Line(mNewSubHit, iDestHit, Puzzle.Self.mJumpHitTime))
        {
            mNewSubHit = aHit;
            yield return true;
        }
    }
	
    /// <summary>
    /// Mirror of MainJumpHitScale, applied to mSubHitBlood.
    /// </summary>
    public IEnumerator SubJumpHitScale(int iCombo)
	{
        float aV;
        if (iCombo==1)
        {//1便显示，所以这不会直接跳到第1
            aV = 0;
        }
        else
        {
            aV = (GetHitScale(iCombo) - GetHitScale(iCombo - 1)) / Puzzle.Self.mJumpHitTime;
        }
	    var aNew = Mathf.Max(GetHitScale(iCombo-1), 1);
	    
	    foreach (var aSinScale in FunMono.Sin(0, 180, Puzzle.Self.mJumpHitTime))
	    {
            mSubHitBlood.gameObject.transform.localScale = JumpHitOrigScale * (aNew + aSinScale); 
            aNew += aV * Time.deltaTime;
	        
	        yield return true;
	    }
        mSubHitBlood.gameObject.transform.localScale = JumpHitOrigScale * GetHitScale(iCombo);

	}
    #endregion

    #region add ele
    /// <summary>
    /// Passes through the base result. When it is true, animates the main total to
    /// PuzzleHum.GetPvPAtk(mAtk, mAddMainEle). With no sub attack the single label uses the arcing
    /// PlayJumpHit; otherwise MainJumpHit keeps it above the sub label.
    /// </summary>
    public override bool AddMainEle(ePuzzleElement iEle)
    {
        bool aIsCompoundsOver = base.AddMainEle(iEle);
        
        if (aIsCompoundsOver)
        {
            if (mSubAtk==0)
            {
                StartCoroutine(PlayJumpHit(PuzzleHum.GetPvPAtk(mAtk, mAddMainEle)));
            }
            else
            {
                StartCoroutine(MainJumpHit(PuzzleHum.GetPvPAtk(mAtk, mAddMainEle)));
            }
        }
        return aIsCompoundsOver;
    }

    public override bool AddSubEle(ePuzzleElement iEle)
    {
        // A monster with mSubAtk 0 returns false without calling the base, so sub elements never
        // accumulate for it.
        if (mSubAtk==0)
        {
            return false;
        }
        bool aIsCompoundsOver = base.AddSubEle(iEle);
        
        if (aIsCompoundsOver)
        {
            StartCoroutine(SubJumpHit(PuzzleHum.GetPvPAtk(mSubAtk, mAddSubEle)));
        }
        return aIsCompoundsOver;
    }
    #endregion
    #region 生怪
    //更改了PVP怪物信息的函数
    public override IEnumerator SetNPCID(TSaveItem aItem)
    {
        // Waits for the base setup to finish before reading mElement and mSubElement for the
        // colors and pool elements.
        yield return StartCoroutine(base.SetNPCID(aItem));
        mHitBlood.color = PuzzleConst.EleColor[(int)mElement];
        foreach (PuzzleHitNum aHitNum in mHitNum)
        {
            aHitNum.mElement = mElement;
        }
        mSubHitBlood.color = PuzzleConst.EleColor[(int)mSubElement];
        foreach (PuzzleHitNum aHitNum in mSubHitNum)
        {
            aHitNum.mElement = mSubElement;
        }

        foreach (PuzzleHitNum aHitNum in mContinueAtkNum)
        {
            aHitNum.mElement = mElement;
        }
        foreach (PuzzleHitNum aHitNum in mContinueAtkSubNum)
        {
            aHitNum.mElement = mSubElement;
        }
    }
    /// <summary>
    /// Loads a map monster. MID 0 ends at once and leaves the object inactive. Otherwise the
    /// element comes from the monster table, the stats are copied from iData, and the avatar and
    /// weapon are built before the idle animation starts.
    /// </summary>
    public override IEnumerator SetNPCID(TFileDPushMapMonsterC iData)
    {
        if (iData.MID==0)
        {
            yield break;
        }
        base.gameObject.SetActive(true);
        var aMonsterData = TFileMonster.Self.mMonster.FindData(iData.MID);

        mElement = (ePuzzleElement)aMonsterData.EME;
        mHitBlood.color = PuzzleConst.EleColor[(int)mElement];
        foreach (PuzzleHitNum aHitNum in mHitNum)
        {
            aHitNum.mElement = mElement;
        }
        foreach (PuzzleAtkLight aLight in mMainHitLight)
        {
            aLight.mElement = mElement;
        }

        foreach (PuzzleHitNum aHitNum in mContinueAtkNum)
        {
            aHitNum.mElement = mElement;
        }

        mRemainRound = iData.SFR;
        mEachSkillRound = iData.SRD;

        mNpcID = iData.MID;

        mAtk = iData.ATK;
        mMaxHp = iData.HP;
        mHp = mMaxHp;
        mHeal = iData.REB;
        mDef = iData.DEF;

     
        mTreasureMoney =iData.BMN;
        mTokenID = iData.DAK;
        mCamp = (ePuzzleCamp) TFileMonster.Self.mMonster.FindData(iData.MID).GRP;
        // A fresh 255-entry passive array, all zero, on every call.
        mPassive = new float[255];

        mWeapon = new TSaveEItem() {ID = iData.WID};
        // SetWeapon must wait for BuildAvatar, because it runs on mAvatar.
        yield return StartCoroutine(BuildAvatar(iData.MID));
        yield return StartCoroutine(mAvatar.SetWeapon(mWeapon.ID));
	


        // Started without waiting, so the coroutine finishes once the idle animation has begun.
        StartCoroutine(mAvatar.PlayAnim(eSangoAnim.Idle));
    }

    /// <summary>
    /// Sets up an opponent spawned during battle. An ID of 0 deactivates the object and skips
    /// everything else.
    /// </summary>
    public IEnumerator SetNPCID(TPushFightHum iItem)
    {//戰鬥中產生NPC

        gameObject.SetActive(iItem.ID!=0);
        if (iItem.ID != 0)
        {
            base.SetNPCID(iItem);
            // Shows the 2D overlay holding the total labels and heal label.
            m2DPos.SetActive(true);
            mHitBlood.color = PuzzleConst.EleColor[(int)mElement];
            foreach (PuzzleHitNum aHitNum in mHitNum)
            {
                aHitNum.mElement = mElement;
            }
            foreach (PuzzleAtkLight aLight in mMainHitLight)
            {
                aLight.mElement = mElement;
            }
            mSubHitBlood.color = PuzzleConst.EleColor[(int)mSubElement];
            foreach (PuzzleHitNum aHitNum in mSubHitNum)
            {
                aHitNum.mElement = mSubElement;
            }
            foreach (PuzzleAtkLight aLight in mSubHitLight)
            {
                aLight.mElement = mSubElement;
            }


            foreach (PuzzleHitNum aHitNum in mContinueAtkNum)
            {
                aHitNum.mElement = mElement;
            }
            foreach (PuzzleHitNum aHitNum in mContinueAtkSubNum)
            {
                aHitNum.mElement = mSubElement;
            }

            
            // The weapon is applied only after the avatar exists.
            yield return StartCoroutine(BuildAvatar(iItem.ID));
            yield return StartCoroutine(mAvatar.SetWeapon(mWeapon.ID));
        }
    }
    #endregion

    #region 攻击
    /// <summary>
    /// Turns the pending totals into attacks and records in mAtkData/mSubAtkData what PlayAtkEmeny
    /// and PlayAtkLightAndShowHit will show. A zero value skips that side. AllAtk hits every slot
    /// and marks IsSpAtk. Otherwise GetAtkTacticIdx picks one slot, and -1 means no target.
    /// </summary>
    public void AtkPet()
    {
        var aAtk = 0;
        var aSubAtk = 0;
        aAtk = PuzzleHum.GetPvPAtk(mAtk, mAddMainEle);
        aSubAtk = PuzzleHum.GetPvPAtk(mSubAtk, mAddSubEle);
        // Reset each call so a previous special attack does not change this turn's animation.
        mAtkData.IsSpAtk = false;
        mSubAtkData.IsSpAtk = false;
        if (aAtk!=0)
        {
            if (mAtkData.AllAtk)
            {
                mAtkData.IsSpAtk = true;
                for (int i = 0; i < PuzzleConst.MaxPet; i++)
                {
                    AtkHum(aAtk, mEnemy[i]);
                }
            }
            else
            {
                
                mAtkData.AtkIdx = GetAtkTacticIdx(mElement);
                if (mAtkData.AtkIdx!=-1)
                {
                    AtkHum(aAtk, mEnemy[mAtkData.AtkIdx]);
                }
            }
            
        }
        if (aSubAtk!=0)
        {
            if (mSubAtkData.AllAtk)
            {
                mSubAtkData.IsSpAtk = true;
                // The sub all-attack loops over mEnemy.Length, while the main loop above uses
                // MaxPet.
                for (int i = 0; i < mEnemy.Length; i++)
                {
                    SubAtkHum(aSubAtk, mEnemy[i]);
                }
            }
            else
            {
                
                mSubAtkData.AtkIdx = GetAtkTacticIdx(mSubElement);
                if (mSubAtkData.AtkIdx!=-1)
                {
                    SubAtkHum(aSubAtk, mEnemy[mSubAtkData.AtkIdx]);
                }
            }
                
        }
        
    }
    /// <summary>
    /// Plays one attack turn. Dead opponents and turns with both totals at zero end before
    /// mIsPlaying is raised.
    /// </summary>
    public override IEnumerator PlayAtkEmeny()
    {//主要播放2種效果，一是蓄力並攻擊，二是被攻擊扣血
        if (mHp<=0)
        {
            yield break;
        }
        mBloodDelta.gameObject.SetActive(false);
        if (mNewHit ==0&&mNewSubHit == 0)

        {
            yield break;
        }
        mIsPlaying = true;
        var aMonsterData = TFileMonster.Self.mMonster.FindData(mAvatar.mNPCID);
        var aAnim = eSangoAnim.Atk1;
        float aSpeed =1;
        // Only the main attack data decides the special animation. Speed doubles only in SiegePvE
        // when the player's AddDia is positive.
        if (mAtkData.IsSpAtk)
        {
            if (MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE&&GManData.mPlayer.KeepData.AddDia>0)
            {
                aSpeed = 2;
            }
            // Body type "SC" always uses SpAtk1. Otherwise the table value 1, 2 or 3 picks the
            // animation, and any other value falls back to SpAtk1.
            if (mAvatar.mBodyType=="SC")
            {
                aAnim = eSangoAnim.SpAtk1;
            }
            else
            {

                switch (TFileMonster.Self.GetSpAtk(mAvatar.mNPCID))
                {
                    case 1:
                        aAnim = eSangoAnim.SpAtk1;
                        break;
                    case 2:
                        aAnim = eSangoAnim.SpAtk2;
                        break;
                    case 3:
                        aAnim = eSangoAnim.SpAtk3;
                        break;
                    default:
                        aAnim = eSangoAnim.SpAtk1;
                        break;
                }
            }

        }
        else
        {
            var aAtkAnim = mAvatar.GetNormalAtkAnimAry();
            // The int Random.Range excludes its upper bound, so every index of the array can be
            // chosen.
            aAnim = aAtkAnim[UnityEngine.Random.Range(0, aAtkAnim.Length)]; 
        }
        
        // The animation runs alongside the hit display; the loops below wait for both.
        StartCoroutine(mAvatar.CoPlayAnimSpeed(aAnim,aSpeed));
        if (mNewHit!=0)
        {
            StartCoroutine(PlayAtkLightAndShowHit(true,mAtkData,mMainHitLight,mHitNum));
        }

        if (mNewSubHit!=0)
        {
            StartCoroutine(PlayAtkLightAndShowHit(false,mSubAtkData, mSubHitLight, mSubHitNum));
        }

        // Waits for the hit display first, then for the avatar's action, before the turn counts as
        // finished.
        while (mIsShowHit)
        {
            yield return null;
        }
        while (mAvatar.mDoAct)
        {
            yield return null;
        }


        mIsPlaying = false;

    }
    /// <summary>
    /// 播放打击光效和扣血的NGUI
    /// </summary>
    /// <returns></returns>
    public IEnumerator PlayAtkLightAndShowHit(bool iIsMainEle,TAtkData iAtkData,PuzzleAtkLight[] iAtkLight,PuzzleHitNum[] iHitNum)
    {
        // Every light starts from this opponent's m2DPos world position. GetAtkLightPos then fills
        // in the start and end for each slot that is used.
        mIsShowHit = true;

        var aDest = new Vector3[PuzzleConst.MaxPet];
        var aSour = new Vector3[PuzzleConst.MaxPet];
        for (int i = 0; i < aSour.Length; i++)
        {
            aSour[i] = m2DPos.transform.position;
        }
        



        
        if (!iAtkData.AllAtk)
        {
            // No target: clears this side's total, which hides its label, and ends without showing
            // any hit.
            if (iAtkData.AtkIdx==-1)
            {
                if (iIsMainEle)
                {
                    mNewHit = 0;
                }else
                    mNewSubHit = 0;
                mIsPlaying = false;//避免错误
                yield break;
            }
            var idx = iAtkData.AtkIdx;
            // Only entry idx is filled; other slots keep their default positions.
            GetAtkLightPos(idx, ref aSour[idx], ref aDest[idx]);
            PuzzleHum.PlayAtkSound(mElement);
            // The hit numbers below start only after the single light has arrived.
            yield return StartCoroutine(iAtkLight[idx].DoBezierMove(aSour[idx], aDest[idx], Puzzle.Self.mAtkLightTime));
            
        }
        else
        {
            // Lights for all struck slots fly in parallel. One wait of mAtkLightTime covers them,
            // and it is skipped when no slot took damage.
            bool isPlay = false;
            for (int i = 0; i < PuzzleConst.MaxPet; i++)
            {
                if (mAtkData.AtkBefore[i]!=0)
                {
                    isPlay = true;
                    GetAtkLightPos(i, ref aSour[i], ref aDest[i]);
                    StartCoroutine(iAtkLight[i].DoBezierMove(aSour[i], aDest[i], Puzzle.Self.mAtkLightTime));
                   
                }
                
            }
            
            if (isPlay)
            {
                yield return new WaitForSeconds(Puzzle.Self.mAtkLightTime);
            }
        }
        // The total is cleared only once the lights land, so the label stays visible during the
        // flight.
        if (iIsMainEle)
        {
            mNewHit = 0;
        }
        else
        {
            mNewSubHit = 0;
        }
        
        Vector3 aVelocity;//飛行速度
        if (!iAtkData.AllAtk)
        {
            var idx = iAtkData.AtkIdx;
            if (!iAtkData.ContinueAtk)
            {
                
                // The number drifts at one third of the light's path per mAtkLightTime.
                aVelocity = (aDest[idx] - aSour[idx]) / (Puzzle.Self.mAtkLightTime * 3);
                StartCoroutine(iHitNum[idx].PlayHitNum(aVelocity, aDest[idx], iAtkData.AtkBefore[idx], iAtkData.AtkAfter[idx],iAtkData.Relation[idx], 0.3f));
            }
            else
            {
                // Splits one hit into PvPContinueAtk numbers, each rounded to the nearest integer,
                // 0.1 s apart. Each is offset by (g+1)×-0.05 in x and y so they stack diagonally.
                // Example: AtkBefore 100 split three ways gives floor(33.33+0.5) = 33 each.
                for (int g = 0; g < PuzzleConst.PvPContinueAtk; g++)
                {
                    if (g > PuzzleConst.MaxContinueAtkArray)
                        break;
                    aVelocity = (aDest[idx] - aSour[idx]) / (Puzzle.Self.mAtkLightTime * 3);
                    var aMove = (g + 1) * -0.05f;
                    var aNewPos = aDest[idx] + new Vector3(aMove, aMove, 0);
                    var aAtkBefore = (float)iAtkData.AtkBefore[idx]/ PuzzleConst.PvPContinueAtk;
                    var aAtkAfter = (float)iAtkData.AtkAfter[idx] / PuzzleConst.PvPContinueAtk;
                    StartCoroutine(mContinueAtkNum[g].PlayHitNum(aVelocity, aNewPos, Mathf.FloorToInt(aAtkBefore + 0.5f), Mathf.FloorToInt(aAtkAfter + 0.5f), iAtkData.Relation[idx],  0.3f));
                    yield return new WaitForSeconds(0.1f);
                  }
            }
            (mEnemy[idx] as PuzzlePvPPet).DoShock();
            // When the target's mNewHp is not zero, its blood bar is flagged for update and the
            // hit panel is restarted.
            if (mEnemy[idx].mNewHp!=0)
            {
                

                mEnemy[idx].mRequestUpdateBlood = true;

                Puzzle.Self.StopCoroutine("HitedPanelAppear");
                // Panel kind is this opponent's HP in tenths, capped at 9. For example, 45/100
                // gives 4, and 100/100 gives 10, which is capped to 9.
                var iKind = Mathf.Min((int)(((float)mHp / (float)mMaxHp) * 10), 9);
                Puzzle.Self.StartCoroutine(Puzzle.Self.HitedPanelAppear(0, Puzzle.mBloodMoveTime, iKind));
                
            }
            
        }
        else
        {
            // All-target path. Hit numbers move slightly faster (a factor of 2.5) and last
            // mJumpHitTime. Sound and panel play at most once, and only if some struck slot's
            // mNewHp is not zero.
            bool aIsBlood = false;
            for (int i = 0; i < Puzzle.Self.mPetBtn.Length; i++)
            {

                if (iAtkData.AtkBefore[i] != 0)
                {
                    aVelocity = (aDest[i] - aSour[i]) / (Puzzle.Self.mAtkLightTime*2.5f);
                    StartCoroutine(iHitNum[i].PlayHitNum(aVelocity, aDest[i], iAtkData.AtkBefore[i], iAtkData.AtkAfter[i], iAtkData.Relation[i], Puzzle.Self.mJumpHitTime));
                    (Puzzle.Self.mPetBtn[i] as PuzzlePvPPet).DoShock();
                    if ((Puzzle.Self.mPetBtn[i] as PuzzlePvPPet).mNewHp!=0)
                    {
                        aIsBlood = true;
                        Puzzle.Self.mPetBtn[i].mRequestUpdateBlood = true;
                    }
                }
            }
            if (aIsBlood)
            {
                PuzzleHum.PlayAtkSound(mElement);
                Puzzle.Self.StopCoroutine("HitedPanelAppear");
                var iKind = Mathf.Min((int)(((float)mHp / (float)mMaxHp) * 10), 9);
                Debug.Log("4:"+iKind);
                Puzzle.Self.StartCoroutine(Puzzle.Self.HitedPanelAppear(0, Puzzle.mBloodMoveTime, iKind));
            }

            
        }
        // Holds until the hit numbers have had time to finish, then releases PlayAtkEmeny.
        yield return new WaitForSeconds(Puzzle.Self.mJumpHitTime+0.3f);

        mIsShowHit = false;

    }
    /// <summary>
    /// 恢复对于怪物来说是辅助技，需要播放血量变化
    /// </summary>
    /// <param name="aHeal"></param>
    /// <returns></returns>
    public IEnumerator PlayHeal(int aHeal)
    {
        // The delta text runs on its own; the fixed wait of mBloodMoveTime paces the caller.
        StartCoroutine(SetBloodDeltaText(aHeal));
        mRequestUpdateBlood = true;
        yield return new WaitForSeconds(Puzzle.mBloodMoveTime);
    }
    #endregion

    #region 玩家死亡掉落物品表演
    /// <summary>
    /// True when this round's siege war entry for mIndex has a nonzero MK.
    /// </summary>
    public bool IsConnectPvPDrop()
    {
        return GMsgWar.mSiegeWarData.DataAy[PuzzleStage.Self.mRound].DataAy[mIndex].MK!=0;
    }
    /// <summary>
    /// Each GMark.Is check on MK runs on its own, so the treasure box and the crystal can both
    /// appear. Only the crystal is waited for.
    /// </summary>
    public IEnumerator DoConnectPvPDrop()
    {
        if (GMark.Is(GMsgWar.mSiegeWarData.DataAy[PuzzleStage.Self.mRound].DataAy[mIndex].MK, 0))
        {
            mTreasure.SetActive(true);
            mTreasure.animation.Play("Treasure BOX CLOSE");
        }
        if (GMark.Is(GMsgWar.mSiegeWarData.DataAy[PuzzleStage.Self.mRound].DataAy[mIndex].MK, 1))
        {
            yield return StartCoroutine(CrystalBorn((byte)mTokenID));
        }

        yield return null;
    }

    /// <summary>
    /// Waits on TokenBorn with the given type; DoConnectPvPDrop passes mTokenID cast to byte.
    /// </summary>
    public IEnumerator CrystalBorn(byte iType)
    {
        yield return StartCoroutine(TokenBorn(iType));
    }

    #endregion

    /// <summary>
    /// 角色准备动作
    /// </summary>
    public void DoReady()
    {
        // Dead opponents ignore the ready pose.
        if(mHp<=0)
        {
            return;
        }
        StartCoroutine(mAvatar.PlayAnim(eSangoAnim.Ready));
    }

    /// <summary>
    /// 防御动作
    /// </summary>
    public void DoDef()
    {
        // Dead opponents ignore the defend pose.
        if (mHp <= 0)
        {
            return;
        }
        StartCoroutine(mAvatar.PlayAnim(eSangoAnim.Def));
    }

}
