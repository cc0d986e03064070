/*
 * Keeps the player side of a PvE puzzle battle as one pooled health bar. Awake binds the bar, its
 * labels and a heart light from the puzzle UI. UpdateAttr sums every pet's max HP and heal, loads
 * the leader skills of the first and last pet into the passive table, and then runs the ReCount
 * methods to add element, camp and kind bonuses. The getters read that same table and its two flag
 * arrays, so UpdateAttr must run before them. During a hit, DoShockBlood shakes the bar until
 * UpdateBlood clears mShockBlood. RandomFightBack and BeHitRndRecover roll passive-driven
 * counterattacks and heals.
 */
using System.Collections;
using UnityEngine;

public class PuzzlePvEPlayer : PuzzleHum
{
    /// <summary>
    /// Not read or written anywhere in this class.
    /// </summary>
    public float mShowBlood = 0;
    /// <summary>
    /// Keeps DoShockBlood's shake loop alive. UpdateBlood and RoundInit set it back to false, which
    /// ends the shake.
    /// </summary>
    public bool mShockBlood = false;
    /// <summary>
    /// Shows "current/max" HP. DoShockBlood moves it off the bar while shaking and puts it back
    /// afterwards.
    /// </summary>
    public UILabel mBloodText;
    /// <summary>
    /// Heart light effect that Awake creates from a Resources prefab. It is placed at the local
    /// origin of the bar's parent.
    /// </summary>
    public ParticalController mHeartLight;

    /// <summary>
    /// The bar's resting local position, captured in Awake. DoShockBlood jitters around it and
    /// restores it when the shake ends.
    /// </summary>
    private Vector3 mBloodOrigPos;
    /// <summary>
    /// Per-passive flags filled from pet 0's leader skill in UpdateAttr. They are indexed by
    /// PuzzleSmallSkill.ePassive, the same as mPassive.
    /// </summary>
    public bool[] mLeaderPassive;
    /// <summary>
    /// The same kind of flags, filled from the last pet's leader skill.
    /// </summary>
    public bool[] mFriendPassive;

    /// <summary>
    /// Looks up the "Blood" node under Puzzle.Self.mUI, so the puzzle UI must already exist when
    /// this component wakes.
    /// </summary>
    protected virtual void Awake()
    {
        name = GetType().ToString();
        mNpcID = 1;

        // The bar, the text label and the delta label are all children of this one "Blood" node.
        GameObject aBlood = Puzzle.Self.mUI.FindChild("Blood").gameObject;

        mBlood = aBlood.FindChild("BloodBar").GetComponent<UISlider>();
        mBloodText = aBlood.FindChild("Word_1").GetComponent<UILabel>();
        mBloodDelta = aBlood.FindChild("BloodDelta").GetComponent<UILabel>();
        // The prefab is cloned, and the ParticalController is added to the clone, not to the
        // prefab.
        GameObject aLight = Resources.Load("EleLight/HeartLight") as GameObject;
        GameObject aHeartLight = Instantiate(aLight) as GameObject;
        mHeartLight = aHeartLight.AddComponent<ParticalController>();
        aHeartLight.transform.parent = mBlood.transform.parent;
        aHeartLight.transform.localPosition = Vector3.zero;

        // Captured after the lookups, before any shake has moved the bar.
        mBloodOrigPos = mBlood.transform.localPosition;


        // In SiegePvE only the UISlider component is disabled. The label, the delta and the light
        // stay active.
        if (MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE)
        {
            mBlood.enabled = false;
        }
    }

    /// <summary>
    /// Stops any shake left over from the previous round.
    /// </summary>
    public override void RoundInit()
    {
        base.RoundInit();
        mShockBlood = false;
    }

    /// <summary>
    /// Rebuilds the pooled stats from scratch. It must run again whenever the pet lineup changes,
    /// because each table is reallocated and every bonus is recomputed from base values.
    /// </summary>
    public void UpdateAttr()
    {
        mMaxHp = 0;
        mHeal = 0;
        for (int aIdx = 0; aIdx < Puzzle.Self.mPetBtn.Length; aIdx++)
        {
            mMaxHp += Puzzle.Self.mPetBtn[aIdx].mMaxHp;
            mHeal += Puzzle.Self.mPetBtn[aIdx].mHeal;
        }

        // HP starts full. The ReCount methods below raise mHp again whenever they lift mMaxHp
        // above it.
        mHp = mMaxHp;

        // The 255-slot tables are indexed by PuzzleSmallSkill.ePassive values, which are cast to
        // byte or int.
        mPassive = new float[255];
        mBuff = new float[255];
        mSkillBuff = new PuzzleBuff[6];

        // Fresh flag arrays, so passives from a previous lineup cannot carry over.
        mLeaderPassive = new bool[255];
        mFriendPassive = new bool[255];
        // Pet 0 counts as the leader, and its leader skill fills mLeaderPassive.
        PuzzleSkill.AddPassive(Puzzle.Self.mPetBtn[0], Puzzle.Self.mPetBtn[0].mLeaderSkill, ref mPassive, ref mLeaderPassive);
        // The last pet in mPetBtn counts as the friend, and its leader skill fills mFriendPassive.
        // Both calls write into the same mPassive table.
        PuzzleSkill.AddPassive(Puzzle.Self.mPetBtn[Puzzle.Self.mPetBtn.Length - 1], Puzzle.Self.mPetBtn[Puzzle.Self.mPetBtn.Length - 1].mLeaderSkill, ref mPassive, ref mFriendPassive);
        // Must follow the AddPassive calls, because the ReCount methods test the flag arrays and
        // read the multipliers from mPassive.
        ReCountMaxHp();
        ReCountMaxHeal();

    }

