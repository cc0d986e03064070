/*
 * Builds and runs the two-sided board used in PvP and siege-PvE mode. The Btn half (columns 0–2,
 * mPetBtn) and the Up half (columns 3–5, mEnemy) each draw rows of elements from a pool generated
 * from a formation's per-element count table. PvPPoolInit creates both pools and drops the first
 * rows in, and AddPvPBtnEle/AddPvPUpEle later refill empty rows until a pool runs out. A turn goes
 * DeterminePvP, PvPDispei, PvPDownElement, DoPvPDownElement, then DoPvPBtnAtk, sharing mElement,
 * mIndexMap (255 marks a cell with no sprite), mComboResult and mReserveLen. The current mode
 * decides whether mPvPState or mSiegePvEState advances at each step.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;


public partial class Puzzle : MonoBehaviour
{
    //******************** Function ********************
    private byte[,] GenPool(byte[] GenEleTable)
    {
        //------ 確認此生成表一共有多少元素 ------
        int aElemCount = 0;
        // Counts only the table entries from Wood upward; slots below Wood are ignored. For
        // example, counts Wood=2 and Wood+1=1 give aElemCount = 3.
        for (int i = (int)ePuzzleElement.Wood; i < GenEleTable.Length; i++)
        {
            aElemCount += GenEleTable[i];
        }
        //------ 由元素數量得知需要多少棋盤元素池 ------
        int aPoolCol = (int)Mathf.FloorToInt(aElemCount / PuzzleConst.MaxPvPPoolCol);
        // Rounds the row count up, so a partial last row still gets space. With 7 elements and 3
        // pool columns, 7 / 3 = 2 plus one for the remainder gives 3 rows.
        if (aElemCount % PuzzleConst.MaxPvPPoolCol != 0)
        {
            aPoolCol++;
        }
        //------ 實際生成元素池 ------
        byte[,] aPool = new byte[PuzzleConst.MaxPvPPoolCol, aPoolCol];

        //隨機下落------------
        byte[] aForRandEleData = new byte[aElemCount];
        int aIdx = 0;
        // Expands the count table into a flat list holding one entry per element. Counts Wood=2
        // and Wood+1=1 give [Wood, Wood, Wood+1].
        for (int i = (int)ePuzzleElement.Wood; i < GenEleTable.Length; i++)
        {
            for (int j = 1; j <= GenEleTable[i]; j++)
            {
                aForRandEleData[aIdx++] = (byte)i;
            }
        }

        int aCol = 0;
        int aRow = aPool.GetLength(1) - 1;
        int aRandIdx = 0;
        // Runs a draw without replacement. Each step picks a random live slot in [0, i], writes it
        // to the pool, then copies the last live entry (index i) into the picked slot so that it
        // can still be drawn.
        for (int i = aForRandEleData.Length - 1; i >= 0; i--)
        {
            // When only one entry is left, there is nothing to choose, so slot 0 is taken
            // directly.
            if (i != 0)
            {
                aRandIdx = GRandSeed.Range(0, i + 1);
            }
            else
            {
                aRandIdx = 0;
            }
            // Rand and BigRand placeholders are resolved here into concrete codes from the two
            // GRandSeed ranges. Any other code is stored as it is.
            if (aForRandEleData[aRandIdx] == (int)ePuzzleElement.Rand)
            {
                aPool[aCol, aRow] = (byte)GRandSeed.Range(1, 7);
            }
            else if (aForRandEleData[aRandIdx] == (int)ePuzzleElement.BigRand)
            {
                aPool[aCol, aRow] = (byte)GRandSeed.Range(17, 23);
            }
            else
            {
                aPool[aCol, aRow] = aForRandEleData[aRandIdx];
            }
            if (aRandIdx != i)
            {
                aForRandEleData[aRandIdx] = aForRandEleData[i];
            }
            aCol++;
            // The pool fills left to right starting from the last row. When the count isn't a
            // multiple of the column width, the zero entries left over end up in the lowest-index
            // row.
            if (aCol >= PuzzleConst.MaxPvPPoolCol)
            {
                aCol = 0;
                aRow--;
            }
        }
        return aPool;
    }
    /// <summary>
    /// Copies the row at mBtnPoolTakeIdx into a new array of pool width, then moves the index one
    /// row down. It returns false without touching aPoolData once the index has reached -1, so
    /// callers stop refilling once every row has been taken.
    /// </summary>
    private bool TakeBtnPool(ref byte[] aPoolData)
    {
        if (mBtnPoolTakeIdx == -1)
        {
            return false;
        }
        aPoolData = new byte[PuzzleConst.MaxPvPPoolCol];
        for (int i = 0; i < PuzzleConst.MaxPvPPoolCol; i++)
        {
            aPoolData[i] = mBtnElePool[i, mBtnPoolTakeIdx];
        }
        mBtnPoolTakeIdx--;
        return true;
    }
    /// <summary>
    /// Same take-and-decrement as TakeBtnPool, but reads mUpElePool through mUpPoolTakeIdx. The two
    /// sides consume their pools independently.
    /// </summary>
    private bool TakeUpPool(ref byte[] aPoolData)
    {
        if (mUpPoolTakeIdx == -1)
        {
            return false;
        }
        aPoolData = new byte[PuzzleConst.MaxPvPPoolCol];
        for (int i = 0; i < PuzzleConst.MaxPvPPoolCol; i++)
        {
            aPoolData[i] = mUpElePool[i, mUpPoolTakeIdx];
        }
        mUpPoolTakeIdx--;
        return true;
    }
    /// <summary>
    /// When IsFileLog is set, writes both pools row by row through AddFileLog. Each nonzero entry
    /// is printed as its element name right-aligned in 8 characters, and zero entries are skipped.
    /// Row 0, the row taken last, is printed first.
    /// </summary>
    private void FilePoolLog()
    {
        if (IsFileLog == false)
        {
            return;
        }
        List<string> aFileList = new List<string>();
        aFileList.Add("BtnElePool");
        for (int j = 0; j < mBtnElePool.GetLength(1); j++)
        {
            string aRowStr = string.Empty;
            for (int i = 0; i < mBtnElePool.GetLength(0); i++)
            {
                if (mBtnElePool[i, j] != 0)
                {
                    aRowStr += ((ePuzzleElement)mBtnElePool[i, j]).ToString().PadLeft(8);
                }
            }
            aFileList.Add(aRowStr);
        }

        aFileList.Add("UpElePool");
        for (int j = 0; j < mUpElePool.GetLength(1); j++)
        {
            string aRowStr = string.Empty;
            for (int i = 0; i < mUpElePool.GetLength(0); i++)
            {
                if (mUpElePool[i, j] != 0)
                {
                    aRowStr += ((ePuzzleElement)mUpElePool[i, j]).ToString().PadLeft(8);
                }
            }
            aFileList.Add(aRowStr);
        }

        AddFileLog(aFileList.ToArray());
        aFileList.Clear();
        aFileList = null;
    }
    public IEnumerator PvPPoolInit()
    {
        // Marks the pool as initialising for the active mode. Any other mode only logs and still
        // runs the setup below.
        switch (MMapChanSys.Self.mMode)
        {
            case ePuzzleMode.SiegePvE:
                mSiegePvEState = eSiegePvEState.PoolInit;
                break;
            case ePuzzleMode.PvP:
                mPvPState = ePvPState.PoolInit;
                break;
            default:
                Debug.Log("PvPPoolInit Error");
                break;
        }

        // ----- 取棋盤池 ------
        byte[] aPoolData = null;
        mBtnElePool = GenPool(mBtnGenEle);
        // The take index starts at the last pool row, the row GenPool fills first.
        mBtnPoolTakeIdx = (byte)mBtnElePool.GetLength(1);
        mBtnPoolTakeIdx--;
        mUpElePool = GenPool(mUpGenEle);
        mUpPoolTakeIdx = (byte)mUpElePool.GetLength(1);
        mUpPoolTakeIdx--;

        //----- 畫面初始化 -------
        Array.Clear(mElement, 0, mElement.Length);
        // Takes pool rows into board rows i + 5 from the highest down, stopping early if the pool
        // has fewer rows. Only the first three entries of each pool row are used. The Up half
        // below does the same into columns 3–5.
        for (int i = PuzzleConst.MaxRow - 1; i >= 0; i--)
        {
            if (TakeBtnPool(ref aPoolData) == false)
            {
                break;
            }
            for (int j = 0; j <= 2; j++)
            {
                mElement[j, i + 5] = (ePuzzleElement)aPoolData[j];
            }
        }
        for (int i = PuzzleConst.MaxRow - 1; i >= 0; i--)
        {
            if (TakeUpPool(ref aPoolData) == false)
            {
                break;
            }

            for (int j = 0; j <= 2; j++)
            {
                mElement[j + 3, i + 5] = (ePuzzleElement)aPoolData[j];
            }
        }
        // Each sprite is placed 5 rows above its cell by temporarily shifting mRange.mRow, then
        // restored and animated down to its true row. This makes the starting board appear to fall
        // in.
        foreach (PuzzleElement aEle in mEleSprite)
        {
            aEle.UpdateElement();
            aEle.mRange.mRow -= 5;
            aEle.UpdatePos();
            aEle.mRange.mRow += 5;
            StartCoroutine(aEle.MoveCorrectPos(mElementDownTime));
        }
        // Waits for the fall to finish before logging the pools and handing control to the
        // BtnSkill state.
        yield return new WaitForSeconds(mElementDownTime);
        FilePoolLog();
        switch (MMapChanSys.Self.mMode)
        {
            case ePuzzleMode.SiegePvE:
                mSiegePvEState = eSiegePvEState.BtnSkill;
                break;
            case ePuzzleMode.PvP:
                mPvPState = ePvPState.BtnSkill;
                break;
            default:
                Debug.Log("PvPPoolInit Error");
                break;
        }
    }
    /// <summary>
    /// Resolves the generation table for the Btn side from the monster at mPvPFormationIdx. The
    /// level passed on is 1 + mStrengLv, plus 2 for a flash card: mStrengLv 3 with a flash card
    /// gives 6. The formation's attack and heal tactics are then copied to every pet button, not
    /// only the selected one.
    /// </summary>
    private void GetBtnPool()
    {
        TFileMonsterDataC aMonData = TFileMonster.Self.mMonster.FindData(mPetBtn[mPvPFormationIdx].mNpcID);
        byte aStrengLvAdd = 1;
        aStrengLvAdd += mPetBtn[mPvPFormationIdx].mStrengLv;
        if (mPetBtn[mPvPFormationIdx].mFlashCard)
        {
            aStrengLvAdd += 2;
        }
        byte[] aGenEle = TFileFormation.Self.GetFmtLvDataAry(aMonData.FMT, aStrengLvAdd);
        mBtnGenEle = aGenEle;

        TFileFormationDataC aFmt = TFileFormation.Self.mFormation.FindData(aMonData.FMT);
        foreach (PuzzlePetBtn aPet in mPetBtn)
        {
            aPet.mAtkTactic = (ePuzzleAtkTactic)aFmt.ATC;
            aPet.mHealTactic = (ePuzzleHealTactic)aFmt.HTC;
        }
    }
    /// <summary>
    /// Takes the Up side's table from PuzzleStage's PvP formation and level, and copies that
    /// formation's tactics onto every enemy.
    /// </summary>
    private void GetUpPool()
    {
        byte[] aGenEle = TFileFormation.Self.GetFmtLvDataAry(PuzzleStage.Self.mPvPFmt, PuzzleStage.Self.mPvPFmtLv);
        mUpGenEle = aGenEle;

        TFileFormationDataC aFmt = TFileFormation.Self.mFormation.FindData(PuzzleStage.Self.mPvPFmt);
        foreach (PuzzleEnemy aEne in mEnemy)
        {
            aEne.mAtkTactic = (ePuzzleAtkTactic)aFmt.ATC;
            aEne.mHealTactic = (ePuzzleHealTactic)aFmt.HTC;
        }
    }
    /// <summary>
    /// Preview for the Btn half: rebuilds mBtnGenEle, lays out the unshuffled demo pool, and drops
    /// it in. Nothing is taken from mBtnElePool. It does nothing while no formation slot is
    /// selected (index -1).
    /// </summary>
    private IEnumerator DownBtnDemoPool()
    {
        if (mPvPFormationIdx == -1)
        {
            yield break;
        }
        GetBtnPool();
        //------ 更新棋盤池 ------
        byte[,] aPool = GenDemoPool(mBtnGenEle);
        ClearPvPBtnEle();
        // Pool rows are copied from the last one upward into board rows from MaxRow+4 down. The
        // loop stops once pool rows run out, so a short pool leaves the upper rows as cleared.
        int aPoolRowIdx = aPool.GetLength(1) - 1;
        for (int i = PuzzleConst.MaxRow - 1; i >= 0; i--)
        {
            mElement[0, i + 5] = (ePuzzleElement)aPool[0, aPoolRowIdx];
            mElement[1, i + 5] = (ePuzzleElement)aPool[1, aPoolRowIdx];
            mElement[2, i + 5] = (ePuzzleElement)aPool[2, aPoolRowIdx];
            aPoolRowIdx--;
            if (aPoolRowIdx < 0)
            {
                break;
            }
        }
        // Animates every cell in columns 0–2, found through mIndexMap, from 5 rows above into
        // place, the same effect PvPPoolInit uses.
        for (int i = PuzzleConst.MaxRow - 1; i >= 0; i--)
        {
            for (int j = 0; j <= 2; j++)
            {
                PuzzleElement aEle = mEleSprite[mIndexMap[j, i + 5]];
                aEle.UpdateElement();
                aEle.mRange.mRow -= 5;
                aEle.UpdatePos();
                aEle.mRange.mRow += 5;
                StartCoroutine(aEle.MoveCorrectPos(mElementDownTime));
            }
        }
        yield return new WaitForSeconds(mElementDownTime);
    }
    /// <summary>
    /// Preview for the Up half, mirroring DownBtnDemoPool on columns 3–5 with mUpGenEle. There is
    /// no formation-index guard.
    /// </summary>
    private IEnumerator DownUpDemoPool()
    {
        GetUpPool();
        //------ 更新棋盤池 ------
        byte[,] aPool = GenDemoPool(mUpGenEle);
        ClearPvPUpEle();
        int aPoolRowIdx = aPool.GetLength(1) - 1;
        for (int i = PuzzleConst.MaxRow - 1; i >= 0; i--)
        {
            mElement[3, i + 5] = (ePuzzleElement)aPool[0, aPoolRowIdx];
            mElement[4, i + 5] = (ePuzzleElement)aPool[1, aPoolRowIdx];
            mElement[5, i + 5] = (ePuzzleElement)aPool[2, aPoolRowIdx];
            aPoolRowIdx--;
            if (aPoolRowIdx < 0)
            {
                break;
            }
        }
        for (int i = PuzzleConst.MaxRow - 1; i >= 0; i--)
        {
            for (int j = 0; j <= 2; j++)
            {
                PuzzleElement aEle = mEleSprite[mIndexMap[j + 3, i + 5]];
                aEle.UpdateElement();
                aEle.mRange.mRow -= 5;
                aEle.UpdatePos();
                aEle.mRange.mRow += 5;
                StartCoroutine(aEle.MoveCorrectPos(mElementDownTime));
            }
        }
        yield return new WaitForSeconds(mElementDownTime);
    }
    /// <summary>
    /// Sets columns 0–2 of rows 5 through MaxRow+3 to None before a demo pool is written over them.
    /// </summary>
    private void ClearPvPBtnEle()
    {
        //------- 初始化畫面 -------
        for (int i = 0; i < PuzzleConst.MaxRow - 1; i++)
        {
            mElement[0, i + 5] = ePuzzleElement.None;
            mElement[1, i + 5] = ePuzzleElement.None;
            mElement[2, i + 5] = ePuzzleElement.None;
        }
    }
    /// <summary>
    /// Same clearing as ClearPvPBtnEle for columns 3–5.
    /// </summary>
    private void ClearPvPUpEle()
    {
        //------- 初始化畫面 -------
        for (int i = 0; i < PuzzleConst.MaxRow - 1; i++)
        {
            mElement[3, i + 5] = ePuzzleElement.None;
            mElement[4, i + 5] = ePuzzleElement.None;
            mElement[5, i + 5] = ePuzzleElement.None;
        }
    }
    /// <summary>
    /// Sizes the pool the same way as GenPool but places elements in a fixed order with no random
    /// draw. Rand and BigRand codes are stored unresolved.
    /// </summary>
    private byte[,] GenDemoPool(byte[] GenEleTable)
    {
        //------ 確認此生成表一共有多少元素 ------
        int aElemCount = 0;
        for (int i = (int)ePuzzleElement.Wood; i < GenEleTable.Length; i++)
        {
            aElemCount += GenEleTable[i];
        }
        //------ 由元素數量得知需要多少棋盤元素池 ------
        int aPoolCol = (int)Mathf.FloorToInt(aElemCount / PuzzleConst.MaxPvPPoolCol);
        if (aElemCount % PuzzleConst.MaxPvPPoolCol != 0)
        {
            aPoolCol++;
        }
        //------ 實際生成元素池 ------
        byte[,] aPool = new byte[PuzzleConst.MaxPvPPoolCol, aPoolCol];
        // With no elements, returns a single all-zero row rather than a zero-row array, so the
        // demo copy loops still have a row to read.
        if (aElemCount == 0)
        {
            return new byte[PuzzleConst.MaxPvPPoolCol, 1];
        }

        byte[] aForRandEleData = new byte[aElemCount];
        int aIdx = 0;
        // Lists element codes from the highest index down. Reading that list back from its end, as
        // the loop below does, places them in ascending order from the last row's first column.
        // Counts Wood=2 and Wood+1=1 give the last row Wood, Wood, Wood+1.
        for (int i = GenEleTable.Length - 1; i >= (int)ePuzzleElement.Wood; i--)
        {
            for (int j = 1; j <= GenEleTable[i]; j++)
            {
                aForRandEleData[aIdx++] = (byte)i;
            }
        }
        int aCol = 0;
        int aRow = aPool.GetLength(1) - 1;
        for (int i = aForRandEleData.Length - 1; i >= 0; i--)
        {
            aPool[aCol, aRow] = aForRandEleData[i];
            aCol++;
            if (aCol >= PuzzleConst.MaxPvPPoolCol)
            {
                aCol = 0;
                aRow--;
            }
        }
        return aPool;
    }
    /// <summary>
    /// Refills the Btn half: each pass finds the highest-index row whose three cells are all None
    /// and fills it from the next pool row. It stops when no empty row is left or the pool is
    /// exhausted, and makes at most MaxRow passes.
    /// </summary>
    public void AddPvPBtnEle()
    {
        //------- 由上往下搜尋可塞入元素的區域 -------
        byte[] aPoolData = null;
        for (int i = PuzzleConst.MaxRow - 1; i >= 0; i--)
        {
            int aAddRow = FindPvPBtnEmptyRow();
            if (aAddRow == -1)
            {
                break;
            }
            //------ 取棋盤池 ------
            if (TakeBtnPool(ref aPoolData) == false)
            {
                break;
            }
            for (int j = 0; j <= 2; j++)
            {
                mElement[j, aAddRow] = (ePuzzleElement)aPoolData[j];
            }
        }
    }
    /// <summary>
    /// Refills the Up half in the same way, using FindPvPUpEmptyRow and TakeUpPool on columns 3–5.
    /// </summary>
    public void AddPvPUpEle()
    {
        //------- 由上往下搜尋可塞入元素的區域 -------
        byte[] aPoolData = null;
        for (int i = PuzzleConst.MaxRow - 1; i >= 0; i--)
        {
            int aAddRow = FindPvPUpEmptyRow();
            if (aAddRow == -1)
            {
                break;
            }
            //------ 取棋盤池 ------
            if (TakeUpPool(ref aPoolData) == false)
            {
                break;
            }
            for (int j = 0; j <= 2; j++)
            {
                mElement[j + 3, aAddRow] = (ePuzzleElement)aPoolData[j];
            }
        }
    }
    /// <summary>
    /// Returns true only when every column of rows MaxRow to 2*MaxRow-1 holds None. Rows below
    /// MaxRow are not checked.
    /// </summary>
    public bool IsAllEleEmpty()
    {
        for (int i = 0; i < PuzzleConst.MaxCol; i++)
        {
            for (int j = PuzzleConst.MaxRow * 2 - 1; j >= PuzzleConst.MaxRow; j--)
            {
                if (mElement[i, j] != ePuzzleElement.None)
                {
                    return false;
                }
            }
        }
        return true;
    }
    /// <summary>
    /// Marks the acting side's bottom row (index 2*MaxRow-1, since aRow is 1) for clearing and
    /// shows that side's cover panel while hiding the other one.
    /// </summary>
    public void DeterminePvP(bool iIsBtn)
    {
        int i, j;

        // Only the first MaxCol*MaxRow*2 entries of mComboResult are cleared. Every cell outside
        // the marked row must stay zero so that PvPDispei skips it.
        Array.Clear(mPvPEleResult, 0, mPvPEleResult.Length);
        Array.Clear(mComboResult, 0, PuzzleConst.MaxCol * PuzzleConst.MaxRow * 2);
        int aRow = 1;
        int aS, aE;
        // Per-call tally used to spot the first cell of each element in the row.
        byte[] mPvPEleCombo = new byte[mPvPEleResult.Length + 1];
        if (iIsBtn)
        {
            aS = 0;
            aE = 2;
            StartCoroutine(CoverPanelAppear((int)eCoverEmunies.BtnEmunies));
            StartCoroutine(CoverPanelDisappear((int)eCoverEmunies.UpEmunies));
        }
        else
        {
            aS = 3;
            aE = 5;
            StartCoroutine(CoverPanelAppear((int)eCoverEmunies.UpEmunies));
            StartCoroutine(CoverPanelDisappear((int)eCoverEmunies.BtnEmunies));
        }
        for (j = PuzzleConst.MaxRow * 2 - 1; j > PuzzleConst.MaxRow * 2 - 1 - aRow; j--)
        {
            for (i = aS; i <= aE; i++)
            {
                mPvPEleResult[(int)mElement[i, j]]++;
            }
        }
        // The first cell of each element in the row gets 128, and later repeats get their own
        // element code, so every examined cell ends up nonzero. For a row of Wood, Wood, Fire the
        // values are 128, Wood, 128.
        for (j = PuzzleConst.MaxRow * 2 - 1; j > PuzzleConst.MaxRow * 2 - 1 - aRow; j--)
        {
            for (i = aS; i <= aE; i++)
            {
                mPvPEleCombo[(int)mElement[i, j]]++;
                if (mPvPEleCombo[(int)mElement[i, j]] == 1)
                {
                    mComboResult[i, j] = 128;
                }
                else
                {
                    mComboResult[i, j] = (byte)mElement[i, j];
                }
            }
        }
    }
    // --- PvP 消除 ---
    public IEnumerator PvPDispei(bool iIsBtn)
    {
        // mReserveLen counts, per column, how many sprites this call parks above the board.
        // PvPDownElement reads it later.
        Array.Clear(mReserveLen, 0, mReserveLen.Length);

        int[] aUseEle = new int[11];
        // Heart is always treated as usable, so heart cells are always cleared with effects in the
        // second pass.
        aUseEle[(int)ePuzzleElement.Heart]++;

        if (iIsBtn)
        {
            StartCoroutine(mPvPBtnLeader.PlayAnim(eSangoAnim.Ready));
            StartCoroutine(mPvPUpLeader.PlayAnim(eSangoAnim.Def));
            // Builds the set of elements the acting side can use from its living units' main
            // element, sub element and camp element (when the camp maps to one).
            for (int i = 0; i < mPetBtn.Length; i++)
            {
                if (((PuzzlePvPPet)mPetBtn[i]).mHp > 0)
                {
                    aUseEle[(int)mPetBtn[i].mElement]++;
                    aUseEle[(int)mPetBtn[i].mSubElement]++;
                    if (PuzzleConst.ToEPuzzleElement(mPetBtn[i].mCamp) != ePuzzleElement.None)
                    {
                        aUseEle[(int)PuzzleConst.ToEPuzzleElement(mPetBtn[i].mCamp)]++;
                    }
                }
            }
        }
        else
        {
            StartCoroutine(mPvPUpLeader.PlayAnim(eSangoAnim.Ready));
            StartCoroutine(mPvPBtnLeader.PlayAnim(eSangoAnim.Def));
            for (int i = 0; i < PuzzleConst.MaxEmeny; i++)
            {
                if (mEnemy[i].mHp > 0)
                {
                    aUseEle[(int)mEnemy[i].mElement]++;
                    aUseEle[(int)mEnemy[i].mSubElement]++;
                    if (PuzzleConst.ToEPuzzleElement(mEnemy[i].mCamp) != ePuzzleElement.None)
                    {
                        aUseEle[(int)PuzzleConst.ToEPuzzleElement(mEnemy[i].mCamp)]++;
                    }
                }
            }
        }

        int aDispeiCnt0 = 0;
        // First pass over the five highest-index rows: marked cells whose base element no living
        // unit uses vanish without a combo text or particles.
        for (int j = PuzzleConst.MaxRow * 2 - 1; j > PuzzleConst.MaxRow * 2 - 1 - 5; j--)
        {
            for (int i = 0; i < PuzzleConst.MaxCol; i++)
            {
                if (mIndexMap[i, j] != 255 &&
                    mElement[i, j] != ePuzzleElement.None &&
                    mComboResult[i, j] != 0 &&
                    aUseEle[(int)PuzzleConst.ToOrigElement(mElement[i, j])] == 0)
                {
                    PuzzleElement aElementBtn = mEleSprite[mIndexMap[i, j]];
                    StartCoroutine(aElementBtn.GoScaleDisapper());
                    mReserveLen[i]++;
                    // Parked sprites go to rows MaxRow-1, MaxRow-2 and so on in order of removal.
                    // These rows sit below the range IsAllEleEmpty checks, and PvPDownElement
                    // later pulls them back into the board.
                    int aRow = PuzzleConst.MaxRow - mReserveLen[i];
                    mElement[i, j] = ePuzzleElement.None;
                    aElementBtn.MoveRange(i, aRow);

                    aDispeiCnt0++;
                }
            }
        }
        // Waits only when something was removed, so a pass with no hits costs no time.
        if (aDispeiCnt0 != 0)
        {
            yield return new WaitForSeconds(mElementDisappearTime + 0.200f);
        }

        int aDispeiCnt = 0;
        // Second pass: marked cells with a usable element get a combo text carrying their
        // mComboResult value and a particle burst for their base element. They are then parked
        // like the first pass.
        for (int j = PuzzleConst.MaxRow * 2 - 1; j > PuzzleConst.MaxRow * 2 - 1 - 5; j--)
        {
            for (int i = 0; i < PuzzleConst.MaxCol; i++)
            {
                if (mIndexMap[i, j] != 255 &&
                    mElement[i, j] != ePuzzleElement.None &&
                    mComboResult[i, j] != 0 &&
                    aUseEle[(int)PuzzleConst.ToOrigElement(mElement[i, j])] != 0)
                {
                    PuzzleElement aElementBtn = mEleSprite[mIndexMap[i, j]];
                    {
                        // Combo texts are handed out in removal order through aDispeiCnt, so
                        // mComboText must have at least as many entries as cells removed here.
                        mComboText[aDispeiCnt].transform.localPosition = aElementBtn.transform.localPosition + new Vector3(0, 0, -5.100f);
                        mComboText[aDispeiCnt].mComboCnt = mComboResult[i, j];
                        StartCoroutine(mComboText[aDispeiCnt].GoAppear(aElementBtn.mElement));

                        mClearP[(int)PuzzleConst.ToOrigElement(aElementBtn.mElement) - (int)ePuzzleElement.Wood].transform.position = aElementBtn.transform.position + new Vector3(0, 0, -1.000f);
                        mClearP[(int)PuzzleConst.ToOrigElement(aElementBtn.mElement) - (int)ePuzzleElement.Wood].Emit();
                    }
                    StartCoroutine(aElementBtn.GoDisappear());
                    mReserveLen[i]++;
                    int aRow = PuzzleConst.MaxRow - mReserveLen[i];
                    mElement[i, j] = ePuzzleElement.None;
                    aElementBtn.MoveRange(i, aRow);

                    aDispeiCnt++;
                }
            }
        }
        if (aDispeiCnt != 0)
        {
            yield return new WaitForSeconds(mElementDisappearTime + 0.200f);
        }

        int aAtkCnt = 0;
        // Attack combos are played one at a time: each starts the side's jump attack, a random
        // combo sound and the text's exit, then waits before the next.
        foreach (PuzzleCombo aPuzzleCombo in mComboText)
        {
            if (aPuzzleCombo.gameObject.activeSelf && aPuzzleCombo.mElement != ePuzzleElement.Heart && aPuzzleCombo.mElement != ePuzzleElement.BigHeart)
            {
                if (iIsBtn)
                {
                    StartCoroutine(PvPBtnJumpAtk(aPuzzleCombo));
                }
                else
                {
                    StartCoroutine(PvPUpJumpAtk(aPuzzleCombo));
                }
                StartCoroutine(mMusic.PlayEffFormStream(mPvEComboSoundStr[UnityEngine.Random.Range(0, mPvEComboSoundStr.Length)], 0.700f));
                StartCoroutine(aPuzzleCombo.GoDisappear());
                yield return new WaitForSeconds(mElementDisappearTime + 0.100f);
                aAtkCnt++;
            }
        }

        // Counts the active heart-based combos first, so the loop below knows which one is last.
        int aHealCnt = 0;
        foreach (PuzzleCombo aPuzzleCombo in mComboText)
        {
            if (aPuzzleCombo.gameObject.activeSelf && PuzzleConst.ToOrigElement(aPuzzleCombo.mElement) == ePuzzleElement.Heart)
            {
                aHealCnt++;
            }
        }
        sAddEleData aHeartCnt = new sAddEleData();
        foreach (PuzzleCombo aPuzzleCombo in mComboText)
        {
            if (aPuzzleCombo.gameObject.activeSelf && PuzzleConst.ToOrigElement(aPuzzleCombo.mElement) == ePuzzleElement.Heart)
            {
                StartCoroutine(mMusic.PlayEffFormStream(mPvEComboSoundStr[UnityEngine.Random.Range(0, mPvEComboSoundStr.Length)], 0.700f));
                StartCoroutine(aPuzzleCombo.GoDisappear());
                if (aPuzzleCombo.mElement == ePuzzleElement.Heart)
                {
                    aHeartCnt.mEle++;
                }
                else
                {
                    aHeartCnt.mBigEle++;
                }
                // Heal runs only once, at the last heart combo, with the totals gathered so far.
                // Two Heart and one BigHeart combos reach 3 on the third and call the heal with
                // mEle 2 and mBigEle 1.
                if (aHealCnt == aHeartCnt.mEle + aHeartCnt.mBigEle)
                {
                    if (iIsBtn)
                    {
                        yield return StartCoroutine(PvPBtnJumpHeal(aPuzzleCombo, aHeartCnt));
                    }
                    else
                    {
                        yield return StartCoroutine(PvPUpJumpHeal(aPuzzleCombo, aHeartCnt));
                    }
                }
            }
        }

        // The Down state is set only after all attacks and the heal have been started. Any mode
        // other than SiegePvE or PvP leaves both states unchanged.
        if (MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE)
        {
            if (iIsBtn)
            {
                mSiegePvEState = eSiegePvEState.BtnDown;
            }
            else
            {
                mSiegePvEState = eSiegePvEState.UpDown;
            }
        }
        if (MMapChanSys.Self.mMode == ePuzzleMode.PvP)
        {
            if (iIsBtn)
            {
                mPvPState = ePvPState.BtnDown;
            }
            else
            {
                mPvPState = ePvPState.UpDown;
            }
        }
    }
    /// <summary>
    /// Sends attack light i from the combo text to each living pet whose main element, sub element
    /// or camp element matches the combo's base element.
    /// </summary>
    public IEnumerator PvPBtnJumpAtk(PuzzleCombo iCombo)
    {
        ePuzzleElement aEle = iCombo.mElement;
        for (int i = 0; i < mPetBtn.Length; i++)
        {
            if (mPetBtn[i].mHp > 0)
            {
                if (mPetBtn[i].mElement == PuzzleConst.ToOrigElement(aEle) ||
                    mPetBtn[i].mSubElement == PuzzleConst.ToOrigElement(aEle) ||
                    PuzzleConst.ToEPuzzleElement(mPetBtn[i].mCamp) == PuzzleConst.ToOrigElement(aEle))
                {
                    mAtkLight[i].mElement = ePuzzleElement.None;
                    StartCoroutine(mAtkLight[i].DoJumpMove(iCombo.transform.position, mPetBtn[i].mPosition(), mAtkLightTime));
                }
            }
        }
        // After the lights land, the combo's element is passed to every living pet's AddMainEle
        // and AddSubEle, whether or not a light was sent to it.
        yield return new WaitForSeconds(mAtkLightTime);
        for (int i = 0; i < mPetBtn.Length; i++)
        {
            if (((PuzzlePvPPet)mPetBtn[i]).mHp > 0)
            {
                mPetBtn[i].AddMainEle(aEle);
                mPetBtn[i].AddSubEle(aEle);
            }
        }
    }
    /// <summary>
    /// Enemy version of PvPBtnJumpAtk over MaxEmeny slots. A light is sent when an enemy's main
    /// element or camp element matches the combo's base element; the sub element is not checked for
    /// the light.
    /// </summary>
    public IEnumerator PvPUpJumpAtk(PuzzleCombo iCombo)
    {
        ePuzzleElement aEle = iCombo.mElement;
        for (int i = 0; i < PuzzleConst.MaxEmeny; i++)
        {
            if (mEnemy[i].mHp > 0)
            {
                if (mEnemy[i].mElement == PuzzleConst.ToOrigElement(aEle) ||
                    PuzzleConst.ToEPuzzleElement(mEnemy[i].mCamp) == PuzzleConst.ToOrigElement(aEle))
                {
                    mAtkLight[i].mElement = ePuzzleElement.None;
                    StartCoroutine(mAtkLight[i].DoJumpMove(iCombo.transform.position, mEnemy[i].mPosition(), mAtkLightTime));
                }
            }
        }
        yield return new WaitForSeconds(mAtkLightTime);
        for (int i = 0; i < PuzzleConst.MaxEmeny; i++)
        {
            if (mEnemy[i].mHp > 0)
            {
                mEnemy[i].AddMainEle(aEle);
                mEnemy[i].AddSubEle(aEle);
            }
        }
    }

    /// <summary>
    /// Gets per-pet heal amounts from GetPvPHealEleData and stops at once if no pet gets a positive
    /// amount. Otherwise it flies lights to the healed pets, plays their heals and waits
    /// mBloodMoveTime so the bars can move.
    /// </summary>
    public IEnumerator PvPBtnJumpHeal(PuzzleCombo iCombo, sAddEleData iEleCnt)
    {
        TAtkData aData = GetPvPHealEleData(mPetBtn, iEleCnt);
        bool aFound = false;
        for (int i = 0; i < mPetBtn.Length; i++)
        {
            if (aData.AtkAfter[i] > 0)
            {
                aFound = true;
                break;
            }
        }
        if (aFound == false)
        {
            yield break;
        }
        for (int i = 0; i < mPetBtn.Length; i++)
        {
            if (aData.AtkAfter[i] > 0)
            {
                mAtkLight[i].mElement = ePuzzleElement.None;
                StartCoroutine(mAtkLight[i].DoJumpMove(iCombo.transform.position, mPetBtn[i].mPosition(), mAtkLightTime));
            }
        }
        yield return new WaitForSeconds(mAtkLightTime);
        for (int i = 0; i < mPetBtn.Length; i++)
        {
            if (aData.AtkAfter[i] > 0)
            {
                StartCoroutine(((PuzzlePvPPet)mPetBtn[i]).PlayHeal(aData.AtkAfter[i]));
            }
        }
        yield return new WaitForSeconds(mBloodMoveTime);
    }
    /// <summary>
    /// Enemy version of PvPBtnJumpHeal. The slot loops are bounded by mPetBtn.Length while reading
    /// mEnemy and the heal results.
    /// </summary>
    public IEnumerator PvPUpJumpHeal(PuzzleCombo iCombo, sAddEleData iEleCnt)
    {
        TAtkData aData = GetPvPHealEleData(mEnemy, iEleCnt);
        bool aFound = false;
        for (int i = 0; i < mPetBtn.Length; i++)
        {
            if (aData.AtkAfter[i] > 0)
            {
                aFound = true;
                break;
            }
        }
        if (aFound == false)
        {
            yield break;
        }
        for (int i = 0; i < mPetBtn.Length; i++)
        {
            if (aData.AtkAfter[i] > 0)
            {
                mAtkLight[i].mElement = ePuzzleElement.None;
                StartCoroutine(mAtkLight[i].DoJumpMove(iCombo.transform.position, mEnemy[i].mPosition(), mAtkLightTime));
            }
        }
        yield return new WaitForSeconds(mAtkLightTime);
        for (int i = 0; i < mPetBtn.Length; i++)
        {
            if (aData.AtkAfter[i] > 0)
            {
                StartCoroutine(((PuzzlePvPEnemy)mEnemy[i]).PlayHeal(aData.AtkAfter[i]));
            }
        }
        yield return new WaitForSeconds(mBloodMoveTime);
    }
    /// <summary>
    /// Scans column aCol from aStartRow toward lower indexes, stopping at MaxRow. It returns the
    /// first row with no sprite (mIndexMap 255), or -1.
    /// </summary>
    public int SearchPvPEmptyIdx(int aCol, int aStartRow)
    {
        int aRow;
        for (aRow = aStartRow; aRow >= PuzzleConst.MaxRow; aRow--)
        {
            if (mIndexMap[aCol, aRow] == 255)
            {
                return aRow;
            }
        }
        return -1;
    }
    /// <summary>
    /// Scans from aStartRow toward lower indexes down to row 0, which includes the rows where
    /// PvPDispei parks sprites. It returns the first row holding a sprite, or -1.
    /// </summary>
    public int SearchPvPNonEmptyIdx(int aCol, int aStartRow)
    {
        int aRow;
        for (aRow = aStartRow; aRow >= 0; aRow--)
        {
            if (mIndexMap[aCol, aRow] != 255)
            {
                return aRow;
            }
        }
        return -1;
    }
    /// <summary>
    /// For each column that lost cells, moves up to five sprites down into empty board rows. Each
    /// pass takes the nearest sprite above the gap. Only sprite positions move here; mElement is
    /// not rewritten.
    /// </summary>
    public void PvPDownElement()
    {
        for (int i = 0; i < PuzzleConst.MaxCol; i++)
        {
            if (mReserveLen[i] != 0)
            {
                int sr2;
                //------- 有空格，將有物件的往下拉 -------
                int sr1 = 0;
                sr2 = PuzzleConst.MaxRow * 2 - 1;
                for (int k = 1; k <= 5; k++)
                {
                    // Each search starts from the row filled in the previous pass. The loop ends
                    // when no gap or no sprite above one is left.
                    sr2 = SearchPvPEmptyIdx(i, sr2);
                    if (sr2 == -1)
                    {
                        break;
                    }
                    sr1 = SearchPvPNonEmptyIdx(i, sr2);
                    if (sr1 == -1)
                    {
                        break;
                    }
                    mEleSprite[mIndexMap[i, sr1]].MoveRange(i, sr2);
                }
            }
        }
    }
    /// <summary>
    /// Returns the highest-index board row whose columns 0–2 are all None, or -1 when every row has
    /// an element.
    /// </summary>
    public int FindPvPBtnEmptyRow()
    {
        for (int j = PuzzleConst.MaxRow * 2 - 1; j >= PuzzleConst.MaxRow; j--)
        {
            bool aIsRowEmpty = true;
            for (int i = 0; i < 3; i++)
            {
                if (mElement[i, j] != ePuzzleElement.None)
                {
                    aIsRowEmpty = false;
                    break;
                }
            }
            if (aIsRowEmpty)
            {
                return j;
            }
        }
        return -1;
    }
    /// <summary>
    /// Same as FindPvPBtnEmptyRow, but for columns 3–5.
    /// </summary>
    public int FindPvPUpEmptyRow()
    {
        for (int j = PuzzleConst.MaxRow * 2 - 1; j >= PuzzleConst.MaxRow; j--)
        {
            bool aIsRowEmpty = true;
            for (int i = 0; i < 3; i++)
            {
                if (mElement[i + 3, j] != ePuzzleElement.None)
                {
                    aIsRowEmpty = false;
                    break;
                }
            }
            if (aIsRowEmpty)
            {
                return j;
            }
        }
        return -1;
    }

    public IEnumerator DoPvPDownElement(bool iIsBtn)
    {
        // For any mode other than SiegePvE or PvP it logs and stops, so no attack step follows.
        switch (MMapChanSys.Self.mMode)
        {
            case ePuzzleMode.SiegePvE:
                mSiegePvEState = eSiegePvEState.Downing;
                break;
            case ePuzzleMode.PvP:
                mPvPState = ePvPState.Downing;
                break;
            default:
                Debug.Log("DoPvPDownElement Error");
                yield break;
        }
        // Yielding a non-null value waits one frame before the sprites are reactivated and
        // refreshed.
        yield return true;
        // Every sprite is switched on, refreshed from its cell and animated to its position,
        // including sprites parked by PvPDispei.
        for (int i = 0; i < mEleSprite.Length; i++)
        {
            mEleSprite[i].gameObject.active = true; 
            
            mEleSprite[i].UpdateElement();
            StartCoroutine(mEleSprite[i].MoveCorrectPos(mElementDownTime));
        }
        yield return new WaitForSeconds(mElementDownTime);
        // The attack coroutine is started without waiting for it, so this coroutine ends right
        // away.
        if (iIsBtn)
        {
            StartCoroutine(DoPvPBtnAtk());
        }
        else
        {
            StartCoroutine(DoPvPUpAtk());
        }
    }
    /// <summary>
    /// Runs the Btn side's attack phase and then sets BtnAllKill. Any other mode logs and stops
    /// without attacking.
    /// </summary>
    public IEnumerator DoPvPBtnAtk()
    {
        switch (MMapChanSys.Self.mMode)
        {
            case ePuzzleMode.SiegePvE:
                mSiegePvEState = eSiegePvEState.BtnAtk;
                break;
            case ePuzzleMode.PvP:
                mPvPState = ePvPState.BtnAtk;
                break;
            default:
                Debug.Log("DoPvPBtnAtk Error");
                yield break;
        }
        bool aFound = false;
        // A fresh set of 7 flags per attack phase, cleared before any pet attacks.
        mAlyPlayElementSound = new bool[7];
        // Only pets with a pending main or sub hit attack, and the leader animates only if at
        // least one does.
        for (int i = 0; i < mPetBtn.Length; i++)
        {
            if (mPetBtn[i].mNewHit != 0 || mPetBtn[i].mNewSubHit != 0)
            {
                mPetBtn[i].AtkEmeny();
                aFound = true;
            }
        }
        if (aFound)
        {
            eSangoAnim[] aAnimAy = mPvPBtnLeader.GetAllAtkAnimAry();
            eSangoAnim aAnim = aAnimAy[UnityEngine.Random.Range(0, aAnimAy.Length)];
            StartCoroutine(mPvPBtnLeader.PlayAnim(aAnim));
        }
        for (int i = 0; i < mPetBtn.Length; i++)
        {
            mPetBtn[i].mBloodDelta.gameObject.SetActive(false);
            if (mPetBtn[i].mNewHit != 0)
            {
                StartCoroutine(mPetBtn[i].PlayAtkEmeny());
            }
            if (mPetBtn[i].mNewSubHit != 0)
            {
                StartCoroutine(mPetBtn[i].PlaySubAtkEmeny());
            }
            // Pets start their attack animations 0.1 s apart, including pets with no hit.
            yield return new WaitForSeconds(0.1f);
        }
        if (aFound)
        {
            StartCoroutine(mPvPUpLeader.PlayAnim(eSangoAnim.Hited));
        }
        // Polls each pet in turn, one frame at a time, until none is still playing, so the state
        // changes only after every animation has ended.
        for (int i = 0; i < mPetBtn.Length; i++)
        {
            while (mPetBtn[i].mIsPlaying)
            {
                yield return false;
            }
        }

        switch (MMapChanSys.Self.mMode)
        {
            case ePuzzleMode.SiegePvE:
                mSiegePvEState = eSiegePvEState.BtnAllKill;
                break;
            case ePuzzleMode.PvP:
                mPvPState = ePvPState.BtnAllKill;
                break;
        }
    }
}
