/*
 * Client-side request and reply handlers for entering stages, claiming stage rewards, resetting
 * the map and starting PvP fights. Each Send_ method runs local checks, calls
 * TConnectManager.Self.Open(), clears GSocket, pushes fields through TPacket in a fixed order, and
 * sends them under ECommand.War with a sub-command. The matching Rec_ method calls Open(false),
 * reads a leading status byte and then reads the rest in the order the server wrote it. Results
 * land in static fields (mData, mSiegeWarData, mBonusData, mSiegeBonusData, the team arrays),
 * which other code reads after the scene change these handlers start. When CSystem.sStandaloneFlag
 * is set, some senders skip the network and act locally.
 */
using UnityEngine;
using System;
using FirePanda;

/// <summary>
/// Value bundle of one Byte LoginMin and three int amounts; the constructor copies each argument
/// into the field of the same name.
/// </summary>
public struct TLoginGift
{
    public Byte LoginMin;
    public int Money;
    public int Diamond;
    public int SMoney;

    public TLoginGift(Byte iLoginMin, int iMoney, int iDiamond, int iSMoney)
    {
        LoginMin = iLoginMin;
        Money = iMoney;
        Diamond = iDiamond;
        SMoney = iSMoney;
    }
}

/// <summary>
/// Static-only holder: every member is static, so all callers share one copy of the last reply
/// data.
/// </summary>
public class GMsgWar
{
    /// <summary>
    /// Written by both the normal-war and the YY-war success replies, so it holds whichever entered
    /// last.
    /// </summary>
    public static TMissonResultType mData;
    /// <summary>
    /// Written only by the siege-war success reply.
    /// </summary>
    public static TMissonResultType mSiegeWarData;
    /// <summary>
    /// Filled by reward reply kinds 1 and 3 and by the standalone reward path in
    /// Send_GetWarBonus_Msg.
    /// </summary>
    public static TMissonResultSave mBonusData;
    /// <summary>
    /// Filled only by reward reply kind 2, which also raises NPID2 from its WID.
    /// </summary>
    public static TPMissonResult mSiegeBonusData;

    /// <summary>
    /// Set to true on a successful reward reply; nothing in this file sets it back to false.
    /// </summary>
    public static bool mIsGetBonus;
    public static string mEnemyName;
    public static string mLeftName;
    public static string mRightName;