    /// <summary>
    /// Applies element, then camp, then kind HP bonuses. Each step measures its bonus from the
    /// pet's base mMaxHp, so the bonuses add up instead of compounding.
    /// </summary>
    public void ReCountMaxHp()
    {
        ReCountEleMaxHp();
        ReCountCampMaxHp();
        ReCountKindMaxHp();
    }

    /// <summary>
    /// Same three-step scheme for heal, built on the mHeal sum from UpdateAttr.
    /// </summary>
    public void ReCountMaxHeal()
    {
        ReCountEleMaxHeal();
        ReCountCampMaxHeal();
        ReCountKindMaxHeal();
    }

    /// <summary>
    /// Adds, for each pet, the extra max HP given by its element's MaxHp multiplier. The result
    /// goes into the already summed mMaxHp.
    /// </summary>
    public void ReCountEleMaxHp()
    {
        // Returns early unless the leader or friend flags hold at least one element MaxHp passive.
        if (false == mLeaderPassive[(int)PuzzleSmallSkill.ePassive.FireMaxHp] &&
           false == mLeaderPassive[(int)PuzzleSmallSkill.ePassive.WaterMaxHp] &&
           false == mLeaderPassive[(int)PuzzleSmallSkill.ePassive.WoodMaxHp] &&
           false == mLeaderPassive[(int)PuzzleSmallSkill.ePassive.DarkMaxHp] &&
           false == mLeaderPassive[(int)PuzzleSmallSkill.ePassive.BrightMaxHp] &&
           false == mFriendPassive[(int)PuzzleSmallSkill.ePassive.FireMaxHp] &&
           false == mFriendPassive[(int)PuzzleSmallSkill.ePassive.WaterMaxHp] &&
           false == mFriendPassive[(int)PuzzleSmallSkill.ePassive.WoodMaxHp] &&
           false == mFriendPassive[(int)PuzzleSmallSkill.ePassive.DarkMaxHp] &&
           false == mFriendPassive[(int)PuzzleSmallSkill.ePassive.BrightMaxHp])
        {
            return;
        }
        PuzzleHum aPuzzleElement = null;
        int iNewMaxHp = 0;
        byte aPassiveIdx = 0;
        for (int idx = 0; idx < Puzzle.Self.mPetBtn.Length; idx++)
        {
            aPuzzleElement = Puzzle.Self.mPetBtn[idx];
            // Pets with no HP, such as empty slots, add nothing.
            if (0 == aPuzzleElement.mMaxHp)
            {
                continue;
            }
            // An element outside the five cases leaves the index at 0.
            aPassiveIdx = 0;
            switch (aPuzzleElement.mElement)
            {
                case ePuzzleElement.Fire:
                    aPassiveIdx = (byte)PuzzleSmallSkill.ePassive.FireMaxHp;
                    break;
                case ePuzzleElement.Water:
                    aPassiveIdx = (byte)PuzzleSmallSkill.ePassive.WaterMaxHp;
                    break;
                case ePuzzleElement.Wood:
                    aPassiveIdx = (byte)PuzzleSmallSkill.ePassive.WoodMaxHp;
                    break;
                case ePuzzleElement.Dark:
                    aPassiveIdx = (byte)PuzzleSmallSkill.ePassive.DarkMaxHp;
                    break;
                case ePuzzleElement.Bright:
                    aPassiveIdx = (byte)PuzzleSmallSkill.ePassive.BrightMaxHp;
                    break;
            }

            // Starts from the base value, so a missing or small multiplier leaves the pet's share
            // unchanged.
            iNewMaxHp = aPuzzleElement.mMaxHp;

            if (aPassiveIdx >= 0 && aPassiveIdx <= 255)
            {
                // A multiplier is used only when it is at least 1.0. Example: base 1000 × 1.5
                // gives 1500, and the cast truncates any fraction.
                if (mPassive[aPassiveIdx] >= 1.0f)
                {
                    iNewMaxHp = (int)(aPuzzleElement.mMaxHp * mPassive[aPassiveIdx]);
                }
            }

            // Only the increase is added. In the example above, mMaxHp grows by 500.
            if (iNewMaxHp > aPuzzleElement.mMaxHp)
            {
                mMaxHp += iNewMaxHp - aPuzzleElement.mMaxHp;
            }
        }

        // Raises current HP to the new maximum. It never lowers it.
        if (mMaxHp > mHp)
        {
            mHp = mMaxHp;
        }
    }

