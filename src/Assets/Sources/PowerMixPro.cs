/*
 * Runs a soldier upgrade screen: it previews a soldier turning into the monster named by its
 * data's PID, picks material soldiers from the player's roster and starts the mix. Init must run
 * first, because it binds the labels, wires the mix button and creates the picture holders and the
 * slot arrays. SetSoldierMainIndex or SetSoldierMainID then call SetSoldierMain, which fills
 * mSubIndexAy and mCost and every before and after label. The button handler checks the money and
 * that each required slot has a material, then sends a message.
 * PowerMixProToPowerMixProAnimation_Coroutine reads the same mSoldierIndexMain and mSubIndexAy to
 * fill the animation screen and remove the materials.
 */
using System;
using System.Collections;
using UnityEngine;

public class MSoldierPowerMixProUI : MBaseUI
{
    /// <summary>
    /// Init points this button at PowerMixProToPowerMixProAnimation on this object, and
    /// SetSoldierMain enables it only when the soldier's data has a nonzero PID.
    /// </summary>
    private UIButtonMessage mMixBtnEvent;

    private TextMesh mWord_Name;

    /// <summary>
    /// Values for the "before" column in Frame_1; the RHp field is the number shown beside the
    /// Word_ANA label.
    /// </summary>
    private TextMesh mWord_LvBefore;
    private TextMesh mWord_HpBefore;
    private TextMesh mWord_SLvBefore;
    private TextMesh mWord_AtkBefore;
    private TextMesh mWord_RHpBefore;
    private TextMesh mWord_Cost;

    /// <summary>
    /// Values for the "after" column in Frame_3, computed from the target monster's data and the
    /// recomputed level.
    /// </summary>
    private TextMesh mWord_LvAfter;
    private TextMesh mWord_HpAfter;
    private TextMesh mWord_SLvAfter;
    private TextMesh mWord_AtkAfter;
    private TextMesh mWord_RHpAfter;

    /// <summary>
    /// Empty holders that Init parents and positions; SetSoldierMain draws the soldier pictures
    /// into them.
    /// </summary>
    private GameObject mSoldierBefore;

    private GameObject mSoldierAfter;

    /// <summary>
    /// Five material icon holders, one for each entry of the target's UIDAy.
    /// </summary>
    private GameObject[] mSoldierSub;
    private int mSubCount;

    /// <summary>
    /// Index into GManData.mPlayer.ItemAy of the soldier being upgraded. Only SetSoldierMainIndex
    /// sets it, and both the mix check and the animation coroutine read it.
    /// </summary>
    public int mSoldierIndexMain;
    /// <summary>
    /// For each required slot, the ItemAy index of the chosen material, or -1 when no eligible item
    /// was found.
    /// </summary>
    public int[] mSubIndexAy;
    /// <summary>
    /// For each slot, how many eligible roster items matched the required ID; it is used to tell
    /// the first match from later ones.
    /// </summary>
    public int[] mSubNumberAy;
    /// <summary>
    /// Money needed for the mix, set by SetSoldierMain and compared with GManData.mPlayer.Money
    /// before the request is sent.
    /// </summary>
    public int mCost;

