/*
 * Runs the coroutines and handlers for the puzzle battle's automatic play and its presentation:
 * screen fades and slides, camera field-of-view tweens, a diagonal sparkle across the board, the
 * choice between auto and manual fighting, PvE auto-clearing of the board's top row, the fight
 * speed button, and PvP or siege stage and team setup. Most of these methods share mState,
 * mIsPvEAutoPlay, mSpeedBtnIdx and Time.timeScale. Selection follows the order IntoSelectAutoAtk,
 * then DoAutoAtk or DoManualAtk, then EndAutoFightSelect. PvEAutoDispel acts on the mComboResult
 * marks that PvEAutoDetermine writes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public partial class Puzzle : MonoBehaviour
{
    /// <summary>
    /// Fades the cover plane at iIdx from PuzzleConst.CoverAlpha to fully transparent over 0.2
    /// seconds, then deactivates it. It ends at once if the plane is already hidden. The alpha
    /// values are on a 0–255 scale and are divided by 255 for Unity's 0–1 Color. Each yield waits
    /// one frame.
    /// </summary>
    private IEnumerator CoverPanelDisappear(int iIdx)
    {
        //如果已经不显示, 就直接跳出
        if (!mCoverPlane[iIdx].gameObject.activeSelf)
            yield break;

        //设定颜色
        Color aC = new Color(0, 0, 0, 0);

        //一赋值消失
        foreach (int aAlpha in FunMono.Line(PuzzleConst.CoverAlpha, 0, 0.2f))
        {
            aC.a = aAlpha / 255.0f;
            mCoverPlane[iIdx].color = aC;
            yield return true;
        }

        //关闭覆盖
        mCoverPlane[iIdx].gameObject.SetActive(false);
    }

    /// <summary>
    /// Pulses the hit frame at iIdx, with tint, peak alpha and base duration taken from three
    /// PuzzleConst tables indexed by iKind. The run lasts HitedPanelTimeAy[iKind] plus aTime. The
    /// sine values from 0 to 180 degrees make the alpha rise and then fall back. Red stays at full,
    /// while green and blue both come from HitedPanelAy1, so a lower table value gives a redder
    /// flash.
    /// </summary>
    public IEnumerator HitedPanelAppear(int iIdx, float aTime, int iKind)
    {

        //显示屏幕
        mAtkFrame[iIdx].gameObject.SetActive(true);

        //设定颜色
        Color aC = new Color(1, PuzzleConst.HitedPanelAy1[iKind] / 255.0f,
                                PuzzleConst.HitedPanelAy1[iKind] / 255.0f, 1);

        //一赋值消失
        foreach (float aAlpha in FunMono.Sin(0, 180, PuzzleConst.HitedPanelTimeAy[iKind] + aTime))
        {
            aC.a = aAlpha * (PuzzleConst.HitedPanelAy[iKind] / 255.0f);
            mAtkFrame[iIdx].color = aC;
            yield return true;
        }

        //保持打击反馈显示
        mAtkFrame[iIdx].gameObject.SetActive(true);
    }

    /// <summary>
    /// Places the change plane at aSour as opaque black, then slides it in a straight line to aDest
    /// over iTime. The plane stays active and opaque afterward. In this file, ChgPlaneFade with
    /// iInOut false is what makes it transparent and hides it.
    /// </summary>
    public IEnumerator PlayChgPlane(Vector3 aSour, Vector3 aDest, float iTime)
    {

        //设到最前面
        mChgPlane.gameObject.transform.localPosition = aSour;

        //设颜色
        mChgPlane.color = new Color(0, 0, 0, 1);

        //设开始
        mChgPlane.gameObject.SetActive(true);

        //一帧帧赋值
        foreach (Vector3 aPos in FunMono.Line(aSour, aDest, iTime))
        {
            mChgPlane.gameObject.transform.localPosition = aPos;
            yield return null;
        }
    }
    /// <summary>
    /// Fades the change plane from its current color to opaque black (iInOut true) or transparent
    /// black (iInOut false) over iTime. It starts from the current color, so a fade that begins
    /// partway continues smoothly. Only a fade-out deactivates the plane at the end.
    /// </summary>
    public IEnumerator ChgPlaneFade(bool iInOut, float iTime)
    {

        //记录当前颜色
        Color aSour = mChgPlane.color;

        //显示
        mChgPlane.gameObject.SetActive(true);

        //目标值
        Color aDest;
        if (iInOut)
            aDest = new Color(0, 0, 0, 1);
        else
            aDest = new Color(0, 0, 0, 0);

        //一帧帧赋值
        foreach (Color aColor in FunMono.Line(aSour, aDest, iTime))
        {
            mChgPlane.color = aColor;
            yield return null;
        }

        //消去
        if (!iInOut)
            mChgPlane.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows on every enemy the element arrow for the board cell named by iRange. mElement is
    /// indexed column first, then row.
    /// </summary>
    public void SetEleArrowAppear(sRange iRange)
    {
        foreach (PuzzleEnemy aEnemy in mEnemy)
        {
            aEnemy.SetEleArrow(mElement[iRange.mCol, iRange.mRow]);
        }
    }

    /// <summary>
    /// Removes the element arrow from every enemy, undoing SetEleArrowAppear.
    /// </summary>
    public void SetEleArrowDisappear()
    {
        foreach (PuzzleEnemy aEnemy in mEnemy)
        {
            aEnemy.DisappearEleArrow();
        }
    }

    /// <summary>
    /// Tweens the 3D camera's field of view linearly to iFov over iTime. It exits at once when the
    /// fov is already equal to iFov.
    /// </summary>
    public IEnumerator Set3DCameraFov(float iFov, float iTime)
    {
        float aSour = m3DCamera.fov;
        if (aSour == iFov)
            yield break;

        //FOV 改动时同步更新怪物的 2D 位置 PuzzleEnemy.Update2DPos()
        foreach (float aF in FunMono.Line(aSour, iFov, iTime))
        {
            // Enemies are projected onto the 2D view from the 3D camera, so each frame's fov
            // change requires their 2D positions to be recomputed. Enemies with mNpcID 0 are
            // skipped as empty slots.
            m3DCamera.fov = aF;
            foreach (PuzzleEnemy aE in mEnemy)
            {
                if (aE.mNpcID != 0)
                {
                    aE.Update2DPos();
                }
            }
            yield return null;
        }
    }

    /// <summary>
    /// Eased fov tween driven by FunMono.Sin stepping from 90 to 0. The value 1 - aV becomes the
    /// share of aDelta applied, so the fov moves from aSour toward iFov. Only the camera fov
    /// changes here; enemy 2D positions are left as they are.
    /// </summary>
    public IEnumerator Set3DCameraFovStoF(float iFov, float iTime)
    {
        float aSour = m3DCamera.fov;
        float aDelta = iFov - aSour;
        if (aSour == iFov)
            yield break;

        foreach (float aV in FunMono.Sin(90, 0, iTime))
        {
            float aStep = 1.0f - aV;
            m3DCamera.fov = aSour + aDelta * aStep;
            yield return null;
        }
    }


    /// <summary>
    /// Eased fov tween with FunMono.Sin stepping from 0 to 90, so aV itself is the share of the
    /// change applied. Like the linear version, it refreshes the 2D positions of non-empty enemies
    /// every frame.
    /// </summary>
    public IEnumerator Set3DCameraFovFtoS(float iFov, float iTime)
    {
        float aSour = m3DCamera.fov;
        float aDelta = iFov - aSour;
        if (aSour == iFov)
            yield break;

        foreach (float aV in FunMono.Sin(0, 90, iTime))
        {
            m3DCamera.fov = aSour + aDelta * aV;

            foreach (PuzzleEnemy aE in mEnemy)
            {
                if (aE.mNpcID != 0)
                {
                    aE.Update2DPos();
                }
            }

            yield return null;
        }
    }

    /// <summary>
    /// Sweeps a flash across the board one anti-diagonal at a time, with aCol + aRow equal to i,
    /// pausing 0.15 seconds between diagonals. For i = 2 it visits (2,0), (1,1) and (0,2). Columns
    /// past the board are skipped with continue, because smaller columns on the same diagonal may
    /// still fit. Once the row passes MaxRow it breaks, because every remaining column gives an
    /// even larger row. In PvE the sweep stops as soon as the state leaves WaitDrag or ShowEnding.
    /// </summary>
    public IEnumerator FlickerEle()
    {
        for (int i = 0; i < (PuzzleConst.MaxCol * 2); i++)
        {
            for (int aCol = i; aCol >= 0; aCol--)
            {
                //退出条件
                if (MMapChanSys.Self.mMode == ePuzzleMode.PvE &&
                mState != eState.WaitDrag && mState != eState.ShowEnding)
                    yield break;
                //转列行矩阵
                int aRow = i - aCol;

                //检查碰撞
                if (aRow < 0)
                    break;

                if (aCol >= PuzzleConst.MaxCol)
                    continue;

                if (aRow >= PuzzleConst.MaxRow)
                    break;

                //播放光
                PuzzleElement aEle = mEleSprite[mIndexMap[aCol, aRow + 5]];

                ParticalController aLight;
                // Heart tiles get the square flicker effect and all other elements get the circle
                // one. The effect is moved onto the tile before emitting, so one particle
                // controller serves every cell.
                if (aEle.mElement != ePuzzleElement.Heart)
                {
                    aLight = mCircleEleFlicker;
                }
                else
                {
                    aLight = mSquareEleFlicker;
                }

                aLight.transform.position = aEle.transform.position;
                aLight.Emit();
            }

            //等一下下, 负责节奏
            yield return new WaitForSeconds(0.15f);
        }
    }

    /// <summary>
    /// Preloads avatar and weapon assets before they are shown. In hero history mode it loads the
    /// last pet and that pet's own weapon. Otherwise it loads the first pet with the leader weapon,
    /// plus the companion NPC picked from the first pet's GRP using the same mapping as
    /// IntoSelectAutoAtk. This way that second avatar is already cached when the selection screen
    /// builds it.
    /// </summary>
    private IEnumerator PerLoadAutoAtkAvatar()
    {
        if (mIsHeroHistory)
        {
            yield return StartCoroutine(SangoAvatar.PreLoadNpcID(mPetBtn[mPetBtn.Length - 1].mNpcID));
            yield return StartCoroutine(SangoAvatar.PreLoadWeapon(mPetBtn[mPetBtn.Length - 1].mWeapon.ID));

            TFileMonsterDataC aMonsterData = TFileMonster.Self.mMonster.FindData(mPetBtn[mPetBtn.Length - 1].mNpcID);
        }
        else
        {
            TFileMonsterDataC aMonsterData = TFileMonster.Self.mMonster.FindData(mPetBtn[0].mNpcID);
            yield return StartCoroutine(SangoAvatar.PreLoadNpcID(mPetBtn[0].mNpcID));
            yield return StartCoroutine(SangoAvatar.PreLoadWeapon(GManData.GetLeaderWeaponID()));

            int aNpcID = 0;
            switch (aMonsterData.GRP)
            {
                case 1:
                    aNpcID = 9;
                    break;
                case 2:
                    aNpcID = 5;
                    break;
                case 3:
                    aNpcID = 1;
                    break;
                default:
                    aNpcID = 160;
                    break;
            }
            yield return StartCoroutine(SangoAvatar.PreLoadNpcID(aNpcID));
        }
    }

    /// <summary>
    /// Shows or hides the auto-fighting plane. On show, it waits one frame, then plays and awaits
    /// the Ready animation on mAutoAvatar, so mAutoAvatar must already exist.
    /// </summary>
    private IEnumerator SetAutoFightingPlaneVisible(bool iVisible)
    {
        mAutoFightingPlane.SetActive(iVisible);
        if (!iVisible)
            yield break;

        yield return true;
        yield return StartCoroutine(mAutoAvatar.PlayAnim(eSangoAnim.Ready));
    }

    /// <summary>
    /// Builds the auto-or-manual selection screen with two avatars side by side. The left one, for
    /// auto, is the first pet with the leader weapon. The right one, for manual, is the NPC chosen
    /// from the first pet's GRP. The state stays WaitSelectAutoBuild while assets load. Because of
    /// this, DoAutoAtk and DoManualAtk ignore taps until the state becomes WaitSelectAuto at the
    /// end.
    /// </summary>
    private IEnumerator IntoSelectAutoAtk()
    {
        mState = eState.WaitSelectAutoBuild;

        mAutoAvatar = new GameObject().AddComponent<SangoAvatar>();
        mManualAvatar = new GameObject().AddComponent<SangoAvatar>();
        mAutoAvatar.transform.parent = mAutoFightPlane.transform;
        mAutoAvatar.transform.localPosition = new Vector3(-245, -100, -100);
        mAutoAvatar.transform.localScale = new Vector3(2f, 2f, 2f);
        mAutoAvatar.transform.localEulerAngles = new Vector3(0, 180, 0);
        mManualAvatar.transform.parent = mAutoFightPlane.transform;
        mManualAvatar.transform.localPosition = new Vector3(245 - 185, -100, -100);
        mManualAvatar.transform.localScale = new Vector3(2f, 2f, 2f);
        mManualAvatar.transform.localEulerAngles = new Vector3(0, 180, 0);
        mAutoFightPlane.gameObject.SetActive(true);

        //英雄 
        yield return StartCoroutine(mAutoAvatar.SetNPCID(mPetBtn[0].mNpcID, mPetBtn[0].mFlashCard));
        yield return StartCoroutine(mAutoAvatar.SetWeapon(GManData.GetLeaderWeaponID()));

        int aNpcID = 0;
        TFileMonsterDataC aMonsterData = TFileMonster.Self.mMonster.FindData(mPetBtn[0].mNpcID);
        // Picks the manual-side NPC from the first pet's GRP: 1 gives 9, 2 gives 5, 3 gives 1, and
        // any other group gives 160.
        switch (aMonsterData.GRP)
        {
            case 1:
                aNpcID = 9;
                break;
            case 2:
                aNpcID = 5;
                break;
            case 3:
                aNpcID = 1;
                break;
            default:
                aNpcID = 160;
                break;
        }
        aMonsterData = TFileMonster.Self.mMonster.FindData(aNpcID);

        yield return StartCoroutine(mManualAvatar.SetNPCID(aMonsterData));
        yield return StartCoroutine(mAutoAvatar.PlayAnim(eSangoAnim.Ready));
        yield return StartCoroutine(mManualAvatar.PlayAnim(eSangoAnim.Ready));

        mState = eState.WaitSelectAuto;
    }

    /// <summary>
    /// Toggles between auto and manual fighting. In PvE the toggle follows mIsPvEAutoPlay. In
    /// SiegePvE it follows the static PuzzleConst.SiegePvEAuto, which keeps its value across
    /// stages, and PvPStageInit reads it to show the auto button. In any other mode nothing
    /// happens.
    /// </summary>
    private void SwitchAutoAtk(GameObject go)
    {
        if (MMapChanSys.Self.mMode == ePuzzleMode.PvE)
        {
            if (mIsPvEAutoPlay)
            {
                DoManualAtk(go); //手动
                // Switching to manual in PvE also resets PuzzleConst.PvEAutoClearStage to 0.
                PuzzleConst.PvEAutoClearStage = 0;
            }
            else
            {
                DoAutoAtk(go);   //自动
            }
        }

        if (MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE)
        {
            if (PuzzleConst.SiegePvEAuto)
            {
                DoManualAtk(go); //手动
                PuzzleConst.SiegePvEAuto = false;
            }
            else
            {
                DoAutoAtk(go);//自动
                PuzzleConst.SiegePvEAuto = true;
            }
        }
    }

    /// <summary>
    /// Turns on automatic fighting, first skipping any playing movie. It returns while the
    /// selection avatars are still being built. mIsPvEAutoPlay is set before EndAutoFightSelect
    /// starts, because that coroutine reads the flag to decide which avatar cheers. The speed
    /// button is shown, and a stored index above the highest speed the player's VIP and level allow
    /// is replaced by the saved index for the mode. UpdateSpeedBtn then applies that speed to
    /// Time.timeScale.
    /// </summary>
    public void DoAutoAtk(GameObject go)
    {
        //如果正在动画播放, 直接跳过
        if (TMovie.Self != null)
            TMovie.Self.mPlayer.Skip();

        if (mState == eState.WaitSelectAutoBuild)
            return;

        //不允许继续选择, 开始自动战斗
        mIsPvEAutoPlay = true;

        //自动战斗按钮换显示
        mAutoFightBtnPic.spriteName = PuzzleConst.AutoAtkBtnStr[1];

        //如果还在选择中
        if (mState == eState.WaitSelectAuto)
        {
            //选择结束
            StartCoroutine(EndAutoFightSelect());

            //去初始化
            mState = eState.StageInit;
        }

        //显示速度按钮
        mSpeedBtn.SetActive(true);

        //如果当前选项大于目前可用选项idx
        if (MMapChanSys.Self.mMode == ePuzzleMode.PvE)
        {
            if (mSpeedBtnIdx > GetPvEMaxSpeelInfoIdx())
                mSpeedBtnIdx = (byte)mAllFightSpeed.PvEFightSpeedIdx;
        }
        else
        {
            if (mSpeedBtnIdx > GetPvPMaxSpeelInfoIdx())
                mSpeedBtnIdx = (byte)mAllFightSpeed.PvPFightSpeedIdx;
        }
        UpdateSpeedBtn();
    }

    /// <summary>
    /// Turns on manual fighting. The speed button is hidden and Time.timeScale is reset to 1, so
    /// manual play always runs at normal speed. While still on the selection screen, it ends the
    /// selection with the manual avatar cheering and moves the state to StageInit.
    /// </summary>
    private void DoManualAtk(GameObject go)
    {
        //如果正在动画播放, 直接跳过
        if (TMovie.Self != null)
            TMovie.Self.mPlayer.Skip();

        if (mState == eState.WaitSelectAutoBuild)
            return;

        //关闭速度按钮
        mSpeedBtn.SetActive(false);
        Time.timeScale = 1.0f;

        //不允许继续选择, 开始显示选择界面
        mIsPvEAutoPlay = false;

        //自动战斗按钮换显示
        mAutoFightBtnPic.spriteName = PuzzleConst.AutoAtkBtnStr[0];

        //如果还在选择中
        if (mState == eState.WaitSelectAuto)
        {
            //选择结束
            StartCoroutine(EndAutoFightSelect());

            //去初始化
            mState = eState.StageInit;
        }

        //越底层的变快
        if (MMapChanSys.Self.mMode == ePuzzleMode.PvE)
            SetFightSpeed(0);
    }

    /// <summary>
    /// Plays the result of the selection. The losing avatar's Cry animation runs alongside the
    /// winning avatar's Cheer, and only Cheer is awaited. mAutoAvatar is re-parented onto
    /// mAutoFightingPlane before mAutoFightPlane is destroyed. Otherwise it would be destroyed as a
    /// child along with the plane, and mManualAvatar, still parented there, is.
    /// </summary>
    private IEnumerator EndAutoFightSelect()
    {
        if (mIsPvEAutoPlay)
        {
            StartCoroutine(mManualAvatar.PlayAnim(eSangoAnim.Cry));
            yield return StartCoroutine(mAutoAvatar.PlayAnim(eSangoAnim.Cheer));
        }
        else
        {
            StartCoroutine(mAutoAvatar.PlayAnim(eSangoAnim.Cry));
            yield return StartCoroutine(mManualAvatar.PlayAnim(eSangoAnim.Cheer));
        }

        mAutoFightPlane.gameObject.SetActive(false);

        mAutoAvatar.transform.parent = mAutoFightingPlane.transform;
        mAutoAvatar.transform.localPosition = new Vector3(0, -350, -100);
        mAutoAvatar.transform.localEulerAngles = new Vector3(0, 180, 0);
        mAutoAvatar.transform.localScale = new Vector3(2f, 2f, 2f);

        DestroyObject(mAutoFightPlane.gameObject);
    }

    /// <summary>
    /// Starts hero history mode without the selection screen. It builds only the auto avatar from
    /// the last pet and its own weapon, placed where EndAutoFightSelect would leave it. It then
    /// switches on auto play and moves to StageInit.
    /// </summary>
    private IEnumerator StartHeroHistory()
    {
        mState = eState.WaitSelectAutoBuild;

        mAutoAvatar = new GameObject().AddComponent<SangoAvatar>();
        mAutoAvatar.transform.parent = mAutoFightingPlane.transform;
        mAutoAvatar.transform.localPosition = new Vector3(0, -350, -100);
        mAutoAvatar.transform.localEulerAngles = new Vector3(0, 180, 0);
        mAutoAvatar.transform.localScale = new Vector3(2f, 2f, 2f);


        mAutoFightingPlane.SetActive(true);

        //英雄
        yield return StartCoroutine(mAutoAvatar.SetNPCID(mPetBtn[mPetBtn.Length - 1].mNpcID, mPetBtn[mPetBtn.Length - 1].mFlashCard));
        yield return StartCoroutine(mAutoAvatar.SetWeapon(mPetBtn[mPetBtn.Length - 1].mWeapon.ID));
        yield return StartCoroutine(mAutoAvatar.PlayAnim(eSangoAnim.Ready));
        mSpeedBtn.SetActive(true);

        mIsPvEAutoPlay = true;
        mState = eState.StageInit;
    }

    /// <summary>
    /// Marks each cell of the board's top row in mComboResult. The first cell of a given element
    /// value gets 128, and each later cell with the same value stores that element's byte value.
    /// For a row holding elements 2, 3, 2, the marks are 128, 128, 2. The whole array is cleared
    /// first, so rows other than the top are left at 0.
    /// </summary>
    private void PvEAutoDetermine()
    {
        System.Array.Clear(mComboResult, 0, PuzzleConst.MaxCol * PuzzleConst.MaxRow * 2);

        int i;
        int aRow;

        byte[] aUseEle = new byte[mPvPEleResult.Length + 1];

        aRow = PuzzleConst.MaxRow * 2 - 1;

        for (i = 0; i < PuzzleConst.MaxCol; i++)
        {
            aUseEle[(byte)mElement[i, aRow]]++;

            if (aUseEle[(byte)mElement[i, aRow]] == 1)
            {
                mComboResult[i, aRow] = 128;
            }
            else
            {
                mComboResult[i, aRow] = (byte)mElement[i, aRow];
            }
        }
    }

    /// <summary>
    /// Clears the top row in PvE auto play in three timed stages. First, it removes tiles whose
    /// element is not used by any living pet. Second, it removes the remaining tiles with a combo
    /// label and a particle burst. Third, it plays the attack for each non-heart combo and a single
    /// heal for all heart combos, then sets the state to Down. mReserveLen counts removed tiles per
    /// column so each tile is parked at a free row above the board.
    /// </summary>
    public IEnumerator PvEAutoDispel()
    {
        System.Array.Clear(mReserveLen, 0, mReserveLen.Length);
        int i;
        int aRow;
        int z = 0;
        int[] aUseEle = new int[7];
        // Element value 6 is always counted as in use, whatever the pets' elements are.
        aUseEle[6]++;

        for (i = 0; i < mPetBtn.Length; i++)
        {
            // Only living pets count, using both their main and sub elements. An element carried
            // by a dead pet alone is therefore cleared in the first pass without a combo.
            if (mPetBtn[i].mHp > 0)
            {
                aUseEle[(byte)mPetBtn[i].mElement]++;
                aUseEle[(byte)mPetBtn[i].mSubElement]++;
            }
        }

        //首先把墙上没有反应的元素消除掉
        aRow = PuzzleConst.MaxRow * 2 - 1;

        for (i = 0; i < PuzzleConst.MaxCol; i++)
        {
            if (mIndexMap[i, aRow] != 255 && (byte)mElement[i, aRow] != 0 && mComboResult[i, aRow] != 0 && aUseEle[(byte)mElement[i, aRow]] == 0)
            {
                PuzzleElement aElementBtn = mEleSprite[mIndexMap[i, aRow]];
                StartCoroutine(aElementBtn.GoScaleDisapper());

                mReserveLen[i]++;
                // Each removal in a column moves the tile one row higher than the previous
                // removal: the first goes to MaxRow - 1, the next to MaxRow - 2, and so on.
                int validRow = PuzzleConst.MaxRow - mReserveLen[i];

                mElement[i, aRow] = ePuzzleElement.None;
                aElementBtn.MoveRange(i, validRow);
                z++;
            }
        }
        // The wait happens only when something was removed, so an empty pass costs no time.
        if (z != 0)
            yield return new WaitForSeconds(mElementDisappearTime + 0.2f);

        z = 0;
        //把墙上会发生连击的去掉
        aRow = PuzzleConst.MaxRow * 2 - 1;

        for (i = 0; i < PuzzleConst.MaxCol; i++)
        {
            if (mIndexMap[i, aRow] != 255 && (byte)mElement[i, aRow] != 0 && mComboResult[i, aRow] != 0 && aUseEle[(byte)mElement[i, aRow]] != 0)
            {
                PuzzleElement aElementBtn = mEleSprite[mIndexMap[i, aRow]];
                // Combo labels are used in the order tiles qualify. mComboText needs at least as
                // many entries as columns that can qualify in this pass.
                mComboText[z].transform.localPosition = aElementBtn.transform.localPosition + new Vector3(0, 0, -5.1f);
                mComboText[z].mComboCnt = mComboResult[i, aRow];
                StartCoroutine(mComboText[z].GoAppear(aElementBtn.mElement));
                // Records that this tile's base color was cleared; the index is the element
                // converted by ToOrigElement, minus one.
                mClearColorAtkRate[(byte)PuzzleConst.ToOrigElement(aElementBtn.mElement) - 1] = true;
                mCombo++;

                mClearP[(int)aElementBtn.mElement - 1].transform.position = aElementBtn.transform.position + new Vector3(0, 0, -1);
                mClearP[(int)aElementBtn.mElement - 1].Emit();
                StartCoroutine(aElementBtn.GoDisappear());

                mReserveLen[i]++;
                int validRow = PuzzleConst.MaxRow - mReserveLen[i];

                mElement[i, aRow] = ePuzzleElement.None;
                aElementBtn.MoveRange(i, validRow);
                z++;
            }
        }
        if (z != 0)
            yield return new WaitForSeconds(mElementDisappearTime + 0.2f);

        z = 0;
        //把墙上的连击数播放出来
        foreach (PuzzleCombo aC in mComboText)
        {
            // Each non-heart combo launches its attack lights, plays a random combo sound and
            // hides its label. Each one waits before the next, so attacks play one after another.
            if (aC.gameObject.activeSelf && aC.mElement != ePuzzleElement.Heart)
            {
                StartCoroutine(PvEAutoJumpAtk(aC));
                StartCoroutine(mMusic.PlayEffFormStream(mPvEComboSoundStr[Random.Range(0, mPvEComboSoundStr.Length)], 0.7f));
                StartCoroutine(aC.GoDisappear());
                yield return new WaitForSeconds(mElementDisappearTime + 0.1f);
                z++;
            }
        }

        int aHealCnt = 0, aHeartCnt = 0;
        //统计心的连击个数
        foreach (PuzzleCombo aC in mComboText)
        {
            // Hearts are counted first, so the heal can play once with the total count rather than
            // once per heart.
            if (aC.gameObject.activeSelf && aC.mElement == ePuzzleElement.Heart)
            {
                aHealCnt++;
            }
        }

        //把墙上的连击数播放出来
        foreach (PuzzleCombo aC in mComboText)
        {
            if (aC.gameObject.activeSelf && aC.mElement == ePuzzleElement.Heart)
            {
                StartCoroutine(aC.GoDisappear());
                StartCoroutine(mMusic.PlayEffFormStream(mPvEComboSoundStr[Random.Range(0, mPvEComboSoundStr.Length)], 0.7f));

                aHeartCnt++;
                // Only the last heart starts the heal, and it passes the total count. With three
                // hearts, the first two just disappear with a sound and the third calls
                // PvEAutoJumpHeal with 3.
                if (aHealCnt == aHeartCnt)
                {
                    yield return StartCoroutine(PvEAutoJumpHeal(aC, aHealCnt));
                }
            }
        }

        mState = eState.Down;
    }

    /// <summary>
    /// Sends an attack light from the combo label to each living pet whose main or sub element
    /// matches the combo. Light i serves pet i, so mAtkLight needs at least as many entries as
    /// mPetBtn. After the lights' flight time, each pet's element count goes up by one. A pet
    /// matching on both main and sub element gets both counts increased.
    /// </summary>
    public IEnumerator PvEAutoJumpAtk(PuzzleCombo iCombo)
    {
        ePuzzleElement aEle = iCombo.mElement;

        for (int i = 0; i < mPetBtn.Length; i++)
        {
            if (mPetBtn[i].mHp > 0 && (mPetBtn[i].mElement == aEle || mPetBtn[i].mSubElement == aEle))
            {
                mAtkLight[i].mElement = ePuzzleElement.None;
                StartCoroutine(mAtkLight[i].DoJumpMove(
                    iCombo.transform.position, mPetBtn[i].mPosition(), mAtkLightTime));
            }
        }
        yield return new WaitForSeconds(mAtkLightTime);

        for (int i = 0; i < mPetBtn.Length; i++)
        {
            if (mPetBtn[i].mHp > 0)
            {
                if (mPetBtn[i].mElement == aEle)
                {
                    mPetBtn[i].AddPvEAutoEleNum(1);
                }
                if (mPetBtn[i].mSubElement == aEle)
                {
                    mPetBtn[i].AddPvEAutoSubEleNum(1);
                }
            }
        }
    }

    /// <summary>
    /// Sends one light from the last heart label to the first PvE player's blood bar and waits for
    /// it to arrive. It then records the heart count in mBloodElementNum and shows the heal amount
    /// PuzzleHum.GetPvEAutoAtk computes from that player's heal, the count and the player level.
    /// </summary>
    public IEnumerator PvEAutoJumpHeal(PuzzleCombo iCombo, int iEleCnt)
    {
        //播放了几个心

        mAtkLight[0].mElement = ePuzzleElement.None;
        yield return StartCoroutine(mAtkLight[0].DoJumpMove(iCombo.transform.position, mPvEPlayer[0].BloodPos(), mAtkLightTime));
        mBloodElementNum = iEleCnt;
        yield return StartCoroutine(this.mPvEPlayer[0].SetBloodDeltaText(PuzzleHum.GetPvEAutoAtk(mPvEPlayer[0].mHeal, iEleCnt, GManData.mPlayer.LV)));
    }

    /// <summary>
    /// PvE uses the PvE speed table, and every other mode uses the PvP one.
    /// </summary>
    private void SpeedBtnOnClick(GameObject go)
    {
        if (MMapChanSys.Self.mMode == ePuzzleMode.PvE)
            PvESpeedBtnOnClick();
        else
            PvPSpeedBtnOnClick();
    }

    /// <summary>
    /// Moves to the next speed and wraps to 0 after the highest speed the player has unlocked. With
    /// index 2 as the highest unlocked, a tap from 2 goes to 0. The choice is applied right away
    /// and saved for the next session.
    /// </summary>
    private void PvESpeedBtnOnClick()
    {
        mSpeedBtnIdx++;

        //如果超过个数说明目前最大大于数据表的个数
        if (mSpeedBtnIdx > GetPvEMaxSpeelInfoIdx())
            mSpeedBtnIdx = 0;

        UpdateSpeedBtn();

        mAllFightSpeed.PvEFightSpeedIdx = mSpeedBtnIdx;
        SaveFightSpeed();
    }

    /// <summary>
    /// Returns the highest index in the PvE speed table whose VIP and level requirements the player
    /// meets, scanning from the last entry down. If no entry qualifies it returns 0, so index 0 is
    /// always usable. For a player with VIP 1 and level 25, an entry needing VIP 3 is skipped even
    /// if its level is met, and the search continues downward.
    /// </summary>
    private int GetPvEMaxSpeelInfoIdx()
    {
        for (int i = PuzzleConst.mPvESpeedInfo.Length - 1; i >= 0; i--)
        {
            //如果VIP够，LV够，就用之
            if (GManData.mPlayer.KeepData.VIP >= PuzzleConst.mPvESpeedInfo[i].VIP &&
            GManData.mPlayer.LV >= PuzzleConst.mPvESpeedInfo[i].Lv)
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// Same cycling as the PvE version, but it uses the PvP table and stores the result in
    /// PvPFightSpeedIdx.
    /// </summary>
    private void PvPSpeedBtnOnClick()
    {
        mSpeedBtnIdx++;

        //如果超过个数说明目前最大大于数据表的个数
        if (mSpeedBtnIdx > GetPvPMaxSpeelInfoIdx())
            mSpeedBtnIdx = 0;

        UpdateSpeedBtn();

        mAllFightSpeed.PvPFightSpeedIdx = mSpeedBtnIdx;
        SaveFightSpeed();
    }

    /// <summary>
    /// Writes both modes' speed choices to the XML file named by
    /// PuzzleConst.SaveAllFightSpeedFName.
    /// </summary>
    private void SaveFightSpeed()
    {
        XmlSaveLoad<AllFightSpeed>.SaveXML(PuzzleConst.SaveAllFightSpeedFName, mAllFightSpeed);
    }

    /// <summary>
    /// PvP counterpart of GetPvEMaxSpeelInfoIdx, with the same top-down scan and the same fallback
    /// to 0.
    /// </summary>
    private int GetPvPMaxSpeelInfoIdx()
    {
        for (int i = PuzzleConst.mPvPSpeedInfo.Length - 1; i >= 0; i--)
        {
            //如果VIP够，LV够，就用之
            if (GManData.mPlayer.KeepData.VIP >= PuzzleConst.mPvPSpeedInfo[i].VIP &&
            GManData.mPlayer.LV >= PuzzleConst.mPvPSpeedInfo[i].Lv)
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// Shows the current speed and applies it. mSpeedBtnIdx must be a valid index into the mode's
    /// table, which the callers ensure by clamping or wrapping against the unlocked maximum. A
    /// Decimal of 0 hides the point and the second digit, so only the single-digit sprite shows.
    /// </summary>
    private void UpdateSpeedBtn()
    {
        //设定按钮显示
        PuzzleConst.sSpeedBtnInfo aInfo;
        if (MMapChanSys.Self.mMode == ePuzzleMode.PvE)
            aInfo = PuzzleConst.mPvESpeedInfo[mSpeedBtnIdx];
        else
            aInfo = PuzzleConst.mPvPSpeedInfo[mSpeedBtnIdx];

        mSpeedSingle.spriteName = PuzzleConst.SpeedNumSpriteName[aInfo.Single];
        if (aInfo.Decimal == 0)
        {
            mSpeedDecimalPoint.gameObject.SetActive(false);
            mSpeedDecimal.gameObject.SetActive(false);
        }
        else
        {
            mSpeedDecimalPoint.gameObject.SetActive(true);
            mSpeedDecimal.gameObject.SetActive(true);
            mSpeedDecimal.spriteName = PuzzleConst.SpeedNumSpriteName[aInfo.Decimal];
        }

        //设定速度
        Time.timeScale = aInfo.TimeScale;
    }

    /// <summary>
    /// Prepares a PvP or siege stage. It resets the mode's sub-state, clears sounds, frees avatar
    /// bundle data and unloads unused assets, then initializes both sides of the board. In PvP it
    /// also loads the opponent and records the enemy leader's formation level. The first entry
    /// plays the versus animation and builds the two leader avatars. Finally it sets the mode's
    /// state to RoundInit.
    /// </summary>
    public IEnumerator PvPStageInit()
    {
        if (MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE)
            mSiegePvEState = eSiegePvEState.none;
        if (MMapChanSys.Self.mMode == ePuzzleMode.PvP)
            mPvPState = ePvPState.none;

        //清除音效
        MGameSys.Self.mMusic.ClearAllEffect();

        SangoAvatar.FreeBundleData();
        yield return Resources.UnloadUnusedAssets();

        BtnStageInit();
        UpStageInit();

        if (MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE)
            PuzzleStage.Self.LoadPvPStage();

        //载入对手, 记录对手的阵型等级
        if (MMapChanSys.Self.mMode == ePuzzleMode.PvP)
        {
            yield return StartCoroutine(mPvP.LoadHum());
            PuzzleStage.Self.mPvPFmtLv = mEnemy[Self.mPvPEnemyLeaderIdx].mFormationLv;
        }

        // Waits frame by frame until the first enemy slot has an NPC ID, which means the enemy
        // data has been filled. If that slot is never filled, this coroutine keeps waiting.
        while (mEnemy[0].mNpcID == 0)
            yield return null;

        //等一下载入图片
        yield return new WaitForSeconds(0.5f);

        // mFirstEntryPvP is cleared inside this block, so the versus animation, the round and pool
        // setup, and the leader avatars happen only once and later stages skip them.
        if (mFirstEntryPvP == true)
        {
            yield return MGameSys.DoStartCoroutine(MPVPVSAnim.Init());

            //关闭loading
            MGameSys.Self.LoadingIsOpen(false, eLoadAnimState.Small);

            yield return new WaitForSeconds(2f);

            string aEnemyName = string.Empty;
            string aLeftName = string.Empty;
            string aRightName = string.Empty;

            if (MMapChanSys.Self.mMode == ePuzzleMode.PvP)
            {
                aLeftName = GMsgWar.mLeftName;
                aRightName = GMsgWar.mRightName;
            }
            else
            {
                // Outside PvP, the right-hand name is the boss of the player's current push-war
                // entry, resolved through the monster table to its UI text.
                aLeftName = GManData.mPlayer.Name.ToString();

                ushort aBoss = TFilePushWar.Self.mData.FindData(GManData.mPlayer.NPID).Boss;
                int aNameID = TFileMonster.Self.mMonster.FindData(aBoss).NameID;

                aRightName = TUITextManager.Self.GetUIText(aNameID);
            }


            yield return MGameSys.DoStartCoroutine(MPVPVSAnim.Self.Play(aLeftName, aRightName));
            yield return MGameSys.DoStartCoroutine(MPVPVSAnim.Free());

            PvPBtnRoundInit();
            PvPUpRoundInit();
            GetBtnPool();
            GetUpPool();

            mFirstEntryPvP = false;

            mPvPBtnLeader = new GameObject().AddComponent<SangoAvatar>();
            mPvPUpLeader = new GameObject().AddComponent<SangoAvatar>();

            mPvPBtnLeader.transform.parent = mEle_Frame.transform;
            mPvPBtnLeader.transform.localPosition = new Vector3(-160, -350, -100);
            mPvPBtnLeader.transform.localScale = new Vector3(2f, 2f, 2f);
            mPvPBtnLeader.transform.localEulerAngles = new Vector3(0, 180, 0);

            mPvPUpLeader.transform.parent = mEle_Frame.transform;
            mPvPUpLeader.transform.localPosition = new Vector3(160, -350, -100);
            mPvPUpLeader.transform.localScale = new Vector3(2f, 2f, 2f);
            mPvPUpLeader.transform.localEulerAngles = new Vector3(0, 180, 0);
            if (MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE)
            {
                // The auto fight button's visibility in siege follows the static SiegePvEAuto
                // flag, so a choice made in an earlier stage carries over.
                if (PuzzleConst.SiegePvEAuto)
                    mAutoFightBtn.gameObject.SetActive(true);

                else
                    mAutoFightBtn.gameObject.SetActive(false);
            }
        }

        // Both demo pools are filled in siege mode. The up-side pool runs on its own, and only the
        // button-side pool is awaited before the state moves on.
        if (MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE)
            StartCoroutine(DownUpDemoPool());

        if (MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE)
            yield return StartCoroutine(DownBtnDemoPool());

        //进入下一棋盘
        if (MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE)
            mSiegePvEState = eSiegePvEState.RoundInit;
        if (MMapChanSys.Self.mMode == ePuzzleMode.PvP)
            mPvPState = ePvPState.RoundInit;
    }

    /// <summary>
    /// Fills the player's pets for PvP. There are five main pets and five helpers. The team array
    /// comes from PvPTeam when a friend has been selected and from DBattleTeam otherwise. Team
    /// entries are 1-based indices into ItemAy, so 7 means ItemAy[6], and 0 gives an empty
    /// TSaveItem. Helpers get mOrigIdx 5 and up so they stay distinct from the main pets' 0 to 4.
    /// Each pet's setup is awaited in turn.
    /// </summary>
    public IEnumerator InitPvPPet()
    {
        mPvPReviveCnt = 0;
        mStoreReviveIdx = 255;

        byte[] aItemIdxAy;
        if (MFriendSelect.sFriendSelectedIdx >= 0)
        {
            aItemIdxAy = GManData.mPlayer.PvPTeam;
        }
        else
        {
            aItemIdxAy = GManData.mPlayer.DBattleTeam;
        }

        //自己放5个怪
        TSaveItem aItem;
        for (int i = 0; i < 5; i++)
        {
            if (aItemIdxAy[i] <= 0)
                aItem = new TSaveItem(true);
            else
                aItem = GManData.mPlayer.ItemAy[aItemIdxAy[i] - 1];

            (mPetBtn[i] as PuzzlePvPPet).mOrigIdx = (byte)i;
            yield return StartCoroutine(mPetBtn[i].SetNPCID(aItem));
        }

        // With a friend selected, the helpers come from that friend's shared monsters instead of
        // the player's own entries 5 to 9.
        if (MFriendSelect.sFriendSelectedIdx >= 0)
        {
            //显示战斗好友
            TFriendPVPTeamInfoData aData = MFriendSelect.sPVPShowData[MFriendSelect.sFriendSelectedIdx];
            for (int i = 0; i < aData.FMonsterAy.Length; i++)
            {
                (mHelpPetBtn[i] as PuzzlePvPPet).mOrigIdx = (byte)(i + 5);
                yield return StartCoroutine(mHelpPetBtn[i].SetNPCID(aData.FMonsterAy[i]));
            }
        }
        else
        {
            //自己辅助5个怪
            for (int i = 0; i < 5; i++)
            {
                // Without a friend, the team array must hold at least ten entries, with entries 5
                // to 9 as the helpers.
                if (aItemIdxAy[i + 5] <= 0)
                {
                    aItem = new TSaveItem(true);
                }
                else
                    aItem = GManData.mPlayer.ItemAy[aItemIdxAy[i + 5] - 1];

                (mHelpPetBtn[i] as PuzzlePvPPet).mOrigIdx = (byte)(i + 5);
                yield return StartCoroutine(mHelpPetBtn[i].SetNPCID(aItem));
            }
        }

        // The formation index restarts at 0 each time the pets are reloaded.
        mPvPFormationIdx = 0;
    }
}