    /// <summary>
    /// Same scheme as ReCountEleMaxHp, keyed by camp.
    /// </summary>
    public void ReCountCampMaxHp()
    {
        if (false == mLeaderPassive[(int)PuzzleSmallSkill.ePassive.ShuMaxHp] &&
           false == mLeaderPassive[(int)PuzzleSmallSkill.ePassive.WeiMaxHp] &&
           false == mLeaderPassive[(int)PuzzleSmallSkill.ePassive.WuMaxHp] &&
           false == mLeaderPassive[(int)PuzzleSmallSkill.ePassive.OtherMaxHp] &&
           false == mFriendPassive[(int)PuzzleSmallSkill.ePassive.ShuMaxHp] &&
           false == mFriendPassive[(int)PuzzleSmallSkill.ePassive.WeiMaxHp] &&
           false == mFriendPassive[(int)PuzzleSmallSkill.ePassive.WuMaxHp] &&
           false == mFriendPassive[(int)PuzzleSmallSkill.ePassive.OtherMaxHp])
        {
            return;
        }
        PuzzleHum aPuzzleElement = null;
        int iNewMaxHp = 0;
        byte aPassiveIdx = 0;
        for (int idx = 0; idx < Puzzle.Self.mPetBtn.Length; idx++)
        {
            aPuzzleElement = Puzzle.Self.mPetBtn[idx];
            if (0 == aPuzzleElement.mMaxHp)
            {
                continue;
            }
            aPassiveIdx = 0;
            switch (aPuzzleElement.mCamp)
            {
                case ePuzzleCamp.Shu:
                    aPassiveIdx = (byte)PuzzleSmallSkill.ePassive.ShuMaxHp;
                    break;
                case ePuzzleCamp.Wei:
                    aPassiveIdx = (byte)PuzzleSmallSkill.ePassive.WeiMaxHp;
                    break;
                case ePuzzleCamp.Wu:
                    aPassiveIdx = (byte)PuzzleSmallSkill.ePassive.WuMaxHp;
                    break;
                // Any camp other than Shu, Wei or Wu uses the OtherMaxHp multiplier.
                default:
                    aPassiveIdx = (byte)PuzzleSmallSkill.ePassive.OtherMaxHp;
                    break;
            }

            iNewMaxHp = aPuzzleElement.mMaxHp;

            if (aPassiveIdx >= 0 && aPassiveIdx <= 255)
            {
                if (mPassive[aPassiveIdx] >= 1.0f)
                {
                    iNewMaxHp = (int)(aPuzzleElement.mMaxHp * mPassive[aPassiveIdx]);
                }
            }

            if (iNewMaxHp > aPuzzleElement.mMaxHp)
            {
                mMaxHp += iNewMaxHp - aPuzzleElement.mMaxHp;
            }
        }

        if (mMaxHp > mHp)
        {
            mHp = mMaxHp;
        }
    }

    /// <summary>
    /// Same scheme, keyed by kind, with stricter checks. The index must lie between 1 and 254, and
    /// the multiplier must be strictly above 1.0.
    /// </summary>
    public void ReCountKindMaxHp()
    {
        if (false == mLeaderPassive[(int)PuzzleSmallSkill.ePassive.AverageMaxHp] &&
           false == mLeaderPassive[(int)PuzzleSmallSkill.ePassive.SupportMaxHp] &&
           false == mLeaderPassive[(int)PuzzleSmallSkill.ePassive.AttackMaxHp] &&
           false == mLeaderPassive[(int)PuzzleSmallSkill.ePassive.DefenceMaxHp] &&
           false == mLeaderPassive[(int)PuzzleSmallSkill.ePassive.SpiritMaxHp] &&
           false == mLeaderPassive[(int)PuzzleSmallSkill.ePassive.EvolutionMaxHp] &&
           false == mLeaderPassive[(int)PuzzleSmallSkill.ePassive.StrongMaxHp] &&
           false == mFriendPassive[(int)PuzzleSmallSkill.ePassive.AverageMaxHp] &&
           false == mFriendPassive[(int)PuzzleSmallSkill.ePassive.SupportMaxHp] &&
           false == mFriendPassive[(int)PuzzleSmallSkill.ePassive.AttackMaxHp] &&
           false == mFriendPassive[(int)PuzzleSmallSkill.ePassive.DefenceMaxHp] &&
           false == mFriendPassive[(int)PuzzleSmallSkill.ePassive.SpiritMaxHp] &&
           false == mFriendPassive[(int)PuzzleSmallSkill.ePassive.EvolutionMaxHp] &&
           false == mFriendPassive[(int)PuzzleSmallSkill.ePassive.StrongMaxHp])
        {
            return;
        }
        PuzzleHum aPuzzleElement = null;
        int iNewMaxHp = 0;
        byte aPassiveIdx = 0;
        for (int idx = 0; idx < Puzzle.Self.mPetBtn.Length; idx++)
        {
            aPuzzleElement = Puzzle.Self.mPetBtn[idx];
            if (0 == aPuzzleElement.mMaxHp)
            {
                continue;
            }
            aPassiveIdx = 0;
            switch (aPuzzleElement.mKind)
            {
                case ePuzzleNpcKind.Average:
                    aPassiveIdx = (byte)PuzzleSmallSkill.ePassive.AverageMaxHp;
                    break;
                case ePuzzleNpcKind.Support:
                    aPassiveIdx = (byte)PuzzleSmallSkill.ePassive.SupportMaxHp;
                    break;
                case ePuzzleNpcKind.Attack:
                    aPassiveIdx = (byte)PuzzleSmallSkill.ePassive.AttackMaxHp;
                    break;
                case ePuzzleNpcKind.Defence:
                    aPassiveIdx = (byte)PuzzleSmallSkill.ePassive.DefenceMaxHp;
                    break;
                case ePuzzleNpcKind.Spirit:
                    aPassiveIdx = (byte)PuzzleSmallSkill.ePassive.SpiritMaxHp;
                    break;
                case ePuzzleNpcKind.Evolution:
                    aPassiveIdx = (byte)PuzzleSmallSkill.ePassive.EvolutionMaxHp;
                    break;
                case ePuzzleNpcKind.Strong:
                    aPassiveIdx = (byte)PuzzleSmallSkill.ePassive.StrongMaxHp;
                    break;
            }

            iNewMaxHp = aPuzzleElement.mMaxHp;

            // A kind outside the seven cases, such as None, leaves the index at 0. The check then
            // skips that pet.
            if (aPassiveIdx > 0 && aPassiveIdx < 255)
            {
                if (mPassive[aPassiveIdx] > 1.0f)
                {
                    iNewMaxHp = (int)(aPuzzleElement.mMaxHp * mPassive[aPassiveIdx]);
                }
            }

            if (iNewMaxHp > aPuzzleElement.mMaxHp)
            {
                mMaxHp += iNewMaxHp - aPuzzleElement.mMaxHp;
            }
        }

        if (mMaxHp > mHp)
        {
            mHp = mMaxHp;
        }
    }

