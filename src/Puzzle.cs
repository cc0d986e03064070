/*
 * Runs the board-and-battle sequence of a match-three puzzle fight as partial methods of Puzzle.
 * The methods share the board arrays mElement, mComboResult and mIndexMap, and each step sets
 * mState. SearchLine, with its four direction counters, tags runs of three or more same-element
 * cells with a combo number. Dispel then clears each tagged group, parks its sprites in a reserve
 * band above the visible rows and hands each combo to DoJumpCombo, which feeds the pet and heal
 * counters. DoComboDouble, DoAtk and DoEnemyArk chain into each other with StartCoroutine, and the
 * round ends in a passive skill, death, walk, drop or boss path. Skill helpers rewrite mElement
 * first and fade the sprites to their new look afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

#pragma warning disable CS0618
#pragma warning disable CS0612

public partial class Puzzle : MonoBehaviour
{
    /// <summary>
    /// Tags the cell at aRange, and every cell linked to it through same-element runs, with combo
    /// number aCombo in mComboResult, counting newly tagged cells in mComboResultCnt[aCombo]. It
    /// returns false when the cell has no matching neighbour, or when it is still untagged and sits
    /// only in runs shorter than three. Example: same elements at columns 2, 3 and 4 of one row,
    /// called at column 2: left 0, right 2, and 0+2+1 = 3, so all three are tagged and the count
    /// becomes 3. The recursive call at column 3 then finds tagged cells on both sides and, with no
    /// other match, returns false.
    /// </summary>
    public bool SearchLine(sRange aRange, int aCombo)
    {
        // Each count stops at the first different element or at the first cell that already holds
        // any combo tag, so a tagged cell is never counted again.
        int aUpCnt = SearchUpCnt(aRange);
        int aDownCnt = SearchDownCnt(aRange);
        int aLeftCnt = SearchLeftCnt(aRange);
        int aRightCnt = SearchRightCnt(aRange);
        if (aUpCnt == 0 && aDownCnt == 0 && aLeftCnt == 0 && aRightCnt == 0)
            return false;

        // The +1 adds this cell itself. The two axes are judged separately, so an L of two plus
        // two cells does not qualify here.
        if (aUpCnt + aDownCnt + 1 >= 3 || aLeftCnt + aRightCnt + 1 >= 3)
        {
            if(mComboResult[aRange.mCol, aRange.mRow] == 0)
            {
                mComboResult[aRange.mCol, aRange.mRow] = (byte)aCombo;
                mComboResultCnt[aCombo] ++;
            }
        }
        else if (mComboResult[aRange.mCol, aRange.mRow] == 0)
        {
            // A cell already tagged by an earlier call, for example one reached through recursion,
            // goes on even without its own run of three, so its shorter neighbours are still
            // walked below. An untagged one stops here.
            return false;
        }

        // Only an axis that forms a run of three or more is tagged. Cells already tagged by any
        // combo are skipped, so the count for aCombo grows only by new cells.
        if (aUpCnt + aDownCnt + 1 >= 3)
        {
            for (int i = 1; i <= aUpCnt; i++)
            {
                if (mComboResult[aRange.mCol, aRange.mRow - i] == 0)
                {
                    mComboResult[aRange.mCol, aRange.mRow - i] = (byte)aCombo;
                    mComboResultCnt[aCombo] ++;
                }
            }
            for (int i = 1; i <= aDownCnt; i++)
            {
                if (mComboResult[aRange.mCol, aRange.mRow + i] == 0)
                {
                    mComboResult[aRange.mCol, aRange.mRow + i] = (byte)aCombo;
                    mComboResultCnt[aCombo]++;
                }
            }
        }

        if (aLeftCnt + aRightCnt + 1 >= 3)
        {
            for (int i = 1; i <= aLeftCnt; i++)
            {
                if (mComboResult[aRange.mCol - i, aRange.mRow] == 0)
                {
                    mComboResult[aRange.mCol - i, aRange.mRow] = (byte)aCombo;
                    mComboResultCnt[aCombo]++;
                }
            }
            for (int i = 1; i <= aRightCnt; i++)
            {
                if (mComboResult[aRange.mCol + i, aRange.mRow] == 0)
                {
                    mComboResult[aRange.mCol + i, aRange.mRow] = (byte)aCombo;
                    mComboResultCnt[aCombo]++;
                }
            }
        }

        // Recursion visits every matching neighbour on both axes, including those on an axis too
        // short to tag, so crossing T, L or plus shapes join this same combo number. This cell is
        // always tagged by now, so each neighbour's count back toward it stops at once.
        for (int i = 1; i <= aUpCnt; i++)
        {
            SearchLine(new sRange(aRange.mCol, aRange.mRow - i), aCombo);
        }
        for (int i = 1; i <= aDownCnt; i++)
        {
            SearchLine(new sRange(aRange.mCol, aRange.mRow + i), aCombo);
        }
        for (int i = 1; i <= aLeftCnt; i++)
        {
            SearchLine(new sRange(aRange.mCol - i, aRange.mRow), aCombo);
        }
        for (int i = 1; i <= aRightCnt; i++)
        {
            SearchLine(new sRange(aRange.mCol + i, aRange.mRow), aCombo);
        }
        return true;
    }

    /// <summary>
    /// Counts consecutive same-element cells to the right, up to column MaxCol - 1. The count ends
    /// at a different element or at any tagged cell.
    /// </summary>
    public int SearchRightCnt(sRange aRange)
    {
        ePuzzleElement aElement = mElement[aRange.mCol, aRange.mRow];
        int i;
        int aCnt = 0;

        for (i = aRange.mCol + 1; i < PuzzleConst.MaxCol; i++)
        {
            if (mComboResult[i, aRange.mRow] != 0)
                break;

            if (mElement[i, aRange.mRow] == aElement)
                aCnt++;
            else
                break;
        }
        return aCnt;
    }

    /// <summary>
    /// Mirror of SearchRightCnt, walking toward column 0.
    /// </summary>
    public int SearchLeftCnt(sRange aRange)
    {
        ePuzzleElement aElement = mElement[aRange.mCol, aRange.mRow];
        int i;
        int aCnt = 0;

        for (i = aRange.mCol - 1; i >= 0; i--)
        {
            if (mComboResult[i, aRange.mRow] != 0)
                break;

            if (mElement[i, aRange.mRow] == aElement)
                aCnt++;
            else
                break;
        }
        return aCnt;
    }

    /// <summary>
    /// Vertical matching covers only rows MaxRow through MaxRow * 2 - 1. This counter walks toward
    /// the higher row index and SearchUpCnt walks toward MaxRow, so rows with an index under
    /// MaxRow, where Dispel parks cleared sprites, are never matched.
    /// </summary>
    public int SearchDownCnt(sRange aRange)
    {
        ePuzzleElement aElement = mElement[aRange.mCol, aRange.mRow];
        int i;
        int aCnt = 0;

        for (i = aRange.mRow + 1; i < PuzzleConst.MaxRow * 2; i++)
        {
            if (mComboResult[aRange.mCol, i] != 0)
                break;

            if (mElement[aRange.mCol, i] == aElement)
                aCnt++;
            else
                break;
        }
        return aCnt;
    }

    /// <summary>
    /// Stops at row MaxRow rather than 0, matching the lower edge of the band SearchDownCnt uses.
    /// </summary>
    public int SearchUpCnt(sRange aRange)
    {
        ePuzzleElement aElement = mElement[aRange.mCol, aRange.mRow];
        int i;
        int aCnt = 0;

        for (i = aRange.mRow - 1; i >= PuzzleConst.MaxRow; i--)
        {
            if (mComboResult[aRange.mCol, i] != 0)
                break;

            if (mElement[aRange.mCol, i] == aElement)
                aCnt++;
            else
                break;
        }
        return aCnt;
    }

    /// <summary>
    /// Maps attacker and target elements to a relation by fixed pairs. Bright and Dark give
    /// Generation against each other, while Wood, Water and Fire each give Generation against one
    /// element and Inhibition against another. The table is not symmetric: Wood against Water is
    /// Generation, but Water against Wood is Inhibition. Every other pair, including same-element
    /// pairs and any pair with Heart, gives None.
    /// </summary>
    public static ePuzzleEleRelation GetRelation(ePuzzleElement AtkEle, ePuzzleElement AtkedEle)
    {
        if (AtkEle == ePuzzleElement.Bright && AtkedEle == ePuzzleElement.Dark)
            return ePuzzleEleRelation.Generation;
        else if (AtkEle == ePuzzleElement.Dark && AtkedEle == ePuzzleElement.Bright)
            return ePuzzleEleRelation.Generation;

        if (AtkEle == ePuzzleElement.Wood)
        {
            if (AtkedEle == ePuzzleElement.Water)
                return ePuzzleEleRelation.Generation;
            else if (AtkedEle == ePuzzleElement.Fire)
                return ePuzzleEleRelation.Inhibition;
        }
        if (AtkEle == ePuzzleElement.Water)
        {
            if (AtkedEle == ePuzzleElement.Fire)
                return ePuzzleEleRelation.Generation;
            else if (AtkedEle == ePuzzleElement.Wood)
                return ePuzzleEleRelation.Inhibition;
        }
        if (AtkEle == ePuzzleElement.Fire)
        {
            if (AtkedEle == ePuzzleElement.Wood)
                return ePuzzleEleRelation.Generation;
            else if (AtkedEle == ePuzzleElement.Water)
                return ePuzzleEleRelation.Inhibition;
        }

        return ePuzzleEleRelation.None;
    }

    /// <summary>
    /// True when each of the first mEnemyNum enemies has hp at or below zero; with mEnemyNum 0 it
    /// is true at once.
    /// </summary>
    public bool IsEnemyAllKill()
    {
        for (int i = 0; i < mEnemyNum; i++)
        {
            if (mEnemy[i].mHp > 0)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Checks every entry of mPetBtn rather than a count field, so an empty array also returns
    /// true.
    /// </summary>
    public bool IsPetAllKill()
    {
        foreach (PuzzlePvPPet aP in mPetBtn)
        {
            if (aP.mHp > 0)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Returns the index of the member with the lowest hp among those alive, not at full hp and
    /// with a non-zero mNpcID. It returns -1 for a null or empty array, or when nobody qualifies.
    /// Ties keep the earlier index because the comparison is strict: hp 0, 50/100, 30/100, 30/100
    /// gives index 2, since slot 0 is dead and slot 3 only equals slot 2.
    /// </summary>
    public static int FindHealWho(PuzzleHum[] iHums)
    {
        if (iHums == null)
            return -1;
        if (iHums.Length == 0)
            return -1;

        int i;
        int aPriorWho = -1;

        for (i = 0; i < iHums.Length; i++)
        {
            if (iHums[i].mNpcID != 0 && iHums[i].mHp != iHums[i].mMaxHp && iHums[i].mHp > 0)
            {
                if (aPriorWho == -1)
                {
                    aPriorWho = i;
                }
                else if (iHums[i].mHp < iHums[aPriorWho].mHp)
                {
                    aPriorWho = i;
                }
            }
        }
        return aPriorWho;
    }

    /// <summary>
    /// Clears combos mOldCombo through mCombo one at a time within the visible band, starting each
    /// combo's effects and pausing between combos, then sets mState to Down. When mCombo is 0
    /// nothing happens and mState is left as it was.
    /// </summary>
    public IEnumerator Dispel()
    {
        if (mCombo == 0)
            yield break;

        // mReserveLen counts, per column, the sprites this call has cleared. It is reset once per
        // call, not per combo, so later combos stack their sprites above earlier ones in the same
        // column.
        Array.Clear(mReserveLen, 0, mReserveLen.Length);
        for (int i = mOldCombo; i <= mCombo; i++)
        {
            int aCnt = 0;
            // Every pass except the last one, where i equals mCombo, plays a randomly chosen combo
            // sound.
            if (i != mCombo)
            {
                StartCoroutine(mMusic.PlayEffFormStream(mPvEComboSoundStr[UnityEngine.Random.Range(0, mPvEComboSoundStr.Length)], 0.7f));
            }
            for (int y = PuzzleConst.MaxRow; y < PuzzleConst.MaxRow * 2; y++)
            {
                for (int z = 0; z < PuzzleConst.MaxCol; z++)
                {
                    if (mComboResult[z, y] == i)
                    {
                        // mIndexMap turns the board cell into the index of the sprite currently
                        // shown there.
                        PuzzleElement aElementBtn = mEleSprite[(int)mIndexMap[z, y]];
                        // The slot is the value ToOrigElement returns minus one, so value 1 uses
                        // slot 0; this sets that element's flag in mClearColorAtkRate.
                        mClearColorAtkRate[(byte)PuzzleConst.ToOrigElement(aElementBtn.mElement) - 1] = true;
                        aCnt++;
                        // aCnt restarts at 0 for each combo, so DoJumpCombo starts once per combo,
                        // at its second cell in row-by-row scan order. A combo with a single cell
                        // in the band starts none.
                        if (aCnt == 2)
                        {
                            StartCoroutine(DoJumpCombo(aElementBtn, (byte)i, aElementBtn.mElement));
                        }

                        // Moves this element's particle system to the sprite, with z lowered by 1,
                        // and emits there.
                        mClearP[(byte)aElementBtn.mElement - 1].transform.position = aElementBtn.transform.position + new Vector3(0, 0, -1);
                        mClearP[(byte)aElementBtn.mElement - 1].Emit();
                        StartCoroutine(aElementBtn.GoDisappear());
                        mReserveLen[z]++;   // 一次可能有多個combo導致重複
                        // Parks the sprite in a reserve row above the band. The first sprite
                        // cleared in a column goes to row MaxRow - 1, the second to MaxRow - 2,
                        // and so on, so parked sprites never share a cell.
                        int aRow = PuzzleConst.MaxRow - mReserveLen[z];
                        // Only the board cell becomes None here. The sprite is just repositioned,
                        // and MoveCorrectPos in DoDownElement moves it again later.
                        mElement[z, y] = ePuzzleElement.None;
                        aElementBtn.MoveRange(z, aRow);
                    }
                }
            }
            if (i != mCombo)
            {
                // The pause length comes from ElementDisappearTime, slot 1 in auto play and slot 0
                // otherwise; the final pass waits a fixed 0.2 s.
                yield return new WaitForSeconds(PuzzleConst.ElementDisappearTime[mPvEAutoPlaying ? 1 : 0]);
            }
            else
            {
                yield return new WaitForSeconds(0.2f);
            }
        }
        mState = eState.Down;
    }

    /// <summary>
    /// Sends attack lights from the cleared sprite to each pet whose main element matches, and for
    /// Heart to the player's blood position. It then adds the combo's cell count from
    /// mComboResultCnt to the matching pets' main and sub counters and, for Heart, to the heal
    /// total.
    /// </summary>
    public IEnumerator DoJumpCombo(PuzzleElement aElementBtn, byte aCombo, ePuzzleElement aElement)
    {
        for (int i = 0; i < mPetBtn.Length; i++)
        {
            if (mPetBtn[i].mElement == aElement)
            {
                mAtkLight[i].mElement = ePuzzleElement.None;
                StartCoroutine(mAtkLight[i].DoJumpMove(aElementBtn.transform.position, mPetBtn[i].gameObject.transform.position, mAtkLightTime));
            }
        }
        if (aElement == ePuzzleElement.Heart)
        {
            mAtkLight[0].mElement = ePuzzleElement.None;
            StartCoroutine(mAtkLight[0].DoJumpMove(aElementBtn.transform.position, mPvEPlayer[0].BloodPos(), mAtkLightTime));
        }

        // Combo 1 waits for the light flight before counting. Higher combos instead show their
        // combo text from slot aCombo - 1, placed 5.1 in front of the sprite on z, and count at
        // once, because GoAppear is started without waiting.
        if (aCombo == 1)
        {
            yield return new WaitForSeconds(mAtkLightTime);
        }
        else
        {
            mComboText[aCombo - 1].transform.localPosition = aElementBtn.transform.localPosition + new Vector3(0, 0, -5.1f);
            StartCoroutine(mComboText[aCombo - 1].GoAppear());
        }

        for (int i = 0; i < mPetBtn.Length; i++)
        {
            if (mPetBtn[i].mElement == aElement)
                mPetBtn[i].AddEleNum((int)mComboResultCnt[aCombo]);
        }

        for (int i = 0; i < mPetBtn.Length; i++)
        {
            if (mPetBtn[i].mSubElement == aElement)
                mPetBtn[i].AddSubEleNum((int)mComboResultCnt[aCombo]);
        }

        if (aElement == ePuzzleElement.Heart)
        {
            AddBloodEleNum(mComboResultCnt[aCombo]);
        }
    }

    /// <summary>
    /// Accumulates heart cells and refreshes the heal preview with a combo factor of 1.
    /// </summary>
    void AddBloodEleNum(int aNum)
    {
        mBloodElementNum += aNum;
        StartCoroutine(mPvEPlayer[0].SetBloodDeltaText(PuzzleHum.GetAtk(mPvEPlayer[0].mHeal, mBloodElementNum, 1)));
    }

    /// <summary>
    /// Shows the heal preview moving from its value at aCombo - 1 to its value at aCombo over
    /// mComboDisappearTime; the heart total itself is unchanged.
    /// </summary>
    void AddBloodCombo(int aCombo)
    {
        StartCoroutine(mPvEPlayer[0].SetBloodDeltaText(PuzzleHum.GetAtk(mPvEPlayer[0].mHeal, mBloodElementNum, aCombo),
            PuzzleHum.GetAtk(mPvEPlayer[0].mHeal, mBloodElementNum, aCombo - 1), mComboDisappearTime));
    }

    /// <summary>
    /// Heals player 0 once per attack. Auto play computes the amount with GetPvEAutoAtk and the
    /// player level, manual play with GetAtk and mCombo - 1. A zero result skips every effect.
    /// Otherwise hp is clamped to mMaxHp, the blood bar is flagged for refresh, and the delta text
    /// is hidden after mBloodMoveTime.
    /// </summary>
    IEnumerator DoRecover()
    {
        int aRecover;
        if (mPvEAutoPlaying)
        {
            aRecover = PuzzleHum.GetPvEAutoAtk(mPvEPlayer[0].mHeal, mBloodElementNum, GManData.mPlayer.LV);
        }
        else
        {
            aRecover  = PuzzleHum.GetAtk(mPvEPlayer[0].mHeal, mBloodElementNum, mCombo - 1);
        }

        if (aRecover == 0)
            yield break;
        mPvEPlayer[0].mHp += aRecover;
        if (mPvEPlayer[0].mHp > mPvEPlayer[0].mMaxHp)
            mPvEPlayer[0].mHp = mPvEPlayer[0].mMaxHp;
        mPvEPlayer[0].mHeartLight.Emit();
        mPvEPlayer[0].mRequestUpdateBlood = true;
        yield return new WaitForSeconds(mBloodMoveTime);
        mPvEPlayer[0].mBloodDelta.gameObject.SetActive(false);
    }

    /// <summary>
    /// Sets mState to Combo, then for each combo number from 2 up to mCombo - 1 raises the pets and
    /// the heal preview and waits for that combo text to vanish, one after another. With mCombo 4
    /// this runs for 2 and 3, using text slots 1 and 2. With mCombo 0 or 1 it goes straight to
    /// DoAtk, and the cover panel appears only when mCombo is not 0.
    /// </summary>
    public IEnumerator DoComboDouble()
    {
        mState = eState.Combo;
        if (mCombo == 0)
        {
            StartCoroutine(DoAtk());
            yield break;
        }

        StartCoroutine(CoverPanelAppear(0));

        if (mCombo < 2)
        {
            StartCoroutine(DoAtk());
            yield break;
        }

        for (int i = 2; i < mCombo; i++)
        {
            StartCoroutine(mMusic.PlayEffFormStream("ComboJump.mp3"));
            for (int y = 0; y < mPetBtn.Length; y++)
                mPetBtn[y].AddCombo(i);

            AddBloodCombo(i);
            yield return StartCoroutine(mComboText[i - 1].GoDisappear());
        }

        // Both flags are cleared before the pets' passive calls, so the checks below read only
        // what those calls set. In PvE, mIsAskLeaderJump raises pet 0 and mIsAskFriendJump the
        // last pet, and the sequence waits mJumpHitTime once if either is set.
        mIsAskLeaderJump = false;
        mIsAskFriendJump = false;
        for (int i = 0; i < mPetBtn.Length; i++)
        {
            mPetBtn[i].JumpAtkPassive();
        }

        if (MMapChanSys.Self.mMode == ePuzzleMode.PvE)
        {
            if (mIsAskLeaderJump)
            {
                StartCoroutine(mPetBtn[0].UpBtn(mJumpHitTime));
                StartCoroutine(mMusic.PlayEffFormStream("Skill_Cold.mp3"));
            }
            if (mIsAskFriendJump)
            {
                StartCoroutine(mPetBtn[mPetBtn.Length - 1].UpBtn(mJumpHitTime));
                StartCoroutine(mMusic.PlayEffFormStream("Skill_Cold.mp3"));
            }
            if (mIsAskLeaderJump || mIsAskFriendJump)
                yield return new WaitForSeconds(mJumpHitTime);
        }
        StartCoroutine(DoAtk());
    }

    /// <summary>
    /// Runs the player's attack: resets the 7-slot element-sound flags, fires each pet with a main
    /// or sub hit and starts DoRecover alongside. It then plays the attack animations and waits for
    /// the avatar, the pets and the enemy blood bars to settle before starting DoEnemyArk.
    /// </summary>
    public IEnumerator DoAtk()
    {
        mState = eState.Attack;

        bool aFound = false;
        eSangoAnim aAnim = eSangoAnim.Idle;
        mAlyPlayElementSound = new bool[7];
        for (int i = 0; i < mPetBtn.Length; i++)
        {
            if (mPetBtn[i].mNewHit != 0 ||
                mPetBtn[i].mNewSubHit != 0)
            {
                mPetBtn[i].AtkEmeny();
            }
        }
        StartCoroutine(DoRecover());
        // In auto play the avatar gets a random attack animation only when at least one pet has a
        // hit.
        if (mPvEAutoPlaying)
        {
            for (int i = 0; i < mPetBtn.Length; i++)
            {
                if (mPetBtn[i].mNewHit != 0 ||
                     mPetBtn[i].mNewSubHit != 0)
                {
                    aFound = true;
                    break;
                }
            }
        }

        if (mPvEAutoPlaying && aFound)
        {
            eSangoAnim[] aAnimAy = mAutoAvatar.GetAllAtkAnimAry();
            aAnim = aAnimAy[UnityEngine.Random.Range(0, aAnimAy.Length)];
            StartCoroutine(mAutoAvatar.PlayAnim(aAnim));
        }

        // Pets start 0.1 s apart; the wait applies to every pet, with or without a hit.
        for (int i = 0; i < mPetBtn.Length; i++)
        {
            if (mPetBtn[i].mNewHit != 0)
                StartCoroutine(mPetBtn[i].PlayAtkEmeny());
            if (mPetBtn[i].mNewSubHit != 0)
                StartCoroutine(mPetBtn[i].PlaySubAtkEmeny());
            yield return new WaitForSeconds(0.1f);
        }

        if (mPvEAutoPlaying && aFound)
        {
            // Each yielded value here waits one frame. These loops poll flags in a fixed order
            // until the matching animations end.
            while (mAutoAvatar.IsPlaying(aAnim))
                yield return false;
        }

        for (int i = 0; i < mPetBtn.Length; i++)
        {
            while (mPetBtn[i].mIsPlaying)
                yield return false;
        }

        for (int i = 0; i < mPetBtn.Length; i++)
        {
            while (mPetBtn[i].mIsSubPlaying)
                yield return false;
        }

        foreach (PuzzleEnemy aE in mEnemy)
        {
            while (aE.mUpdateBlooding)
                yield return false;
        }

        StartCoroutine(DoEnemyArk());
    }

    /// <summary>
    /// Activates every sprite and moves each to its board position over mElementDownTime. After
    /// that time auto play attacks directly, while manual play sets mState to Determine.
    /// </summary>
    public IEnumerator DoDownElement()
    {
        mState = eState.Downing;

        for (int i = 0; i < mEleSprite.Length; i++)
        {
            mEleSprite[i].gameObject.active = true;
            StartCoroutine(mEleSprite[i].MoveCorrectPos(mElementDownTime));
        }

        yield return new WaitForSeconds(mElementDownTime);
        if (mPvEAutoPlaying)
            StartCoroutine(DoAtk());
        else
            mState = eState.Determine;
    }

    /// <summary>
    /// Enemy turn: each living enemy runs SubRound, and those with mRemainRound 0 afterwards attack
    /// one at a time. A special attack is awaited in full; a normal one gets a fixed pause of
    /// mJumpHitTime + mAtkLightTime + 0.5 s while its coroutine keeps running.
    /// </summary>
    public IEnumerator DoEnemyArk()
    {
        mState = eState.EnemyAtk;
        mAlyPlayElementSound = new bool[7];

        for (int i = 0; i < mEnemyNum; i++)
        {
            if (mEnemy[i].mHp > 0)
                StartCoroutine(mEnemy[i].SubRound());
        }

        // One cover panel is enough, so the loop stops at the first attacker found.
        for (int i = 0; i < mEnemyNum; i++)
        {
            if (mEnemy[i].mHp > 0 && mEnemy[i].mRemainRound == 0)
            {
                StartCoroutine(CoverPanelAppear(0));
                break;
            }
        }

        mIsAskLeaderJump = false;
        mIsAskFriendJump = false;

        bool aFound = false;
        for (int i = 0; i < mEnemyNum; i++)
        {
            if (mEnemy[i].mHp > 0 && mEnemy[i].mRemainRound == 0)
            {
                if (mPvEAutoPlaying)
                {
                    StartCoroutine(mAutoAvatar.PlayAnim(eSangoAnim.Def));
                }
                mEnemy[i].Attack();
                if (mEnemy[i].mAtkData.IsSpAtk)
                {
                    yield return StartCoroutine(mEnemy[i].PlayAttack());
                }
                else
                {
                   StartCoroutine(mEnemy[i].PlayAttack());
                   yield return new WaitForSeconds(mJumpHitTime + mAtkLightTime + 0.5f);
                }

                aFound = true;
            }
        }

        if (aFound && mPvEAutoPlaying)
        {
            StartCoroutine(mAutoAvatar.PlayAnim(eSangoAnim.Hited));
        }

        // Waits for every living enemy avatar to finish acting before judging the player.
        for (int i = 0; i < mEnemyNum; i++)
        {
            if (mEnemy[i].mHp > 0)
            {
                while (mEnemy[i].mAvatar.mDoAct)
                    yield return null;
            }
        }

        // Death is taken only at exactly 0 hp; any other value goes on to the passive skill step.
        if (Self.mPvEPlayer[0].mHp == 0)
        {
            if (mPvEAutoPlaying)
            {
                StartCoroutine(mAutoAvatar.PlayAnim(eSangoAnim.Die));
            }
            StartCoroutine(DoShowDead());
        }
        else
        {
            StartCoroutine(PlayPassiveSkill());
        }
    }

    public IEnumerator DoBloodMove(float aTime)
    {
        yield return true;
    }

    /// <summary>
    /// Moves the camera toward the next room. It sets mState to Walk, shows the cover and plays the
    /// walk sounds for the current mode. It then waits for the field-of-view change and moves the
    /// camera along a line over mWalkTime, one position per frame.
    /// </summary>
    public IEnumerator DoWalk()
    {
        mState = eState.Walk;

        StartCoroutine(CoverPanelAppear(0));
        if (mPvEAutoPlaying)
        {
            StartCoroutine(mMusic.PlayEffFormStream("MoreWap.wav"));
            StartCoroutine(mAutoAvatar.PlayAnim(eSangoAnim.Run));
        }
        else
        {
            StartCoroutine(mMusic.PlayEffFormStream("battle_move.mp3", 0.5f));
            StartCoroutine(mMusic.PlayEffFormStream("battle_move1.mp3"));
        }
        

        bool aIsBoss = false;
        yield return StartCoroutine(Set3DCameraFovStoF(mWalkFov, mWalkFovTime));
        Vector3 aDestPos;
        // The round numbered mStageLen - 1 is the boss round, which picks one of two fixed boss
        // positions by mRoomNum. A one-round stage always lands here, so the division below never
        // divides by zero.
        if (mStage.mRound == mStage.mStageLen - 1)
        {
            aIsBoss = true;
            if (mRoomNum > 50)
                aDestPos = PuzzleConst.WalkInBossPos;
            else
                aDestPos = PuzzleConst.WalkOutBossPos;

            if (mRoomOpenAnim != string.Empty)
            {
                mRoom.animation.Play(mRoomOpenAnim);
            }
        }
        else
        {
            MBattleStage.Self.Play(mStage.mRound + 1, mStage.mStageLen);
            // Other rounds step evenly from mRoomOrigPos toward WalkLastPos. With mStageLen 4 and
            // mRound 0 the camera goes a third of the way, and round mStageLen - 2 reaches
            // WalkLastPos exactly.
            aDestPos = (PuzzleConst.WalkLastPos - mRoomOrigPos) / (mStage.mStageLen - 1) * (mStage.mRound + 1) + mRoomOrigPos;
        }
        foreach (Vector3 aPos in FunMono.Line(m3DCamera.transform.position, aDestPos, mWalkTime))
        {
            m3DCamera.transform.position = aPos;
            yield return true;
        }
        // The boss round hands over to DoShowBoss, which sets the next state itself; other rounds
        // go to StageLoad.
        MBattleStage.Self.Stop();
        if (aIsBoss)
            StartCoroutine(DoShowBoss());
        else
            mState = eState.StageLoad;
    }

    /// <summary>
    /// Waits for the enemy blood bars, then in PvE picks the drop source: local stage data in
    /// standalone play, server battle data otherwise. The drop wait runs only when a drop was
    /// reported, and mState ends as StageFinish either way.
    /// </summary>
    public IEnumerator DoDrop()
    {
        mState = eState.Drop;
        bool aFound = false;

        for (int i = 0; i < mEnemyNum; i++)
        {
            while (mEnemy[i].mUpdateBlooding)
                yield return true;
        }

        if (MMapChanSys.Self.mMode == ePuzzleMode.PvE)
        {
            if (CSystem.sStandaloneFlag)
            {
                aFound = DoDisConnectPvEDrop();
            }
            else
            {
                aFound = DoConnectPvEDrop();
            }
        }

        if (aFound)
        {
            if (mPvEAutoPlaying)
            {
                StartCoroutine(mAutoAvatar.PlayAnim(eSangoAnim.Ready2));
            }
            yield return new WaitForSeconds(PuzzleEnemy.GetDropTime);
        }
        mState = eState.StageFinish;
    }
    
    /// <summary>
    /// Reads each enemy's Drop code from the local stage data. Code 2 starts GetNpc, code 1 starts
    /// TreasureGet with the data's DID, and any other code drops nothing.
    /// </summary>
    private bool DoDisConnectPvEDrop()
    {
        bool aFound = false;
        for (int i = 0; i < mEnemyNum; i++)
        {
            switch (mStage.mStage.DataAy[mStage.mRound][i].Drop)
            {
                case 2:
                    StartCoroutine(mEnemy[i].GetNpc());
                    aFound = true;
                    break;
                case 1:
                    StartCoroutine(mEnemy[i].TreasureGet(mStage.mStage.DataAy[mStage.mRound][i].DID));
                    aFound = true;
                    break;
                default:
                    break;
            }
        }
        return aFound;
    }

    /// <summary>
    /// aFound never changes, so connected PvE always reports a drop and DoDrop always waits. A
    /// Bonus of 1 doubles every coin amount. Money adds treasure coins for enemies with mark bit 0,
    /// plus each enemy's mMoney. Example: treasure 100 and money 20 with the bonus gives 240.
    /// </summary>
    private bool DoConnectPvEDrop()
    {
        bool aFound = true;
        int i;

        int aCoin = 1;
        if (GMsgWar.mData.Bonus == 1)
            aCoin = 2;

        for (i = 0; i < mEnemyNum; i++)
        {
            if (GMark.Is(GMsgWar.mData.DataAy[PuzzleStage.Self.mRound].DataAy[i].MK, 0))   // Treasure
            {
                StartCoroutine(mEnemy[i].TreasureGet(mEnemy[i].mTreasureMoney * aCoin));
                mMoney += mEnemy[i].mTreasureMoney * aCoin;
            }
            if (GMark.Is(GMsgWar.mData.DataAy[PuzzleStage.Self.mRound].DataAy[i].MK, 1))   // Best People
            {
                StartCoroutine(mEnemy[i].GetNpc());
            }
        }
        for (i = 0; i < mEnemyNum; i++)
        {
            mMoney += mEnemy[i].mMoney * aCoin;
        }
        // Starts animating the shown coin counter toward the new mMoney total over the drop time.
        StartCoroutine(DoMoneyMove(PuzzleEnemy.GetDropTime));
        return aFound;
    }

    /// <summary>
    /// Steps mLookMoney, the amount on display, from its current value to mMoney over aTime, one
    /// value per frame.
    /// </summary>
    public IEnumerator DoMoneyMove(float aTime)
    {
        foreach (int aMoney in FunMono.Line(mLookMoney, mMoney, aTime))
        {
            mLookMoney = aMoney;
            yield return true;
        }
    }
    /// <summary>
    /// Collects the cells holding aSour over MaxCol columns and MaxRow rows starting at row 5,
    /// stores the list by iKind and returns whether any were found. With iIsUse false it stops
    /// there, as a check. Otherwise it rewrites those cells to aDest in mElement only, leaving the
    /// sprites to PlayTransEle or PlayTransEle_2.
    /// </summary>
    public bool DoTransEle(bool iIsUse, ePuzzleElement aSour, ePuzzleElement aDest, byte iKind = 1)
    {
        List<sRange> aS = new List<sRange>();
        for (int i = 0; i < PuzzleConst.MaxCol; i++)
            for (int y = 0; y < PuzzleConst.MaxRow; y++)
                if (mElement[i, y + 5] == aSour)
                    aS.Add(new sRange(i, y + 5));
        sRange[] aSkillTransEle = aS.ToArray();
        // Kind 1 fills mSkillTransEle and kind 2 fills mSkillTransEle_2. The chosen slot is
        // replaced even when the list is empty; any other iKind stores nothing but gets the same
        // return value.
        switch (iKind)
        {
            case 1:
                mSkillTransEle = aSkillTransEle;
                break;
            case 2:
                mSkillTransEle_2 = aSkillTransEle;
                break;
            default:
                break;
        }

        if (aSkillTransEle.Length == 0)
            return false;
        if (!iIsUse)
            return true;
        foreach (sRange aSkill in aSkillTransEle)
            mElement[aSkill.mCol, aSkill.mRow] = aDest;
        return true;
    }
    /// <summary>
    /// Fades every sprite in mSkillTransEle to transparent, calls UpdateElement on each while
    /// hidden, then fades them back; each fade lasts mElementDisappearTime. DoTransEle or DoRandEle
    /// must have filled the list first.
    /// </summary>
    public IEnumerator PlayTransEle()
    {
        foreach (Color aC in FunMono.Line(new Color(1, 1, 1, 1), new Color(1, 1, 1, 0), mElementDisappearTime))
        {
            foreach (sRange aS in mSkillTransEle)
                mEleSprite[mIndexMap[aS.mCol, aS.mRow]].mPic.color = aC;
            yield return null;
        }
        foreach (sRange aS in mSkillTransEle)
            mEleSprite[mIndexMap[aS.mCol, aS.mRow]].UpdateElement();
        foreach (Color aC in FunMono.Line(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), mElementDisappearTime))
        {
            foreach (sRange aS in mSkillTransEle)
                mEleSprite[mIndexMap[aS.mCol, aS.mRow]].mPic.color = aC;
            yield return null;
        }
    }
    /// <summary>
    /// Same fade sequence, for the list DoTransEle stores under iKind 2.
    /// </summary>
    public IEnumerator PlayTransEle_2()
    {
        foreach (Color aC in FunMono.Line(new Color(1, 1, 1, 1), new Color(1, 1, 1, 0), mElementDisappearTime))
        {
            foreach (sRange aS in mSkillTransEle_2)
                mEleSprite[mIndexMap[aS.mCol, aS.mRow]].mPic.color = aC;
            yield return null;
        }
        foreach (sRange aS in mSkillTransEle_2)
            mEleSprite[mIndexMap[aS.mCol, aS.mRow]].UpdateElement();
        foreach (Color aC in FunMono.Line(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), mElementDisappearTime))
        {
            foreach (sRange aS in mSkillTransEle_2)
                mEleSprite[mIndexMap[aS.mCol, aS.mRow]].mPic.color = aC;
            yield return null;
        }
    }
    /// <summary>
    /// Lists every cell of the same area as DoTransEle into mSkillTransEle. With iIsUse true each
    /// cell gets a random element value from 1 to 6, since the integer Random.Range excludes 7.
    /// Always returns true.
    /// </summary>
    public bool DoRandEle(bool iIsUse)
    {
        List<sRange> aS = new List<sRange>();
        for (int i = 0; i < PuzzleConst.MaxCol; i++)
        {
            for (int y = 0; y < PuzzleConst.MaxRow; y++)
            {
                aS.Add(new sRange(i, y + 5));
            }
        }
        mSkillTransEle = aS.ToArray();
        if (!iIsUse)
            return true;
        foreach (sRange aSkill in mSkillTransEle)
            mElement[aSkill.mCol, aSkill.mRow] = (ePuzzleElement)UnityEngine.Random.Range(1, 7);
        return true;
    }
    /// <summary>
    /// Same fade-and-refresh sequence as PlayTransEle, over mSkillTransEle.
    /// </summary>
    IEnumerator PlayRandEle()
    {
        foreach (Color aC in FunMono.Line(new Color(1, 1, 1, 1), new Color(1, 1, 1, 0), mElementDisappearTime))
        {
            foreach (sRange aS in mSkillTransEle)
                mEleSprite[mIndexMap[aS.mCol, aS.mRow]].mPic.color = aC;
            yield return true;
        }

        foreach (sRange aS in mSkillTransEle)
            mEleSprite[mIndexMap[aS.mCol, aS.mRow]].UpdateElement();

        foreach (Color aC in FunMono.Line(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), mElementDisappearTime))
        {
            foreach (sRange aS in mSkillTransEle)
                mEleSprite[mIndexMap[aS.mCol, aS.mRow]].mPic.color = aC;
            yield return true;
        }
    }

    /// <summary>
    /// Plays the boss intro with the background music stopped, then starts the boss track and sets
    /// mState to StageLoad. Time.timeScale is saved on entry and written back at the end, undoing
    /// any change made during the intro.
    /// </summary>
    private IEnumerator DoShowBoss()
    {
        float mTempTimeScale = Time.timeScale;

        mState = eState.ShowBoss;
        StartCoroutine(SetAutoFightingPlaneVisible(false));
        mMusic.StopBack();
        StartCoroutine(mMusic.PlayEffFormStream(mBossSoundStr[0]));

        // Standalone play passes the boss ID from the local stage data with 0 as the second
        // argument. Connected play looks up the first enemy's record in the monster table and
        // passes its MID and WID.
        if (CSystem.sStandaloneFlag)
        {
            yield return StartCoroutine(MBossAnimation.Init(PuzzleStage.Self.mStage.DataAy[mStage.mRound][0].ID, 0));
        }
        else
        {
            TFileDMMonsterDataC aDMMonData = TFileDMMon.Self.mDMMon.FindData(GMsgWar.mData.DataAy[mStage.mRound].DataAy[0].ID);
            yield return StartCoroutine(MBossAnimation.Init(aDMMonData.MDataAy[0].MID, aDMMonData.MDataAy[0].WID));
        }
        yield return StartCoroutine(MBossAnimation.Free());
        yield return Resources.UnloadUnusedAssets();

        // This coroutine is started on mMusic, so its lifetime follows that component rather than
        // this one.
        mMusic.StartCoroutine(mMusic.PlayBackFormBundle(mBossSoundStr[1]));
        StartCoroutine(SetAutoFightingPlaneVisible(mPvEAutoPlaying));
        mState = eState.StageLoad;
        Time.timeScale = mTempTimeScale;
    }

    /// <summary>
    /// Flickers the board and, in auto play, picks a win animation for the avatar by body type. It
    /// then awaits the clear animation and the asset unload and sets mState to Prize. Because the
    /// upper bound is exclusive, the random index runs from 0 to Length - 2 of the win array.
    /// </summary>
    private IEnumerator DoShowEnding()
    {
        mState = eState.ShowEnding;
        StartCoroutine(FlickerEle());
        if (mPvEAutoPlaying)
        {
            if (mAutoAvatar.mBodyType == "SC")
            {
                StartCoroutine(mAutoAvatar.PlayAnim(eSangoAnim.Playertouch));
            }

            int aIdx;
            if (mAutoAvatar.mBodyType == "MG" || mAutoAvatar.mBodyType == "LG")
            {
                aIdx = UnityEngine.Random.Range(0, mAnimGWinAy.Length - 1);
                StartCoroutine(mAutoAvatar.PlayAnim(mAnimGWinAy[aIdx]));
            }
            if (mAutoAvatar.mBodyType == "MB" || mAutoAvatar.mBodyType == "LB")
            {
                aIdx = UnityEngine.Random.Range(0, mAnimBWinAy.Length - 1);
                StartCoroutine(mAutoAvatar.PlayAnim(mAnimBWinAy[aIdx]));
            }
        }
        yield return StartCoroutine(MClearMission.Init());
        yield return StartCoroutine(MClearMission.Free());
        yield return Resources.UnloadUnusedAssets();
        mState = eState.Prize;
    }

    /// <summary>
    /// mState is none while the game-over animation runs and becomes Quit once its assets are
    /// freed.
    /// </summary>
    private IEnumerator DoShowDead()
    {
        mState = eState.none;
        yield return StartCoroutine(MGameOverAnim.Init());
        yield return StartCoroutine(MGameOverAnim.Free());
        yield return Resources.UnloadUnusedAssets();
        mState = eState.Quit;
    }

    /// <summary>
    /// Fades cover plane iIdx from transparent black to alpha CoverAlpha, on a 0 to 255 scale, over
    /// 0.2 s. An already active plane is left untouched, so several calls in one round produce a
    /// single fade.
    /// </summary>
    private IEnumerator CoverPanelAppear(int iIdx)
    {
        if (mCoverPlane[iIdx].gameObject.activeSelf)
            yield break;
        mCoverPlane[iIdx].gameObject.SetActive(true);
        Color aC = new Color(0, 0, 0, 0);
        foreach (int aAlpha in FunMono.Line(0, PuzzleConst.CoverAlpha, 0.2f))
        {
            aC.a = aAlpha / 255.0F;
            mCoverPlane[iIdx].color = aC;
            yield return true;
        }
    }
}