    public void Init()
    {
        TextMesh aText;
        aText = gameObject.GetComponent<TextMesh>("MixBtn/Word");
        TDynamicTextManager.Self.AddFont(aText);
        aText.text = TUITextManager.Self.GetUIText(10028);

        // The button calls functionName on its target GameObject, so renaming the handler method
        // breaks the mix button.
        mMixBtnEvent = gameObject.AddComponent<UIButtonMessage>("MixBtn");
        mMixBtnEvent.target = gameObject;
        mMixBtnEvent.functionName = "PowerMixProToPowerMixProAnimation";


        aText = gameObject.GetComponent<TextMesh>("Frame_1/Word_LV");
        TDynamicTextManager.Self.AddFont(aText);
        aText.text = TUITextManager.Self.GetUIText(10007);
        aText = gameObject.GetComponent<TextMesh>("Frame_1/Word_HP");
        TDynamicTextManager.Self.AddFont(aText);
        aText.text = TUITextManager.Self.GetUIText(10033);
        aText = gameObject.GetComponent<TextMesh>("Frame_1/Word_SLV");
        TDynamicTextManager.Self.AddFont(aText);
        aText.text = TUITextManager.Self.GetUIText(10032);
        aText = gameObject.GetComponent<TextMesh>("Frame_1/Word_ATK");
        TDynamicTextManager.Self.AddFont(aText);
        aText.text = TUITextManager.Self.GetUIText(10034);
        aText = gameObject.GetComponent<TextMesh>("Frame_1/Word_ANA");
        TDynamicTextManager.Self.AddFont(aText);
        aText.text = TUITextManager.Self.GetUIText(10035);

        mWord_Name = gameObject.GetComponent<TextMesh>("Frame_1/Word_Name");
        TDynamicTextManager.Self.AddFont(mWord_Name);

        mWord_LvBefore = gameObject.GetComponent<TextMesh>("Frame_1/Word_LV_Num");
        TDynamicTextManager.Self.AddFont(mWord_LvBefore);
        mWord_HpBefore = gameObject.GetComponent<TextMesh>("Frame_1/Word_HP_Num");
        TDynamicTextManager.Self.AddFont(mWord_HpBefore);
        mWord_SLvBefore = gameObject.GetComponent<TextMesh>("Frame_1/Word_SLV_Num");
        TDynamicTextManager.Self.AddFont(mWord_SLvBefore);
        mWord_AtkBefore = gameObject.GetComponent<TextMesh>("Frame_1/Word_ATK_Num");
        TDynamicTextManager.Self.AddFont(mWord_AtkBefore);
        mWord_RHpBefore = gameObject.GetComponent<TextMesh>("Frame_1/Word_ANA_Num");
        TDynamicTextManager.Self.AddFont(mWord_RHpBefore);

        aText = gameObject.GetComponent<TextMesh>("MixBtn/Word_Coins");
        TDynamicTextManager.Self.AddFont(aText);
        // Static cost caption; the number itself goes into mWord_Cost when SetSoldierMain runs.
        aText.text = TUITextManager.Self.GetUIText(10038).ToHtmlColor("#66ffff");

        aText = gameObject.GetComponent<TextMesh>("Frame_2/Word_Necessary");
        TDynamicTextManager.Self.AddFont(aText);
        aText.text = TUITextManager.Self.GetUIText(10045).ToHtmlColor("#000000");

        mWord_Cost = gameObject.GetComponent<TextMesh>("MixBtn/Word_Coins_Num");
        TDynamicTextManager.Self.AddFont(mWord_Cost);

        aText = gameObject.GetComponent<TextMesh>("Frame_3/Word_After");
        TDynamicTextManager.Self.AddFont(aText);
        aText.text = TUITextManager.Self.GetUIText(10255).ToHtmlColor("#FFFF99");
        aText = gameObject.GetComponent<TextMesh>("Frame_3/Word_LV");
        TDynamicTextManager.Self.AddFont(aText);
        aText.text = TUITextManager.Self.GetUIText(10007).ToHtmlColor("#000000");
        aText = gameObject.GetComponent<TextMesh>("Frame_3/Word_HP");
        TDynamicTextManager.Self.AddFont(aText);
        aText.text = TUITextManager.Self.GetUIText(10033).ToHtmlColor("#000000");
        aText = gameObject.GetComponent<TextMesh>("Frame_3/Word_SLV");
        TDynamicTextManager.Self.AddFont(aText);
        aText.text = TUITextManager.Self.GetUIText(10032).ToHtmlColor("#000000");
        aText = gameObject.GetComponent<TextMesh>("Frame_3/Word_ATK");
        TDynamicTextManager.Self.AddFont(aText);
        aText.text = TUITextManager.Self.GetUIText(10034).ToHtmlColor("#000000");
        aText = gameObject.GetComponent<TextMesh>("Frame_3/Word_ANA");
        TDynamicTextManager.Self.AddFont(aText);
        aText.text = TUITextManager.Self.GetUIText(10035).ToHtmlColor("#000000");

        mWord_LvAfter = gameObject.GetComponent<TextMesh>("Frame_3/Word_LV_Num");
        TDynamicTextManager.Self.AddFont(mWord_LvAfter);
        mWord_HpAfter = gameObject.GetComponent<TextMesh>("Frame_3/Word_HP_Num");
        TDynamicTextManager.Self.AddFont(mWord_HpAfter);
        mWord_SLvAfter = gameObject.GetComponent<TextMesh>("Frame_3/Word_SLV_Num");
        TDynamicTextManager.Self.AddFont(mWord_SLvAfter);
        mWord_AtkAfter = gameObject.GetComponent<TextMesh>("Frame_3/Word_ATK_Num");
        TDynamicTextManager.Self.AddFont(mWord_AtkAfter);
        mWord_RHpAfter = gameObject.GetComponent<TextMesh>("Frame_3/Word_ANA_Num");
        TDynamicTextManager.Self.AddFont(mWord_RHpAfter);

        // The before picture sits above the material row (y 134) and the after picture sits below
        // it (y -188), both at 0.8 scale.
        mSoldierBefore = new GameObject("SoldierBefore");
        mSoldierBefore.transform.parent = transform;
        mSoldierBefore.LocalScale(new Vector3(0.8f, 0.8f, 0.8f));
        mSoldierBefore.LocalPostion(new Vector3(-196, 134, 0));

        mSoldierAfter = new GameObject("SoldierAfter");
        mSoldierAfter.transform.parent = transform;
        mSoldierAfter.LocalScale(new Vector3(0.8f, 0.8f, 0.8f));
        mSoldierAfter.LocalPostion(new Vector3(-196, -188, 0));

        mSoldierSub = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            mSoldierSub[i] = new GameObject("SoldierSubIcon_" + i);
            mSoldierSub[i].transform.parent = transform;
            mSoldierSub[i].LocalScale(new Vector3(0.8f, 0.8f, 0.8f));
            // Icons are spaced 100 units apart starting at x -196, so slot 4 lands at x 204.
            mSoldierSub[i].LocalPostion(new Vector3(-196f + 100 * i, -8, 0));
        }