    /// <summary>
    /// Heal version of the element bonus. It adds each pet's extra heal to mHeal and does not touch
    /// HP.
    /// </summary>
    public void ReCountEleMaxHeal()
    {
        if (false == mLeaderPassive[(int)PuzzleSmallSkill.ePassive.FireHeal] &&
           false == mLeaderPassive[(int)PuzzleSmallSkill.ePassive.WaterHeal] &&
           false == mLeaderPassive[(int)PuzzleSmallSkill.ePassive.WoodHeal] &&
           false == mLeaderPassive[(int)PuzzleSmallSkill.ePassive.DarkHeal] &&
           false == mLeaderPassive[(int)PuzzleSmallSkill.ePassive.BrightHeal] &&
           false == mFriendPassive[(int)PuzzleSmallSkill.ePassive.FireHeal] &&
           false == mFriendPassive[(int)PuzzleSmallSkill.ePassive.WaterHeal] &&
           false == mFriendPassive[(int)PuzzleSmallSkill.ePassive.WoodHeal] &&
           false == mFriendPassive[(int)PuzzleSmallSkill.ePassive.DarkHeal] &&
           false == mFriendPassive[(int)PuzzleSmallSkill.ePassive.BrightHeal])
        {
            return;
        }
        PuzzleHum aPuzzleElement = null;
        int iNewHp = 0;
        byte aPassiveIdx = 0;
        for (int idx = 0; idx < Puzzle.Self.mPetBtn.Length; idx++)
        {
            aPuzzleElement = Puzzle.Self.mPetBtn[idx];
            // Skips pets that heal 0, so a multiplier of any size adds nothing for them.
            if (0 == aPuzzleElement.mHeal)
            {
                continue;
            }
            aPassiveIdx = 0;
            switch (aPuzzleElement.mElement)
            {
                case ePuzzleElement.Fire:
                    aPassiveIdx = (byte)PuzzleSmallSkill.ePassive.FireHeal;
                    break;
                case ePuzzleElement.Water:
                    aPassiveIdx = (byte)PuzzleSmallSkill.ePassive.WaterHeal;
                    break;
                case ePuzzleElement.Wood:
                    aPassiveIdx = (byte)PuzzleSmallSkill.ePassive.WoodHeal;
                    break;
                case ePuzzleElement.Dark:
                    aPassiveIdx = (byte)PuzzleSmallSkill.ePassive.DarkHeal;
                    break;
                case ePuzzleElement.Bright:
                    aPassiveIdx = (byte)PuzzleSmallSkill.ePassive.BrightHeal;
                    break;
            }

            iNewHp = aPuzzleElement.mHeal;

            if (aPassiveIdx >= 0 && aPassiveIdx <= 255)
            {
                if (mPassive[aPassiveIdx] >= 1.0f)
                {
                    iNewHp = (int)(aPuzzleElement.mHeal * mPassive[aPassiveIdx]);
                }
            }

            if (iNewHp > aPuzzleElement.mHeal)
            {
                mHeal += iNewHp - aPuzzleElement.mHeal;
            }
        }
    }

    /// <summary>
    /// Heal by camp. Camps outside Shu, Wei and Wu fall to the OtherHeal multiplier.
    /// </summary>
    public void ReCountCampMaxHeal()
    {
        if (false == mLeaderPassive[(int)PuzzleSmallSkill.ePassive.ShuHeal] &&
           false == mLeaderPassive[(int)PuzzleSmallSkill.ePassive.WeiHeal] &&
           false == mLeaderPassive[(int)PuzzleSmallSkill.ePassive.WuHeal] &&
           false == mLeaderPassive[(int)PuzzleSmallSkill.ePassive.OtherHeal] &&
           false == mFriendPassive[(int)PuzzleSmallSkill.ePassive.ShuHeal] &&
           false == mFriendPassive[(int)PuzzleSmallSkill.ePassive.WeiHeal] &&
           false == mFriendPassive[(int)PuzzleSmallSkill.ePassive.WuHeal] &&
           false == mFriendPassive[(int)PuzzleSmallSkill.ePassive.OtherHeal])
        {
            return;
        }
        PuzzleHum aPuzzleElement = null;
        int iNewHp = 0;
        byte aPassiveIdx = 0;
        for (int idx = 0; idx < Puzzle.Self.mPetBtn.Length; idx++)
        {
            aPuzzleElement = Puzzle.Self.mPetBtn[idx];
            if (0 == aPuzzleElement.mHeal)
            {
                continue;
            }
            aPassiveIdx = 0;
            switch (aPuzzleElement.mCamp)
            {
                case ePuzzleCamp.Shu:
                    aPassiveIdx = (byte)PuzzleSmallSkill.ePassive.ShuHeal;
                    break;
                case ePuzzleCamp.Wei:
                    aPassiveIdx = (byte)PuzzleSmallSkill.ePassive.WeiHeal;
                    break;
                case ePuzzleCamp.Wu:
                    aPassiveIdx = (byte)PuzzleSmallSkill.ePassive.WuHeal;
                    break;
                default:
                    aPassiveIdx = (byte)PuzzleSmallSkill.ePassive.OtherHeal;
                    break;
            }

            iNewHp = aPuzzleElement.mHeal;

            if (aPassiveIdx >= 0 && aPassiveIdx <= 255)
            {
                if (mPassive[aPassiveIdx] >= 1.0f)
                {
                    iNewHp = (int)(aPuzzleElement.mHeal * mPassive[aPassiveIdx]);
                }
            }

            if (iNewHp > aPuzzleElement.mHeal)
            {
                mHeal += iNewHp - aPuzzleElement.mHeal;
            }
        }
    }