    /// <summary>
    /// Both team arrays are nulled at the start of every PvP reply and set only after a full
    /// successful parse, so they stay null after a failed or malformed reply.
    /// </summary>
    public static TPushFightHum[] mPlayerTeam;
    public static TPushFightHum[] mEnemyTeam;
    /// <summary>
    /// True when the first byte after a successful PvP status is nonzero.
    /// </summary>
    public static bool mPvPResult;
    // 進入單人副本
    public static void Send_IntoNormalWar_Msg(int iWarID,bool BuyClear=false)
    {
        // The weekday comes from the server time, not the device clock, so the weekend rule
        // follows the server.
        DayOfWeek dayOfWeek = GManData.mSeverTime.DotNETDateTime.DayOfWeek;
        
        if(dayOfWeek == DayOfWeek.Saturday || dayOfWeek == DayOfWeek.Sunday)
        {
            // On weekends the requirement is half the war's ENG, using integer division: ENG 9
            // needs 4, so Energy 4 passes.
            if(TFileWar.Self.mWar.FindData(iWarID).ENG/2 > GManData.mPlayer.Energy)
            {
                Debug.Log("能量不足");

                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200100), string.Empty, TMainUIManger.Self.mUI.STABtnEvent);
                TMainUIManger.Self.mUI.ToLobby();
                return;
            }
        }
        else{
            if (TFileWar.Self.mWar.FindData(iWarID).ENG > GManData.mPlayer.Energy)
            {
                Debug.Log("能量不足");

                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200100), string.Empty, TMainUIManger.Self.mUI.STABtnEvent);
                TMainUIManger.Self.mUI.ToLobby();
                return;
            }
        }
        
        // IDs above 20000 are checked again against the full ENG on every day. On a Saturday, a
        // war with ENG 10 and Energy 6 passes the halved check (needs 5) but fails here.
        if (iWarID > 20000)
        {
            if (TFileWar.Self.mWar.FindData(iWarID).ENG > GManData.mPlayer.Energy)
            {
                Debug.Log("能量不足");

                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200100), string.Empty, TMainUIManger.Self.mUI.STABtnEvent);
                TMainUIManger.Self.mUI.ToLobby();
                return;
            }
        }

        // CheckBoxNum returning false aborts the send, while CheckPowerLeader below aborts on
        // true; the two checks have opposite senses.
        if (!TMainUIManger.Self.mUI.CheckBoxNum())
        {
            return;
        }

        if (TMainUIManger.Self.mUI.CheckPowerLeader())
        {
            return;
        }



        Debug.Log("UseEnergy:" + TFileWar.Self.mWar.FindData(iWarID).ENG);
        // Offline mode deducts the full ENG, even on weekends, and enters the game with no server
        // round trip, so mData is not refreshed.
        if (CSystem.sStandaloneFlag)
        {
            GManData.mPlayer.Energy -= TFileWar.Self.mWar.FindData(iWarID).ENG;


            MGameSys.Self.StartCoroutine(MMapChanSys.Self.ToGame());
            return;
        }

        // Paired with Open(false) at the top of the matching Rec_ handler.
        TConnectManager.Self.Open();

        Debug.Log("Send_IntoNormalWar_Msg");
        // Clears any earlier contents so the packet holds only this request: int war ID, byte
        // helper index, byte BuyClear flag.
        GSocket.Clear();
        TPacket.PushInt(iWarID);
        //助陣武將ID
        if (GManData.mHelpFriendSoldier.Friend.ManID != 0)
        {
            // The index from FindFriendIdx is cast to Byte, which truncates in C#'s default
            // unchecked context. The value 0 is also what gets sent when there is no helper.
            TPacket.PushByte((Byte)GManData.FindFriendIdx(GManData.mHelpFriendSoldier.Friend.ManID));
        }
        else
        {
            TPacket.PushByte((Byte)0);
        }

        // BuyClear is encoded as a byte, 1 or 0.
        if (BuyClear)
        {
            TPacket.PushByte((Byte)1);
        }
        else
        {
            TPacket.PushByte((Byte)0);
        }


        GSocket.SendMsg((int)ECommand.War, (int)EMsg.Command_War.NormalIn);
    }

    /// <summary>
    /// Status 1 stores the JSON payload in mData and starts loading the game. Status 2 reads a
    /// reason byte and hands it to IntoNormalWarResult. Status 3 only updates the clear-stage
    /// settings. Any other status is ignored without a message.
    /// </summary>
    public static void Rec_IntoNormalWar_Msg(ref TNetMsg iMsg)
    {
        TConnectManager.Self.Open(false);

        Debug.Log("Rec_IntoNormalWar_Msg");
        Byte Value = iMsg.GetMsgToByte();
        switch (Value)
        {
            //成功
            case 1:
                // mData must be assigned before ToGame starts, because the coroutine runs later
                // and the game scene can read it then.
                mData = iMsg.GetMsgToJsonType<TMissonResultType>();

                MGameSys.Self.StartCoroutine(MMapChanSys.Self.ToGame());
                break;
            //進入失敗
            case 2:
                Byte MsgID = iMsg.GetMsgToByte();
                IntoNormalWarResult(MsgID);
                

                break;
            //VipClearStageCD用來Debug顯示'開放一天'
            case 3:
                Byte isVip = iMsg.GetMsgToByte();
                if (isVip == 1)
                {
                    PuzzleConst.VipBuyClearStage = true;//查看是不是購買清關模式

                }
                else
                {
                    PuzzleConst.VipBuyClearStage = false;

                }
                // This second byte is read only after the VIP flag byte; the read order must match
                // the server's write order.
                GManData.mPlayer.VipClearStageCD = iMsg.GetMsgToByte();
                // Multiplies by 60: a VipClearStageCD of 5 gives ClearStageSec 300.
                PuzzleConst.ClearStageSec = GManData.mPlayer.VipClearStageCD * 60;
                break;
        }
    }
    /*
    進入副本失敗的收到Msg

    
    */
    private static void IntoNormalWarResult(int iKind)
    {
        //進入失敗
        switch (iKind)
        {
            case (0):
            case (4):
            case (6):
            case (7):
                Debug.Log("不能進入");
                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200102), string.Empty);
                break;
            case (1):
                //Check Etc or value error
                Debug.Log("錯誤訊息:" + iKind);
                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200065), string.Empty);
                break;
            case (2):
                Debug.Log("能量不足");
                // Two refresh requests are sent before moving to the lobby, so the energy value
                // shown locally can be corrected from the server.
                GMsgCommon.Send_GetPlayerData_Msg((ushort)2);
                GMsgCommon.Send_GetPlayerData_Msg((ushort)4, (Byte)1);
                TMainUIManger.Self.mUI.ToLobby();
                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200100), string.Empty, TMainUIManger.Self.mUI.STABtnEvent);
                break;
            case (3):
                Debug.Log("武將擁有數達上限");
                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200091), string.Empty);
                // Opens the soldier box after the message so the player can free space before
                // trying again.
                TMainUIManger.Self.mUI.ShowSoldierBox();
                break;
            case (5):
                Debug.Log("無此好友");
                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200107), string.Empty);
                // Re-requests player data with a different code than the energy case, then stays
                // on the current screen.
                GMsgCommon.Send_GetPlayerData_Msg((ushort)5);
                break;
            case (8):
                Debug.Log("進入時間錯誤");
                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200101), string.Empty);
                GMsgCommon.Send_GetPlayerData_Msg((ushort)4, (Byte)1);
                TMainUIManger.Self.mUI.ToLobby();
                break;
            case (9):
                Debug.Log("遊玩次數超過上限");
                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200130), string.Empty);
                GMsgCommon.Send_GetPlayerData_Msg((ushort)4, (Byte)1);
                TMainUIManger.Self.mUI.ToLobby();
                break;

            case (10):
                Debug.Log("統御力不足");
                // The message's button callback goes to team building, while ToLobby is called
                // straight away as well.
                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200131), string.Empty,TMainUIManger.Self.mUI.ToTeamBuildForPowerLeader);
                GMsgCommon.Send_GetPlayerData_Msg((ushort)4, (Byte)1);
                TMainUIManger.Self.mUI.ToLobby();
                break;
            default:
                //Check Etc or value error
                Debug.Log("錯誤訊息:" + iKind);
                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200065), string.Empty);
                break;
        }
    }
    //取得副本獎勵
    public static void Send_GetWarBonus_Msg(int iWarID)
    {
        if (CSystem.sStandaloneFlag)
        {
            mBonusData = new TMissonResultSave();

            mBonusData.WID = 101;
            mBonusData.MN = 100;
            mBonusData.EXP = 100;
            mBonusData.ITAy = new TMissonResultItem[10];
            for (int i = 0; i < 3; i++)
            {
                // Random.Range with int arguments excludes the maximum, so IDs fall in 1..39 and
                // levels in 1..9.
                mBonusData.ITAy[i].ID = (ushort)UnityEngine.Random.Range(1, 40);
                mBonusData.ITAy[i].LV = (Byte)UnityEngine.Random.Range(1, 10);

                GManData.AddItem(new TSaveItem(true) { ID = mBonusData.ITAy[i].ID, Lv = mBonusData.ITAy[i].LV });
            }
            // Clearance runs before the lobby transition, the same order the online kind-1 reply
            // uses.
            TFileWar.Self.Clearance();
            MGameSys.DoStartCoroutine(MMapChanSys.Self.ToLobby());
            return;
        }

        TConnectManager.Self.Open();

        Debug.Log("Send_GetWarBonus_Msg");
        GSocket.Clear();
        TPacket.PushInt(iWarID);

        GSocket.SendMsg((int)ECommand.War, (int)EMsg.Command_War.NormalReward);
    }

    /// <summary>
    /// After status 1, a SendKind byte selects the payload type and the local cost deduction. Each
    /// handled kind ends with a player-data request that resyncs with the server. Any other status
    /// goes to the tutorial and lobby handling in the else branch.
    /// </summary>
    public static void Rec_GetWarBonus_Msg(ref TNetMsg iMsg)
    {
        
        TConnectManager.Self.Open(false);

        Debug.Log("Rec_GetWarBonus_Msg");

        Byte Value = iMsg.GetMsgToByte();
        if (Value == 1)
        {
            mIsGetBonus = true;
            //0:清關模式 1:正常 2:攻城 3:友奕戰
            Byte SendKind = iMsg.GetMsgToByte();
            if (SendKind == 1)
            {
                mBonusData = iMsg.GetMsgToJsonType<TMissonResultSave>();
                Debug.Log("Money:" + mBonusData.MN);
                Debug.Log("exp:" + mBonusData.EXP);
                Debug.Log("Money:" + mBonusData.WID);
                TFileWar.Self.Clearance();
                // The cost deducted depends on the WID range. From 20000 up to 29999 it is the
                // full ENG looked up by WID. Below 20000 it is looked up by TFileWar.sNowWarID
                // instead and halved on weekends. From 30000 up it comes from TFileYYWar.
                if(mBonusData.WID>=20000&&mBonusData.WID<30000)
				{
					GManData.mPlayer.Energy -= TFileWar.Self.mWar.FindData(mBonusData.WID).ENG;
				}
				else if(mBonusData.WID<20000)
				{
					DayOfWeek dayOfWeek = GManData.mSeverTime.DotNETDateTime.DayOfWeek;
        
                    if(dayOfWeek == DayOfWeek.Saturday || dayOfWeek == DayOfWeek.Sunday)
                    {
                        // Integer division before the ushort cast: an ENG of 7 on Sunday deducts
                        // 3.
                        GManData.mPlayer.Energy -= (ushort)(TFileWar.Self.mWar.FindData(TFileWar.sNowWarID).ENG / 2);
                    }
                    else{
                       GManData.mPlayer.Energy -= TFileWar.Self.mWar.FindData(TFileWar.sNowWarID).ENG; 
                    }
				}else if(mBonusData.WID >= 30000)
				{
					GManData.mPlayer.Energy -= TFileYYWar.Self.mWar.FindData(mBonusData.WID).ENG;
				}
                // Clamps the result at 0 if the deduction pushed it below zero.
                if (GManData.mPlayer.Energy < 0)
                {
                    GManData.mPlayer.Energy = 0;
                }
                GMsgCommon.Send_GetPlayerData_Msg((ushort)4, (Byte)2);
            }
            else if (SendKind == 2)
            {
                mSiegeBonusData = iMsg.GetMsgToJsonType<TPMissonResult>();

                // NPID2 only moves upward: a stored value of 5 stays 5 for WID 3 and becomes 8 for
                // WID 8.
                if (GManData.mPlayer.NPID2 < mSiegeBonusData.WID)
                {
                    GManData.mPlayer.NPID2 = (ushort)mSiegeBonusData.WID;
                }                
                
                TFileWar.Self.SpecilClearance();
                GMsgCommon.Send_GetPlayerData_Msg((ushort)4, (Byte)2);
            }
            else if (SendKind == 3)
            {
                mBonusData = iMsg.GetMsgToJsonType<TMissonResultSave>();
                Debug.Log("Money:" + mBonusData.MN);
                Debug.Log("exp:" + mBonusData.EXP);
                Debug.Log("Money:" + mBonusData.WID);

                // Looked up before the helper branch because the money branch needs its NMN value.
                TFileYYWarDataC data = TFileYYWar.Self.mWar.FindData(mBonusData.WID);


                // A helper ManID below 4 is paid with Money, and any other ManID with Diamond.
                // Only the Diamond path increments YHSPNum.
                if (GManData.mHelpFriendSoldier.Friend.ManID < 4)
                {
                    GManData.mPlayer.Money -= data.NMN;

                    if (GManData.mPlayer.Money < 0)
                    {
                        GManData.mPlayer.Money = 0;
                    }
                }
                else
                {
                    uint needDiamond = (uint)GManData.BuyYYHelpNeedDimond();
                    // The comparison guards the unsigned subtraction: with Diamond 30, a cost of
                    // 50 sets it to 0 and a cost of 20 leaves 10.
                    if (GManData.mPlayer.KeepData.Diamond < needDiamond)
                    {
                        GManData.mPlayer.KeepData.Diamond = 0;
                    }
                    else
                    {
                        GManData.mPlayer.KeepData.Diamond -= needDiamond;
                    }
                    GManData.mPlayer.YHSPNum++;
                }

                // Same three-range energy deduction as kind 1, applied after the helper cost.
                if (mBonusData.WID >= 20000 && mBonusData.WID < 30000)
				{
					GManData.mPlayer.Energy -= TFileWar.Self.mWar.FindData(mBonusData.WID).ENG;
				}
				else if(mBonusData.WID< 20000)
				{
                    DayOfWeek dayOfWeek = GManData.mSeverTime.DotNETDateTime.DayOfWeek;
        
                    if(dayOfWeek == DayOfWeek.Saturday || dayOfWeek == DayOfWeek.Sunday)
                    {
                        GManData.mPlayer.Energy -= (ushort)(TFileWar.Self.mWar.FindData(TFileWar.sNowWarID).ENG / 2);
                    }
                    else{
                        GManData.mPlayer.Energy -= TFileWar.Self.mWar.FindData(TFileWar.sNowWarID).ENG;
                    }
				}
				else if(mBonusData.WID >= 30000)
				{
					GManData.mPlayer.Energy -= TFileYYWar.Self.mWar.FindData(mBonusData.WID).ENG;
				}
                if (GManData.mPlayer.Energy < 0)
                {
                    GManData.mPlayer.Energy = 0;
                }
                GMsgCommon.Send_GetPlayerData_Msg((ushort)4, (Byte)2);
            }
            Debug.Log("GetBonus");
        }
        else
        {

            // On failure, if GameMark flag 1 is unset and the scene is not the lobby, the flag is
            // set and tutorial completion is sent, without leaving the scene. If the flag is
            // already set, the client only returns to the lobby. In the lobby with the flag unset,
            // nothing happens.
            if (GMark.Is(GManData.mPlayer.GameMark, (byte)1) == false)
            {
                if (MMapChanSys.Self.mScene != EScene.Lobby)
                {
                    GMark.Is(ref GManData.mPlayer.GameMark, (byte)1, true);
                    GMsgCommon.Send_NewPlayerTeachFin_Msg();
                }
            }
            else if (MMapChanSys.Self.mScene != EScene.Lobby)
            {
                MGameSys.Self.StartCoroutine(MMapChanSys.Self.ToLobby());
            }

            Debug.Log("error:" + Value);
        }

    }

    // 進入攻城戰
    public static void Send_IntoSiegeWar_Msg(int iWarID, bool BuyClear = false)
    {
        // The siege path has no energy or CheckPowerLeader check; only the box count is tested.
        if (!TMainUIManger.Self.mUI.CheckBoxNum())
        {
            return;
        }


        // Offline mode enters the game directly, so sNowSpecilWarID and mSiegeWarData are not
        // updated.
        if (CSystem.sStandaloneFlag)
        {
            MGameSys.Self.StartCoroutine(MMapChanSys.Self.ToGame());
            return;
        }

        TConnectManager.Self.Open();

        // Recorded before sending, so the war ID is already stored when the reply arrives,
        // whatever the outcome.
        TFileWar.sNowSpecilWarID = iWarID;

        Debug.Log("Send_IntoSiegeWar_Msg" + iWarID);
        GSocket.Clear();
        TPacket.PushInt(iWarID);

        // A negative sFriendSelectedIdx means no friend is chosen and sends 0. Otherwise the
        // chosen entry's ManID is turned into a friend index and truncated to a byte.
        if (MFriendSelect.sFriendSelectedIdx >= 0)
        {
            TFriendPVPTeamInfoData friendData = MFriendSelect.sPVPShowData[MFriendSelect.sFriendSelectedIdx];
            TPacket.PushByte((Byte)GManData.FindFriendIdx(friendData.Friend.ManID));
        }
        else
        {
            TPacket.PushByte((Byte)0);
        }

        if (BuyClear)
        {
            TPacket.PushByte((Byte)1);
        }
        else
        {
            TPacket.PushByte((Byte)0);
        }


        GSocket.SendMsg((int)ECommand.War, (int)EMsg.Command_War.SiegeIn);
    }

    /// <summary>
    /// Status 1 stores the war data. Status 2 reports a reason code whose numbering differs from
    /// the normal-war codes. Status 3 answers the auto-with-friend request.
    /// </summary>
    public static void Rec_IntoSiegeWar_Msg(ref TNetMsg iMsg)
    {
        TConnectManager.Self.Open(false);

        Debug.Log("Rec_IntoSiegeWar_Msg");

        Byte Value = iMsg.GetMsgToByte();
        //成功
        if (Value == 1)
        {
            mSiegeWarData = iMsg.GetMsgToJsonType<TMissonResultType>();


            // The null check means that, without a live TPVPTeamBuildManager, the data is stored
            // but no transition to the game starts.
            if (TPVPTeamBuildManager.Self != null)
            {
                TPVPTeamBuildManager.Self.mUI.ToGameProcess();
            }

        }
        //進入失敗
        else if (Value == 2)
        {
            Byte MsgID = iMsg.GetMsgToByte();

            switch (MsgID)
            {
                case (2):
                    Debug.Log("武將擁有數達上限");
                    TMainUIManger.Self.mUI.ShowSoldierBox();
                    break;
                case (3):
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200107), string.Empty);
                    GMsgCommon.Send_GetPlayerData_Msg((ushort)12);
                    break;
                case 9:
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200354), string.Empty);
                    // Code 9 also switches SiegePvEAuto off, so automatic siege play stops after
                    // this failure.
                    if (PuzzleConst.SiegePvEAuto)
                    {
                        PuzzleConst.SiegePvEAuto = false;
                    }
                    break;
                default:
                    //Check Etc or value error
                    Debug.Log("ErrorID:" + MsgID);
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200065), string.Empty);
                    break;
            }
        }

        else if (Value == 3)
        {
            Byte result = iMsg.GetMsgToByte();
            
            if (result == 1)
            {
                PuzzleConst.SiegePvEAutoWithFriend = true;
                // The diamond total from the server replaces the local value instead of being
                // subtracted from it.
                GManData.mPlayer.KeepData.Diamond = iMsg.GetMsgToDWord();
            }
            else
            {
                PuzzleConst.SiegePvEAutoWithFriend = false;
                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200439), string.Empty);
            }
        }
    }
    //使用道具進入初始關卡
    public static void Send_ResetWar_Msg(Byte iKind)
    {
        TConnectManager.Self.Open();

        GSocket.Clear();
        TPacket.PushByte(iKind);
        GSocket.SendMsg((int)ECommand.War, (int)EMsg.Command_War.ResetMap);
    }

    public static void Rec_ResetWar_Msg(ref TNetMsg iMsg)
    {
        TConnectManager.Self.Open(false);

        // The kind byte comes before the result byte; swapping the two reads would mix up both
        // values.
        Byte iKind = iMsg.GetMsgToByte();

        Byte Value = iMsg.GetMsgToByte();

        //返回初始地圖
        if (iKind == 1)
        {
            if (Value == 1)
            {
                //使用道具成功
                GManData.mPlayer.NPID = 40001;
                MGameSys.Self.StartCoroutine(MLobbyMap.Self.ChangeMap(eMap.Castle));
            }
            else                                          //尚未通關該章節
            {
                Debug.Log("還未開放");
            }
        }
		//跳過卡關
        else if (iKind == 2)
        {
            if (Value == 1)
            {
                //沒有熟練度變化
                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200104), string.Empty);
            }
            else if (Value == 2)
            {
                //熟練度變化
                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200105), string.Empty);
            }
            else if (Value == 3)
            {
                //最終關
                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200106), string.Empty);
            }
        }
    }

    /// <summary>
    /// Checks the full ENG from TFileYYWar, with no weekend halving and no offline branch. Unlike
    /// the normal war, it sends the helper's ManID cast straight to Byte rather than a friend
    /// index.
    /// </summary>
    public static void Send_IntoYYWar_Msg(int iWarID, bool BuyClear = false)
    {
        if (TFileYYWar.Self.mWar.FindData(iWarID).ENG > GManData.mPlayer.Energy)
        {
            Debug.Log("能量不足");

            MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200100), string.Empty, TMainUIManger.Self.mUI.STABtnEvent);
            TMainUIManger.Self.mUI.ToLobby();
            return;
        }

        if (!TMainUIManger.Self.mUI.CheckBoxNum())
        {
            return;
        }

        if (TMainUIManger.Self.mUI.CheckPowerLeader())
        {
            return;
        }
        Debug.Log("UseEnergy:" + TFileYYWar.Self.mWar.FindData(iWarID).ENG);

        TConnectManager.Self.Open();

        Debug.Log("Send_IntoYYWar_Msg");
        GSocket.Clear();
        TPacket.PushInt(iWarID);
        // A ManID above 255 is truncated by the Byte cast.
        TPacket.PushByte((Byte)GManData.mHelpFriendSoldier.Friend.ManID);
        if (BuyClear)
        {
            TPacket.PushByte((Byte)1);
        }
        else
        {
            TPacket.PushByte((Byte)0);
        }
        GSocket.SendMsg((int)ECommand.War, (int)EMsg.Command_War.YY);
    }

    /// <summary>
    /// Works like Rec_IntoNormalWar_Msg and shares mData with it, but decodes failure reasons
    /// inline with its own code table. Here code 3 means money and codes 4 to 8 cover VIP, helper,
    /// reputation and gem conditions.
    /// </summary>
    public static void Rec_IntoYYWar_Msg(ref TNetMsg iMsg)
    {
        TConnectManager.Self.Open(false);

        Debug.Log("Rec_IntoNormalWar_Msg");
        Byte Value = iMsg.GetMsgToByte();
        switch (Value)
        {
            //成功
            case 1:
                mData = iMsg.GetMsgToJsonType<TMissonResultType>();

                MGameSys.Self.StartCoroutine(MMapChanSys.Self.ToGame());
                break;
            //進入失敗
            case 2:
                Byte kind = iMsg.GetMsgToByte();
                switch (kind)
                {
                    case (0):
                        Debug.Log("不能進入");
                        MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200102), string.Empty);
                        break;
                    case (1):
                        //Check Etc or value error
                        Debug.Log("錯誤訊息:" + kind);
                        MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200065), string.Empty);
                        break;
                    case (2):
                        Debug.Log("能量不足");
                        GMsgCommon.Send_GetPlayerData_Msg((ushort)2);
                        GMsgCommon.Send_GetPlayerData_Msg((ushort)4, (Byte)1);
                        TMainUIManger.Self.mUI.ToLobby();

                        MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200100), string.Empty, TMainUIManger.Self.mUI.STABtnEvent);
                        break;
                    case (3):
                        Debug.Log("金錢不足");
                        MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200116), string.Empty);
                        break;
                    case (4):
                        Debug.Log("Vip 不足");
                        MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200185), string.Empty);
                        break;
                    case (5):
                        Debug.Log("無此援軍");
                        MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200186), string.Empty);
                        GMsgCommon.Send_GetPlayerData_Msg((ushort)5);
                        break;
                    case (6):
                        Debug.Log("聲望不足");
                        MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200187), string.Empty);
                        break;
                    case (7):
                        Debug.Log("精英援軍使用次數達上限");
                        MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200188), string.Empty);
                        break;
                    case (8):
                        Debug.Log("寶石不足使用精英援軍");
                        MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200189), string.Empty);
                        // Only the energy and gem cases also refresh player data and return to the
                        // lobby; the other codes leave the screen as it is.
                        GMsgCommon.Send_GetPlayerData_Msg((ushort)4, (Byte)1);
                        TMainUIManger.Self.mUI.ToLobby();
                        break;
                    case (9):
                        Debug.Log("武將擁有數達上限");
                        MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200091), string.Empty);
                        TMainUIManger.Self.mUI.ShowSoldierBox();
                        break;
                    default:
                        //Check Etc or value error
                        Debug.Log("錯誤訊息:" + kind);
                        MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200065), string.Empty);
                        break;
                }


                break;
            //VipClearStageCD用來Debug顯示'開放一天'
            case 3:
                Byte isVip = iMsg.GetMsgToByte();
                if (isVip == 1)
                {
                    PuzzleConst.VipBuyClearStage = true;//查看是不是購買清關模式

                }
                else
                {
                    PuzzleConst.VipBuyClearStage = false;

                }
                GManData.mPlayer.VipClearStageCD = iMsg.GetMsgToByte();
                PuzzleConst.ClearStageSec = GManData.mPlayer.VipClearStageCD * 60;
                break;
        }
    }

    /// <summary>
    /// Sends only the target player ID, with no local energy or box checks.
    /// </summary>
    public static void Send_IntoSiegePVP(int iPlayerID)
    {
        TConnectManager.Self.Open();

        Debug.Log("Send_IntoSiegePVP");
        GSocket.Clear();
        TPacket.PushInt(iPlayerID);

        GSocket.SendMsg((int)ECommand.War, (int)EMsg.Command_War.PVP_In);
    }

    /// <summary>
    /// The team arrays are cleared before the status is read. On success, the fields are read in
    /// wire order: result byte, three ints for the random seed, the player team array, then the
    /// enemy team array.
    /// </summary>
    public static void Rec_IntoSiegePVP_Msg(ref TNetMsg iMsg)
    {
        TConnectManager.Self.Open(false);

        Debug.Log("Rec_IntoSiegePVP_Msg");
        Byte Value = iMsg.GetMsgToByte();
        mPlayerTeam = null;
        mEnemyTeam = null;

        switch (Value)
        {
            case (1):
                try
                {
                    mPvPResult = iMsg.GetMsgToByte() != 0;

                    // These three ints must be read before the JSON arrays; reading them out of
                    // order would shift every later field.
                    int lRandSeed = iMsg.GetMsgToInt();
                    int r = iMsg.GetMsgToInt();
                    int s = iMsg.GetMsgToInt();

                    TPushFightHum[] pft = iMsg.GetMsgToJsonType<TPushFightHum[]>(false);
                    TPushFightHum[] eft = iMsg.GetMsgToJsonType<TPushFightHum[]>(false);

                    // Seeds the shared random generator from the server's values before the battle
                    // starts.
                    GRandSeed.SetRandSeed(lRandSeed, r, s);


                    // The teams are assigned only after both arrays have parsed, so an exception
                    // during parsing leaves both null.
                    mPlayerTeam = pft;
                    mEnemyTeam = eft;

                    MMapChanSys.Self.mMode = ePuzzleMode.PvP;

                    GManData.bIsPVPFight = true;

                    // The PvP UI is hidden only when mPVPKind is 1; other kinds go to the game
                    // with their UI left as is.
                    if (GManData.mPVPKind == 1)
                    {
                        TPVPManager.Self.mUI.UnShowPVPUI();
                    }

                    MGameSys.Self.StartCoroutine(MMapChanSys.Self.ToGame());
                }
                catch (System.Exception e)
                {
                    Debug.Log("Rec_IntoSiegePVP Error:" + e);
                }


                break;
            case (2):
                //Check Etc or value error
                Byte id = iMsg.GetMsgToByte();
                switch (id)
                {
                    case 1:
                        Debug.Log("行動力不足");
                        break;
                    case 2:
                        Debug.Log("對方不存在");
                        break;
                    case 3:
                        Debug.Log("Server忙祿中");
                        break;
                }
                break;
        }
    }
}