        mSubIndexAy = new int[5];
        mSubNumberAy = new int[5];
        // Every slot stays at -1 with a count of 0 until SetSoldierMain fills them.
        ClearIndexAy();

        mCost = 0;
    }

    public void Free()
    {
        GameObject.Destroy(gameObject);
    }

    /// <summary>
    /// Runs before each selection pass, so materials chosen for an earlier soldier never carry over
    /// into the new preview.
    /// </summary>
    private void ClearIndexAy()
    {
        for (int i = 0; i < 5; ++i)
        {
            mSubIndexAy[i] = -1;
            mSubNumberAy[i] = 0;
        }
    }

    private IEnumerator SetSoldierMain(TSaveItem iItem)
    {
        TFileMonsterDataC aDataOrig = TFileMonster.Self.mMonster.FindData(iItem.ID);

        TFileMonsterDataC aData;
        // A nonzero PID makes aData the target monster. Otherwise an empty record with five zero
        // UIDAy entries means no materials are required, and the after stats come from its default
        // fields.
        if (aDataOrig.PID != 0)
        {
            aData = TFileMonster.Self.mMonster.FindData(aDataOrig.PID);
        }
        else
        {
            aData = new TFileMonsterDataC();
            aData.UIDAy = new int[5];
        }

        int aCount = GManData.mPlayer.ItemAy.Length;

        TSaveEItem aWeaponItem = new TSaveEItem();
        TSaveEItem aEquipItem = new TSaveEItem();
        TSaveEItem aItemItem = new TSaveEItem();
        TWeaponRefineStatusAdd aWeaponRefineData = new TWeaponRefineStatusAdd();
        TWeaponRefineStatusAdd aEquipRefineData = new TWeaponRefineStatusAdd();
        TWeaponRefineStatusAdd aItemRefineData = new TWeaponRefineStatusAdd();
        TFileEquipDataC aWeaponData = new TFileEquipDataC();
        TFileEquipDataC aEquipData = new TFileEquipDataC();
        TFileEquipDataC aItemData = new TFileEquipDataC();

        // EquipAy entries are 1-based indices into EItemAy, and 0 means empty. Slot 0 is the
        // weapon, and its picture is drawn on both the before and the after soldier.
        if (iItem.EquipAy[0] <= 0)
        {
            yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetMonterPic(mSoldierBefore, (int)iItem.ID, true, true, iItem.Lv, 0, iItem.FWP, iItem.EMK, iItem.Mark));
            yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetMonterPic(mSoldierAfter, aData.ID, true, true, 1, 0, 0, 0, iItem.Mark));
        }
        else
        {
            yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetMonterPic(mSoldierBefore, (int)iItem.ID, true, true, iItem.Lv, GManData.mPlayer.EItemAy[iItem.EquipAy[0] - 1].ID, iItem.FWP, iItem.EMK, iItem.Mark));
            yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetMonterPic(mSoldierAfter, aData.ID, true, true, 1, GManData.mPlayer.EItemAy[iItem.EquipAy[0] - 1].ID, 0, 0, iItem.Mark));

            aWeaponData = TEquip.Self.mData.FindData(GManData.mPlayer.EItemAy[iItem.EquipAy[0] - 1].ID);
            aWeaponItem = GManData.mPlayer.EItemAy[iItem.EquipAy[0] - 1];
            aWeaponRefineData = TWeaponRefineData.Self.mWeaponRefineData.FindData(aWeaponItem.AddLv);
        }

        // Slots 1 and 2 add to HP and RHp. When a slot is empty, its data, item and refine objects
        // stay as freshly constructed defaults for the stat calls below.
        if (iItem.EquipAy[1] != 0)
        {
            aEquipData = TEquip.Self.mData.FindData(GManData.mPlayer.EItemAy[iItem.EquipAy[1] - 1].ID);
            aEquipItem = GManData.mPlayer.EItemAy[iItem.EquipAy[1] - 1];
            aEquipRefineData = TWeaponRefineData.Self.mWeaponRefineData.FindData(aEquipItem.AddLv);
        }
        if (iItem.EquipAy[2] != 0)
        {
            aItemData = TEquip.Self.mData.FindData(GManData.mPlayer.EItemAy[iItem.EquipAy[2] - 1].ID);
            aItemItem = GManData.mPlayer.EItemAy[iItem.EquipAy[2] - 1];
            aItemRefineData = TWeaponRefineData.Self.mWeaponRefineData.FindData(aItemItem.AddLv);
        }

        if (aDataOrig.PID != 0)
        {
            // Example: STAR 3 and MLLV 50 give 3 * 100 * 50 = 15000. A soldier with no PID costs
            // 0.
            mCost = aDataOrig.STAR * 100 * aDataOrig.MLLV;
        }
        else
        {
            mCost = 0;
        }

        // Clears the slots right before the scan, because the scan appends to mSubNumberAy and
        // tests mSubIndexAy against -1.
        ClearIndexAy();

        // For each required UID, scans the whole roster for items with that ID. It rejects items
        // already picked for an earlier slot or listed in any of the five teams, the PvP team or
        // the DBattle team. Among the rest it keeps the one with the fewest EMK marks.
        for (int i = 0; i < 5; ++i)
        {
            if (aData.UIDAy[i] <= 0)
                continue;

            for (int j = 0; j < aCount; j++)
            {
                if (GManData.mPlayer.ItemAy[j].ID == aData.UIDAy[i])
                {
                    bool aFlag = false;
                    // Only slots before i are checked, and their picks are final by now because
                    // the outer loop finishes one slot before starting the next.
                    for (int k = 0; k < i; k++)
                    {
                        if (mSubIndexAy[k] == j)
                        {
                            aFlag = true;
                        }
                    }
                    for (int z = 0; z < 5; z++)
                    {
                        for (int y = 0; y < 5; y++)
                        {
                            // Team arrays store the ItemAy index plus one, so a stored 0 becomes
                            // -1 and never matches an index j.
                            if (GManData.mPlayer.TeamDataAy[z].DataAy == null)
                                continue;
                            if (GManData.mPlayer.TeamDataAy[z].DataAy[y] - 1 == j)
                            {
                                aFlag = true;
                            }
                        }
                    }
                    for (int z = 0; z < GManData.mPlayer.PvPTeam.Length; z++)
                    {
                        if (GManData.mPlayer.PvPTeam == null)
                            continue;
                        if (GManData.mPlayer.PvPTeam[z] - 1 == j)
                        {
                            aFlag = true;
                        }
                    }
                    for (int z = 0; z < GManData.mPlayer.DBattleTeam.Length; z++)
                    {
                        if (GManData.mPlayer.DBattleTeam == null)
                            continue;
                        if (GManData.mPlayer.DBattleTeam[z] - 1 == j)
                        {
                            aFlag = true;
                        }
                    }

                    // The first eligible match is taken. A later match replaces it only when the
                    // current pick has more EMK marks, so ties keep the earlier index. Example:
                    // current pick with 3 marks, candidate with 1: IsItem1Greater returns 1, and j
                    // becomes the pick.
                    if (!aFlag)
                    {
                        mSubNumberAy[i]++;

                        if (mSubNumberAy[i] >= 2)
                        {
                            if (mSubIndexAy[i] != -1)
                            {
                                if (IsItem1Greater(GManData.mPlayer.ItemAy[mSubIndexAy[i]], GManData.mPlayer.ItemAy[j]) > 0)
                                {
                                    mSubIndexAy[i] = j;
                                }
                            }
                        }
                        else if (mSubIndexAy[i] == -1)
                        {
                            mSubIndexAy[i] = j;
                        }
                    }
                }
            }
        }

        // Unused slots are hidden. Required slots draw either the chosen roster item with its
        // level and marks, or the bare required monster at level 1.
        for (int i = 0; i < 5; ++i)
        {
            if (aData.UIDAy[i] <= 0)
                mSoldierSub[i].SetActive(false);
            else
            {
                if (mSubIndexAy[i] < 0)
                {
                    yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetMonterPic(mSoldierSub[i], aData.UIDAy[i], true, true, 1));
                }
                else
                {
                    yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetMonterPic(mSoldierSub[i], aData.UIDAy[i], true, true, GManData.mPlayer.ItemAy[mSubIndexAy[i]].Lv, 0, 0, GManData.mPlayer.ItemAy[mSubIndexAy[i]].EMK, GManData.mPlayer.ItemAy[mSubIndexAy[i]].Mark));
                }
                mSoldierSub[i].SetActive(true);

                MSoldierIcon aIcon = mSoldierSub[i].AddComponent<MSoldierIcon>("SoldierFrame");
                aIcon.Initialize();
                // A darkened icon means the slot has no material; the mix handler refuses while
                // any such slot remains.
                if (mSubIndexAy[i] < 0)
                    aIcon.SwitchDarken(true);
            }
        }

        // Sets the in-use mark on a material icon when its chosen ItemAy index also appears, plus
        // one, in one of the five team lists.
        for (int i = 0; i < 5; ++i)
        {
            for (int j = 0; j < 5; j++)
            {
                if (GManData.mPlayer.TeamDataAy[i].DataAy == null)
                    continue;
                for (int k = 0; k < mSubIndexAy.Length; k++)
                {
                    if (mSubIndexAy[k] == -1)
                        continue;
                    if (GManData.mPlayer.TeamDataAy[i].DataAy[j] - 1 == mSubIndexAy[k])
                    {
                        mSoldierSub[k].GetComponent<MSoldierIcon>("SoldierFrame").SwitchUseIcon(true);
                    }
                }
            }
        }

        // Name and before values come from the original data and the soldier's own level, Mark and
        // skill level.
        mWord_Name.text = TUITextManager.Self.GetUIText(aDataOrig.NameID).ToHtmlColor("#FFFF99");
        mWord_LvBefore.text = iItem.Lv.ToString();

        // Each stat pairs a CalcStats curve with one equipment slot: HP with EquipAy[1], attack
        // with the weapon in EquipAy[0], and RHp with EquipAy[2].
        int aStats = Puzzle.CalcStats(Convert.ToInt32(aDataOrig.HP), Convert.ToInt32(aDataOrig.MHP), Convert.ToInt32(aDataOrig.HPM), Convert.ToInt32(iItem.Lv), Convert.ToInt32(aDataOrig.MLV), iItem.Mark) + Puzzle.CalcToolStats(aEquipData, aEquipRefineData, aEquipItem);
        mWord_HpBefore.text = aStats.ToString();
        aStats = Puzzle.CalcStats(Convert.ToInt32(aDataOrig.ATB), Convert.ToInt32(aDataOrig.MAT), Convert.ToInt32(aDataOrig.ATM), Convert.ToInt32(iItem.Lv), Convert.ToInt32(aDataOrig.MLV), iItem.Mark) + Puzzle.CalcToolStats(aWeaponData, aWeaponRefineData, aWeaponItem);
        mWord_AtkBefore.text = aStats.ToString();
        aStats = Puzzle.CalcStats(Convert.ToInt32(aDataOrig.REB), Convert.ToInt32(aDataOrig.MRE), Convert.ToInt32(aDataOrig.REM), Convert.ToInt32(iItem.Lv), Convert.ToInt32(aDataOrig.MLV), iItem.Mark) + Puzzle.CalcToolStats(aItemData, aItemRefineData, aItemItem);
        mWord_RHpBefore.text = aStats.ToString();
        mWord_SLvBefore.text = iItem.NSkillLv.ToString();


        // Experience beyond what the original curve needs at NLLV is fed into the target's EXP
        // curve. For example, 5000 experience against a CalcExperience result of 4000 leaves 1000
        // to place the new level; a shortfall gives level 1.
        int aExtraExp = Convert.ToInt32(iItem.Experience) - Puzzle.CalcExperience(Convert.ToInt32(aDataOrig.EXP), Convert.ToInt32(aDataOrig.NLLV));
        int aLvAfter;
        if (aExtraExp >= 0)
        {
            aLvAfter = Puzzle.CalcCurrentLv(aExtraExp, Convert.ToInt32(aData.EXP));
        }
        else
        {
            aLvAfter = 1;
        }

        mWord_LvAfter.text = aLvAfter.ToString().ToHtmlColor("#000000");

        // After stats use the target's curves at the new level, with the same equipment bonuses
        // and Mark; the skill level is shown unchanged.
        aStats = Puzzle.CalcStats(Convert.ToInt32(aData.HP), Convert.ToInt32(aData.MHP), Convert.ToInt32(aData.HPM), aLvAfter, Convert.ToInt32(aData.MLV), iItem.Mark) + Puzzle.CalcToolStats(aEquipData, aEquipRefineData, aEquipItem);
        mWord_HpAfter.text = aStats.ToString().ToHtmlColor("#000000");
        aStats = Puzzle.CalcStats(Convert.ToInt32(aData.ATB), Convert.ToInt32(aData.MAT), Convert.ToInt32(aData.ATM), aLvAfter, Convert.ToInt32(aData.MLV), iItem.Mark) + Puzzle.CalcToolStats(aWeaponData, aWeaponRefineData, aWeaponItem);
        mWord_AtkAfter.text = aStats.ToString().ToHtmlColor("#000000");
        aStats = Puzzle.CalcStats(Convert.ToInt32(aData.REB), Convert.ToInt32(aData.MRE), Convert.ToInt32(aData.REM), aLvAfter, Convert.ToInt32(aData.MLV), iItem.Mark) + Puzzle.CalcToolStats(aItemData, aItemRefineData, aItemItem);
        mWord_RHpAfter.text = aStats.ToString().ToHtmlColor("#000000");
        mWord_SLvAfter.text = iItem.NSkillLv.ToString().ToHtmlColor("#000000");

        mWord_Cost.text = mCost.ToString().ToHtmlColor("#66ffff");

        // With no PID there is nothing to mix into, so the button is disabled.
        if (aDataOrig.PID != 0)
        {
            mMixBtnEvent.enabled = true;
        }
        else
        {
            mMixBtnEvent.enabled = false;
        }
    }

    /// <summary>
    /// Records the roster index before building the preview, so the mix handler and the animation
    /// coroutine act on the same soldier that was shown.
    /// </summary>
    public IEnumerator SetSoldierMainIndex(int iIndex)
    {
        TSaveItem aItem = GManData.mPlayer.ItemAy[iIndex];

        mSoldierIndexMain = iIndex;

        yield return MGameSys.DoStartCoroutine(SetSoldierMain(aItem));
    }

    /// <summary>
    /// Previews a monster by ID using a fresh level 1 save item. mSoldierIndexMain keeps its
    /// earlier value, so a mix started afterwards acts on that earlier soldier.
    /// </summary>
    public IEnumerator SetSoldierMainID(int iID)
    {
        TSaveItem aItem = new TSaveItem(true);
        aItem.Lv = 1;
        aItem.ID = Convert.ToUInt16(iID);

        yield return MGameSys.DoStartCoroutine(SetSoldierMain(aItem));
    }

    /// <summary>
    /// Makes this the current UI, shows it, and registers a back button that calls
    /// PowerMixProToSoldierList.
    /// </summary>
    public void SoldierInfoToPowerMixPro()
    {
        TMainUIManger.Self.mUI.mNowUI = this;
        Show();

        TMainUIManger.Self.BackBtn("PowerMixProToSoldierList", gameObject, TUITextManager.Self.GetUIText(10028));
    }

    /// <summary>
    /// Re-activates the soldier list and hands navigation back to it before hiding this screen.
    /// </summary>
    public void PowerMixProToSoldierList(GameObject iGO)
    {
        TSoldierListManager.Self.mObj.SetActive(true);
        TMainUIManger.Self.mUI.RetrunBack(TSoldierListManager.Self.mObj, "PowerMixProToSoldierList");
        UnShow();

        GMsgCommon.Send_PlayerAction_Msg(StatusIcon.None);
    }

    /// <summary>
    /// Checks the money first, then that every slot the target requires has a chosen material. On
    /// the first failure it shows a message and returns. It rebuilds aData from mSoldierIndexMain
    /// instead of reusing SetSoldierMain's locals. It only sends the request and changes no items
    /// itself.
    /// </summary>
    public void PowerMixProToPowerMixProAnimation()
    {
        if (GManData.mPlayer.Money < mCost)
        {
            MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200116), string.Empty, null);
            return;
        }

        TFileMonsterDataC aData;
        TFileMonsterDataC aDataOrig = TFileMonster.Self.mMonster.FindData(GManData.mPlayer.ItemAy[mSoldierIndexMain].ID);
        if (aDataOrig.PID != 0)
        {
            aData = TFileMonster.Self.mMonster.FindData(aDataOrig.PID);
        }
        else
        {
            aData = new TFileMonsterDataC();
            aData.UIDAy = new int[5];
        }

        for (int i = 0; i < 5; ++i)
        {
            if (mSubIndexAy[i] < 0)
            {
                if (aData.UIDAy[i] > 0)
                {
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(10192), string.Empty, null);
                    return;
                }
            }
        }

        GMsgPowerMix.Send_PowerMixPro_Msg();
    }

    public IEnumerator PowerMixProToPowerMixProAnimation_Coroutine()
    {
        int aCount = 0;

        // Fills the animation screen from the soldier at mSoldierIndexMain, passing its EID and ID
        // with its Mark.
        TSoldierPowerMixManager.Self.mAnimationObj.SetActive(true);

        TSaveItem aItem = GManData.mPlayer.ItemAy[mSoldierIndexMain];
        TFileMonsterDataC aData = TFileMonster.Self.mMonster.FindData(aItem.ID);

        yield return MGameSys.Self.StartCoroutine(TSoldierPowerMixManager.Self.mAnimationUI.SetSoldierInfo(aData.EID, aItem.Mark));
        yield return MGameSys.Self.StartCoroutine(TSoldierPowerMixManager.Self.mAnimationUI.SetSoldier2Info(aData.ID, aItem.Mark));

        // Clears the previous sub icons, then places one for each slot that has a material,
        // keeping the slot number as the icon position.
        TSoldierPowerMixManager.Self.mAnimationUI.ClearSub();

        // The icons read ItemAy through mSubIndexAy, so they must be set before the removal loop
        // below. aCount records how many slots had a material.
        for (int i = 0; i < 5; ++i)
        {
            if (mSubIndexAy[i] != -1)
            {
                yield return MGameSys.Self.StartCoroutine(TSoldierPowerMixManager.Self.mAnimationUI.SetSoldierIconSub(GManData.mPlayer.ItemAy[mSubIndexAy[i]].ID, i));
                aCount++;
            }
        }

        TSoldierPowerMixManager.Self.mAnimationUI.mSubCount = aCount;

        // Removes each chosen material by its ItemAy index, going through the slots in order 0 to
        // 4.
        for (int i = 0; i < 5; ++i)
        {
            if (mSubIndexAy[i] != -1)
            {
                GManData.RemoveItem(mSubIndexAy[i]);
            }
        }

        // Refreshes the soldier list's selection, icons, box count and material panel after the
        // roster change.
        TSoldierListManager.Self.mUI.ClearMultiSelection();
        TSoldierListManager.Self.mUI.ResetIconState();
        TSoldierListManager.Self.mUI.UpdateBoxNum();
        TSoldierListManager.Self.mUI.UpdatePanel2Info_PowerMixChooseSub();

        // Clears mIsBuild on the team-building UIs whose managers currently exist.
        if (TTeamBuildManager.Self != null)
        {
            TTeamBuildManager.Self.mUI.mIsBuild = false;
        }
        if (TPVPTeamBuildManager.Self != null)
        {
            TPVPTeamBuildManager.Self.mUI.mIsBuild = false;
        }

        // Hands navigation to the animation object and hides this screen.
        TMainUIManger.Self.mUI.RetrunBack(TSoldierPowerMixManager.Self.mAnimationObj, "PowerMixProToPowerMixProAnimation");
        UnShow();
    }

    /// <summary>
    /// Counts how many of EMK bits 0 to 7 GMark.Is reports for each item. It returns 1 if item1 has
    /// more, 0 if the counts are equal, and -1 otherwise. The material scan uses a positive result
    /// to swap to the less-marked candidate.
    /// </summary>
    private int IsItem1Greater(TSaveItem iItem1, TSaveItem iItem2)
    {
        int aItem1Stars = 0;
        int aItem2Stars = 0;

        for (int i = 0; i < 8; ++i)
        {
            if (GMark.Is(iItem1.EMK, i))
                aItem1Stars++;
            if (GMark.Is(iItem2.EMK, i))
                aItem2Stars++;
        }

        if (aItem1Stars > aItem2Stars)
            return 1;
        else if (aItem1Stars == aItem2Stars)
            return 0;

        return -1;
    }
}