    /// <summary>
    /// Heal by kind. Like ReCountKindMaxHp, it needs an index from 1 to 254 and a multiplier
    /// strictly above 1.0.
    /// </summary>
    public void ReCountKindMaxHeal()
    {
        if (false == mLeaderPassive[(int)PuzzleSmallSkill.ePassive.AverageHeal] &&
           false == mLeaderPassive[(int)PuzzleSmallSkill.ePassive.SupportHeal] &&
           false == mLeaderPassive[(int)PuzzleSmallSkill.ePassive.AttackHeal] &&
           false == mLeaderPassive[(int)PuzzleSmallSkill.ePassive.DefenceHeal] &&
           false == mLeaderPassive[(int)PuzzleSmallSkill.ePassive.SpiritHeal] &&
           false == mLeaderPassive[(int)PuzzleSmallSkill.ePassive.EvolutionHeal] &&
           false == mLeaderPassive[(int)PuzzleSmallSkill.ePassive.StrongHeal] &&
           false == mFriendPassive[(int)PuzzleSmallSkill.ePassive.AverageHeal] &&
           false == mFriendPassive[(int)PuzzleSmallSkill.ePassive.SupportHeal] &&
           false == mFriendPassive[(int)PuzzleSmallSkill.ePassive.AttackHeal] &&
           false == mFriendPassive[(int)PuzzleSmallSkill.ePassive.DefenceHeal] &&
           false == mFriendPassive[(int)PuzzleSmallSkill.ePassive.SpiritHeal] &&
           false == mFriendPassive[(int)PuzzleSmallSkill.ePassive.EvolutionHeal] &&
           false == mFriendPassive[(int)PuzzleSmallSkill.ePassive.StrongHeal])
        {
            return;
        }
        PuzzleHum aPuzzleElement = null;
        int iNewHp = 0;
        byte aPassiveIdx = 0;
        for (int idx = 0; idx < Puzzle.Self.mPetBtn.Length; idx++)
        {
            aPuzzleElement = Puzzle.Self.mPetBtn[idx];
            if (0 == aPuzzleElement.mHeal)
            {
                continue;
            }
            aPassiveIdx = 0;
            switch (aPuzzleElement.mKind)
            {
                case ePuzzleNpcKind.Average:
                    aPassiveIdx = (byte)PuzzleSmallSkill.ePassive.AverageHeal;
                    break;
                case ePuzzleNpcKind.Support:
                    aPassiveIdx = (byte)PuzzleSmallSkill.ePassive.SupportHeal;
                    break;
                case ePuzzleNpcKind.Attack:
                    aPassiveIdx = (byte)PuzzleSmallSkill.ePassive.AttackHeal;
                    break;
                case ePuzzleNpcKind.Defence:
                    aPassiveIdx = (byte)PuzzleSmallSkill.ePassive.DefenceHeal;
                    break;
                case ePuzzleNpcKind.Spirit:
                    aPassiveIdx = (byte)PuzzleSmallSkill.ePassive.SpiritHeal;
                    break;
                case ePuzzleNpcKind.Evolution:
                    aPassiveIdx = (byte)PuzzleSmallSkill.ePassive.EvolutionHeal;
                    break;
                case ePuzzleNpcKind.Strong:
                    aPassiveIdx = (byte)PuzzleSmallSkill.ePassive.StrongHeal;
                    break;
            }

            iNewHp = aPuzzleElement.mHeal;

            if (aPassiveIdx > 0 && aPassiveIdx < 255)
            {
                if (mPassive[aPassiveIdx] > 1.0f)
                {
                    iNewHp = (int)(aPuzzleElement.mHeal * mPassive[aPassiveIdx]);
                }
            }

            if (iNewHp > aPuzzleElement.mHeal)
            {
                mHeal += iNewHp - aPuzzleElement.mHeal;
            }
        }
    }

    /// <summary>
    /// Runs the base bar animation as a separate coroutine. Meanwhile it rewrites the label every
    /// frame for the animation time plus 0.1 s.
    /// </summary>
    public override IEnumerator UpdateBlood()
    {
        // Started, not yielded, so the label updates alongside the base animation.
        StartCoroutine(base.UpdateBlood());
        float aAnimTime = Puzzle.mBloodMoveTime + 0.1f;
        float aTime = 0.0f;
        while (aTime < aAnimTime)
        {
            aTime += Time.deltaTime;
            // mNewHp is floored for display. Example: 532.7 of 1000 shows "532/1000".
            mBloodText.text = Mathf.FloorToInt(mNewHp).ToString() + "/" + mMaxHp.ToString();
            yield return null;
        }
        // Ends DoShockBlood's loop, so the shake lasts as long as this text update.
        mShockBlood = false;
        yield break;
    }

    /// <summary>
    /// Shakes the HP bar each frame until mShockBlood turns false. It then restores the bar's
    /// position and the labels' parents.
    /// </summary>
    public IEnumerator DoShockBlood()
    {
        // Moves the labels to the bar's parent, so they stay still while the bar jitters.
        mBloodText.transform.parent = mBlood.transform.parent;
        mBloodDelta.transform.parent = mBlood.transform.parent;
        mShockBlood = true;

        // In SiegePvE every element sprite shows its hit state for the whole shake.
        if (MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE)
        {
            foreach (PuzzleElement aEle in Puzzle.Self.mEleSprite)
            {
                aEle.mState = PuzzleElement.eState.Hited;
            }
        }

        // Ends when UpdateBlood or RoundInit clears the flag.
        while (mShockBlood)
        {
            yield return null;
            // Random offset of up to ±10 on x and ±5 on y around the saved resting position.
            mBlood.transform.localPosition = mBloodOrigPos + new Vector3(Random.Range(-10.0f, 10.0f), Random.Range(-5.0f, 5.0f), 0.0f);
        }

        // Resets the exact resting position, so no leftover offset remains.
        mBlood.transform.localPosition = mBloodOrigPos;
        if (MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE)
        {
            foreach (PuzzleElement aEle in Puzzle.Self.mEleSprite)
            {
                aEle.mState = PuzzleElement.eState.Normal;
            }
        }
        // The labels return under the bar once it has stopped moving.
        mBloodText.transform.parent = mBlood.transform;
        mBloodDelta.transform.parent = mBlood.transform;
        yield break;
    }

    /// <summary>
    /// Returns the element's damage-reduction value from the merged leader and friend passives.
    /// </summary>
    public float GetPvEReduceHitPer(ePuzzleElement iElement)
    {
        switch (iElement)
        {
            case ePuzzleElement.Fire:
                return mPassive[(int)PuzzleSmallSkill.ePassive.FireReduceHitPer];
            case ePuzzleElement.Water:
                return mPassive[(int)PuzzleSmallSkill.ePassive.WaterReduceHitPer];
            case ePuzzleElement.Wood:
                return mPassive[(int)PuzzleSmallSkill.ePassive.WoodReduceHitPer];
            case ePuzzleElement.Dark:
                return mPassive[(int)PuzzleSmallSkill.ePassive.DarkReduceHitPer];
            case ePuzzleElement.Bright:
                return mPassive[(int)PuzzleSmallSkill.ePassive.BrightReduceHitPer];
            // Unknown elements log an error and return 1.0.
            default:
                Debug.LogError("NpcID:" + mNpcID + " main element passive cant find");
                return 1.0f;
        }
    }
    /// <summary>
    /// Tells whether pet 0's leader skill supplied that element's reduction. It reads the flag
    /// only, not the amount.
    /// </summary>
    public bool IsLeaderReduceHitPer(ePuzzleElement iElement)
    {
        switch (iElement)
        {
            case ePuzzleElement.Fire:
                return mLeaderPassive[(int)PuzzleSmallSkill.ePassive.FireReduceHitPer];
            case ePuzzleElement.Water:
                return mLeaderPassive[(int)PuzzleSmallSkill.ePassive.WaterReduceHitPer];
            case ePuzzleElement.Wood:
                return mLeaderPassive[(int)PuzzleSmallSkill.ePassive.WoodReduceHitPer];
            case ePuzzleElement.Dark:
                return mLeaderPassive[(int)PuzzleSmallSkill.ePassive.DarkReduceHitPer];
            case ePuzzleElement.Bright:
                return mLeaderPassive[(int)PuzzleSmallSkill.ePassive.BrightReduceHitPer];
            default:
                Debug.LogError("NpcID:" + mNpcID + " Leader Reduce Hit Per cant find");
                return false;
        }
    }

    /// <summary>
    /// Tells whether the last pet's leader skill supplied that element's reduction.
    /// </summary>
    public bool IsFriendReduceHitPer(ePuzzleElement iElement)
    {
        switch (iElement)
        {
            case ePuzzleElement.Fire:
                return mFriendPassive[(int)PuzzleSmallSkill.ePassive.FireReduceHitPer];
            case ePuzzleElement.Water:
                return mFriendPassive[(int)PuzzleSmallSkill.ePassive.WaterReduceHitPer];
            case ePuzzleElement.Wood:
                return mFriendPassive[(int)PuzzleSmallSkill.ePassive.WoodReduceHitPer];
            case ePuzzleElement.Dark:
                return mFriendPassive[(int)PuzzleSmallSkill.ePassive.DarkReduceHitPer];
            case ePuzzleElement.Bright:
                return mFriendPassive[(int)PuzzleSmallSkill.ePassive.BrightReduceHitPer];
            default:
                Debug.LogError("NpcID:" + mNpcID + " Friend Reduce Hit Per cant find");
                return false;
        }
    }

    /// <summary>
    /// Camp version of the reduction lookup.
    /// </summary>
    public float GetCampReduceHitPer(ePuzzleCamp iCamp)
    {
        switch (iCamp)
        {
            case ePuzzleCamp.Shu:
                return mPassive[(int)PuzzleSmallSkill.ePassive.ShuReduceHitPer];
            case ePuzzleCamp.Wei:
                return mPassive[(int)PuzzleSmallSkill.ePassive.WeiReduceHitPer];
            case ePuzzleCamp.Wu:
                return mPassive[(int)PuzzleSmallSkill.ePassive.WuReduceHitPer];
            // Camps other than Shu, Wei and Wu read the Other slot, so no camp goes unmatched.
            default:
                return mPassive[(int)PuzzleSmallSkill.ePassive.OtherReduceHitPer];
        }
    }
    public bool IsLeaderCampReduceHitPer(ePuzzleCamp iCamp)
    {
        switch (iCamp)
        {
            case ePuzzleCamp.Shu:
                return mLeaderPassive[(int)PuzzleSmallSkill.ePassive.ShuReduceHitPer];
            case ePuzzleCamp.Wei:
                return mLeaderPassive[(int)PuzzleSmallSkill.ePassive.WeiReduceHitPer];
            case ePuzzleCamp.Wu:
                return mLeaderPassive[(int)PuzzleSmallSkill.ePassive.WuReduceHitPer];
            default:
                return mLeaderPassive[(int)PuzzleSmallSkill.ePassive.OtherReduceHitPer];
        }
    }

    public bool IsFriendCampReduceHitPer(ePuzzleCamp iCamp)
    {
        switch (iCamp)
        {
            case ePuzzleCamp.Shu:
                return mFriendPassive[(int)PuzzleSmallSkill.ePassive.ShuReduceHitPer];
            case ePuzzleCamp.Wei:
                return mFriendPassive[(int)PuzzleSmallSkill.ePassive.WeiReduceHitPer];
            case ePuzzleCamp.Wu:
                return mFriendPassive[(int)PuzzleSmallSkill.ePassive.WuReduceHitPer];
            default:
                return mFriendPassive[(int)PuzzleSmallSkill.ePassive.OtherReduceHitPer];
        }
    }

    /// <summary>
    /// Kind version of the reduction lookup.
    /// </summary>
    public float GetKindReduceHitPer(ePuzzleNpcKind iKind)
    {
        switch (iKind)
        {
            // None and unlisted kinds return 0.0, not the 1.0 that the element version returns.
            case ePuzzleNpcKind.None:
                return 0.0f;
            case ePuzzleNpcKind.Average:
                return mPassive[(int)PuzzleSmallSkill.ePassive.AverageReduceHitPer];
            case ePuzzleNpcKind.Support:
                return mPassive[(int)PuzzleSmallSkill.ePassive.SupportReduceHitPer];
            case ePuzzleNpcKind.Attack:
                return mPassive[(int)PuzzleSmallSkill.ePassive.AttackReduceHitPer];
            case ePuzzleNpcKind.Defence:
                return mPassive[(int)PuzzleSmallSkill.ePassive.DefenceReduceHitPer];
            case ePuzzleNpcKind.Spirit:
                return mPassive[(int)PuzzleSmallSkill.ePassive.SpiritReduceHitPer];
            case ePuzzleNpcKind.Evolution:
                return mPassive[(int)PuzzleSmallSkill.ePassive.EvolutionReduceHitPer];
            case ePuzzleNpcKind.Strong:
                return mPassive[(int)PuzzleSmallSkill.ePassive.StrongReduceHitPer];
            default:
                return 0.0f;
        }
    }

    public bool IsLeaderKindReduceHitPer(ePuzzleNpcKind iKind)
    {
        switch (iKind)
        {
            case ePuzzleNpcKind.None:
                return false;
            case ePuzzleNpcKind.Average:
                return mLeaderPassive[(int)PuzzleSmallSkill.ePassive.AverageReduceHitPer];
            case ePuzzleNpcKind.Support:
                return mLeaderPassive[(int)PuzzleSmallSkill.ePassive.SupportReduceHitPer];
            case ePuzzleNpcKind.Attack:
                return mLeaderPassive[(int)PuzzleSmallSkill.ePassive.AttackReduceHitPer];
            case ePuzzleNpcKind.Defence:
                return mLeaderPassive[(int)PuzzleSmallSkill.ePassive.DefenceReduceHitPer];
            case ePuzzleNpcKind.Spirit:
                return mLeaderPassive[(int)PuzzleSmallSkill.ePassive.SpiritReduceHitPer];
            case ePuzzleNpcKind.Evolution:
                return mLeaderPassive[(int)PuzzleSmallSkill.ePassive.EvolutionReduceHitPer];
            case ePuzzleNpcKind.Strong:
                return mLeaderPassive[(int)PuzzleSmallSkill.ePassive.StrongReduceHitPer];
            default:
                return false;
        }
    }

    public bool IsFriendKindReduceHitPer(ePuzzleNpcKind iKind)
    {
        switch (iKind)
        {
            case ePuzzleNpcKind.None:
                return false;
            case ePuzzleNpcKind.Average:
                return mFriendPassive[(int)PuzzleSmallSkill.ePassive.AverageReduceHitPer];
            case ePuzzleNpcKind.Support:
                return mFriendPassive[(int)PuzzleSmallSkill.ePassive.SupportReduceHitPer];
            case ePuzzleNpcKind.Attack:
                return mFriendPassive[(int)PuzzleSmallSkill.ePassive.AttackReduceHitPer];
            case ePuzzleNpcKind.Defence:
                return mFriendPassive[(int)PuzzleSmallSkill.ePassive.DefenceReduceHitPer];
            case ePuzzleNpcKind.Spirit:
                return mFriendPassive[(int)PuzzleSmallSkill.ePassive.SpiritReduceHitPer];
            case ePuzzleNpcKind.Evolution:
                return mFriendPassive[(int)PuzzleSmallSkill.ePassive.EvolutionReduceHitPer];
            case ePuzzleNpcKind.Strong:
                return mFriendPassive[(int)PuzzleSmallSkill.ePassive.StrongReduceHitPer];
            default:
                return false;
        }
    }

    /// <summary>
    /// Reports whether the AlmostDead passive applies to a hit taken at HP iOldHp. It always checks
    /// against mPvEPlayer[0]'s max HP.
    /// </summary>
    public bool IsAlmostDeadPassive(int iOldHp)
    {
        if (0 == mPassive[(int)PuzzleSmallSkill.ePassive.AlmostDead])
        {
            return false;
        }
        // HP above the maximum or at 0 and below never qualifies.
        if (iOldHp > Puzzle.Self.mPvEPlayer[0].mMaxHp)
        {
            return false;
        }
        if (iOldHp <= 0)
        {
            return false;
        }
        // The HP fraction must reach the passive's threshold. Example: threshold 0.5, max 1000,
        // old HP 600 gives 0.6, so it returns true. Old HP 400 gives 0.4, so it returns false.
        float aBloodPer = (float)iOldHp / (float)Puzzle.Self.mPvEPlayer[0].mMaxHp;
        if (aBloodPer < mPassive[(int)PuzzleSmallSkill.ePassive.AlmostDead])
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// After the player takes iDamage, rolls up to three separate counterattack passives against
    /// enemy iEnemyIndex. Each passive rolls on its own.
    /// </summary>
    public void RandomFightBack(int iEnemyIndex, int iDamage)
    {
        if (iEnemyIndex < 0 && iEnemyIndex > PuzzleConst.MaxEmeny)
        {
            return;
        }

        // A hit of 0 or less triggers nothing.
        if (0 >= iDamage)
        {
            return;
        }
        // RandomAtk100 strikes back for 10 times the damage, with the passive value as the chance.
        byte aAttrIndex = (byte)PuzzleSmallSkill.ePassive.RandomAtk100;
        if (Puzzle.Self.mPvEPlayer[0].mPassive[aAttrIndex] != 0)
        {
            RandomFightBack(iEnemyIndex, iDamage, aAttrIndex, 10.0f, Puzzle.Self.mPvEPlayer[0].mPassive[aAttrIndex]);
        }

        aAttrIndex = (byte)PuzzleSmallSkill.ePassive.RandomAtk50;
        if (Puzzle.Self.mPvEPlayer[0].mPassive[aAttrIndex] != 0)
        {
            RandomFightBack(iEnemyIndex, iDamage, aAttrIndex, 5.0f, Puzzle.Self.mPvEPlayer[0].mPassive[aAttrIndex]);
        }

        // RandomDamage10 reverses the pattern: the passive value is the multiplier, and the chance
        // is NowFNum / 100.
        aAttrIndex = (byte)PuzzleSmallSkill.ePassive.RandomDamage10;
        if (Puzzle.Self.mPvEPlayer[0].mPassive[aAttrIndex] != 0)
        {
            RandomFightBack(iEnemyIndex, iDamage, aAttrIndex, Puzzle.Self.mPvEPlayer[0].mPassive[aAttrIndex], GManData.mPlayer.NowFNum / 100.0f);
        }
    }

    /// <summary>
    /// One roll decides both the leader's and the friend's strike. Either strikes only if its own
    /// flag for this passive is set.
    /// </summary>
    private void RandomFightBack(int iEnemyIndex, int iDamage, byte iAttrIndex, float iRate, float iChance)
    {
        // Random.Range(0, 100) returns an int from 0 to 99. A chance of 0.3 passes on 0–29, which
        // is 30%.
        if (Random.Range(0, 100) < iChance * 100.0f)
        {
            // The leader counter uses pet 0 and sets the leader jump flag on Puzzle.
            if (Puzzle.Self.mPvEPlayer[0].mLeaderPassive[iAttrIndex])
            {
                Puzzle.Self.mIsAskLeaderJump |= Puzzle.Self.mPvEPlayer[0].mLeaderPassive[iAttrIndex];
                mAtkData.AllAtk = false;
                mAtkData.AtkIdx = iEnemyIndex;
                // Damage rounds half up. Example: 123 × 5 = 615, and 47 × 1.5 = 70.5 becomes 71.
                Puzzle.Self.mPetBtn[0].SkillAtk(Mathf.FloorToInt(iDamage * iRate + 0.5f));
                StartCoroutine(Puzzle.Self.mPetBtn[0].PlaySkillAtk());
            }
            // The friend counter always uses mPetBtn[5] as the attacker.
            if (Puzzle.Self.mPvEPlayer[0].mFriendPassive[iAttrIndex])
            {
                Puzzle.Self.mIsAskFriendJump |= Puzzle.Self.mPvEPlayer[0].mFriendPassive[iAttrIndex];
                mAtkData.AllAtk = false;
                mAtkData.AtkIdx = iEnemyIndex;
                Puzzle.Self.mPetBtn[5].SkillAtk(Mathf.FloorToInt(iDamage * iRate + 0.5f));
                StartCoroutine(Puzzle.Self.mPetBtn[5].PlaySkillAtk());
            }
        }
    }

    /// <summary>
    /// After a hit, may heal mPvEPlayer[0] by its pooled heal × the passive rate × NowFNum.
    /// </summary>
    public void BeHitRndRecover()
    {
        if (0 == mPassive[(int)PuzzleSmallSkill.ePassive.BeHitRndRecover])
        {
            return;
        }
        if (0 == GManData.mPlayer.NowFNum)
        {
            return;
        }
        // Does nothing at full HP.
        if (Puzzle.Self.mPvEPlayer[0].mMaxHp == Puzzle.Self.mPvEPlayer[0].mHp)
        {
            return;
        }
        // Passes when the roll is at most NowFNum. With NowFNum 30, rolls 0–30 pass, which is 31
        // of 100.
        if (Random.Range(0, 100) > GManData.mPlayer.NowFNum)
        {
            return;
        }
        int aDamage = 0;
        byte aRecoverLv = GManData.mPlayer.NowFNum;
        float aRecoverRate = mPassive[(int)PuzzleSmallSkill.ePassive.BeHitRndRecover];
        int aPlayerHeal = Puzzle.Self.mPvEPlayer[0].mHeal;
        // Example: heal 200, rate 0.05, NowFNum 3 gives 30 HP.
        aDamage = Mathf.FloorToInt(aPlayerHeal * aRecoverRate * aRecoverLv + 0.5f);
        // The leader and friend flags are raised only when AddHeal returns true.
        if (Puzzle.Self.mPvEPlayer[0].AddHeal(true, aDamage))
        {
            Puzzle.Self.mIsAskLeaderJump |= Puzzle.Self.mPvEPlayer[0].mLeaderPassive[(int)PuzzleSmallSkill.ePassive.BeHitRndRecover];
            Puzzle.Self.mIsAskFriendJump |= Puzzle.Self.mPvEPlayer[0].mFriendPassive[(int)PuzzleSmallSkill.ePassive.BeHitRndRecover];
        }
    }

    /// <summary>
    /// World position of the bar's parent, not of the bar, so a shaking bar does not change the
    /// result.
    /// </summary>
    public Vector3 BloodPos()
    {
        return mBlood.gameObject.transform.parent.transform.position;
    }
}
