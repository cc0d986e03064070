/*
 * Builds and sends the PVP request messages and decodes the PVP replies, updating static game
 * data, timers and the PVP screens. Send_PVP_Msg writes a sub-kind byte plus a kind-specific
 * payload, after calling TConnectManager.Self.Open(true, 0), and sends it as message 13/1.
 * Rec_PVP_Msg reads the sub-kind back, dispatches on it and ends every path with Open(false, 0).
 * mPVPRecReSult carries state across replies: sub-kind 3 stores the latest history result, and a
 * later sub-kind 1 reply reads it to decide the cooldown.
 */
using UnityEngine;
using System.Collections.Generic;

public class GMsgPVP
{
    /// <summary>
    /// Result byte of the most recent history record decoded by Rec_PVP_Msg sub-kind 3, and 0 until
    /// one arrives. Sub-kind 1 compares it with 1 and 2 when setting the cooldown.
    /// </summary>
    public static byte mPVPRecReSult = 0;

    /// <summary>
    /// Only the arguments that fit iKind are written: iRank for kinds 1 and 5, iOpenUI for 2 and
    /// iIndex for 4. Kind 3, or any other kind, sends only the kind byte.
    /// </summary>
    public static void Send_PVP_Msg(byte iKind, uint iRank, bool iOpenUI, byte iIndex)
    {
        TConnectManager.Self.Open(true, 0);

        Debug.Log("Send_PVP_Msg");
        GSocket.Clear();

        TPacket.PushByte(iKind);                //子類別
        switch (iKind)
        {
            case 1:
                TPacket.PushDWord(iRank);        //玩家排名
                break;
            case 2:
                TPacket.PushByte(iOpenUI);       //開啟PVP主介面(true:UI|false:PVP結算)
                if(iOpenUI == false)
                {
                    // With iOpenUI false, the connect manager is set back with Open(false, 0)
                    // before the send instead of when a reply is handled.
                    TConnectManager.Self.Open(false, 0);
                }
                break;
            case 3:
                break;
            case 4:         //挑戰
                TPacket.PushByte(iIndex);        //對手Index
                break;
            case 5:
                TPacket.PushDWord(iRank);        //玩家排名
                break;
        }

        GSocket.SendMsg(13, 1);
    }

    public static void Rec_PVP_Msg(ref TNetMsg iMsg)
    {
        Debug.Log("Rec_PVP_Msg");

        // Every reply starts with the sub-kind byte that Send_PVP_Msg wrote, and the values after
        // it must be read in exactly the order the server wrote them.
        byte aSecond = iMsg.GetMsgToByte();

        switch (aSecond)
        {
            case 1:
                {
                    byte aResult = iMsg.GetMsgToByte();
                    switch (aResult)
                    {
                        case 1:
                            {
                                GManData.AddReputation(10);
                                GManData.AddSilver(10);

                                // && binds tighter than ||, so a 600-second cooldown starts when
                                // the stored result is 2, or when it is 1 and VIP is 3 or less.
                                // For example, result 1 with VIP 4 leaves mCDSecond unchanged.
                                if(mPVPRecReSult == 1 && GManData.mPlayer.KeepData.VIP <= 3 ||
                                    mPVPRecReSult == 2)
                                {
                                    TPVPTime.mCDSecond = 10*60;
                                }

                                // Raising the used count lowers TPVPTime.GetChallengeNum by one.
                                GManData.mChallengeNum++;

                                //測試功能-------------------------------------------------------------------
                                if(DefineCenter.sDebugMode && DefineCenter.sIsPvPTest)
                                {
                                    List<string> aAddLogAy = new List<string>();

                                    if(mPVPRecReSult == 1)
                                    {
                                        aAddLogAy.Add(MMainUI.mPvPTestRankNow + "Win");
                                        MMainUI.AddPvPTestSLog(aAddLogAy.ToArray());
                                        MMainUI.mPvPTestWin = true;
                                    }
                                    else if(mPVPRecReSult == 2)
                                    {
                                        aAddLogAy.Add(MMainUI.mPvPTestRankNow + "Lose");
                                        MMainUI.AddPvPTestSLog(aAddLogAy.ToArray());
                                        MMainUI.mPvPTestWin = false;
                                    }
                                }
                                //---------------------------------------------------------------------------
                            }
                            break;

                        case 2:
                            {
                                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200088), TUITextManager.Self.GetUIText(200088));
                            }
                            break;

                        case 3:
                            {
                                // Result 3 also sets a 60-second cooldown before showing its
                                // message.
                                TPVPTime.mCDSecond = 60;
                                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200327), TUITextManager.Self.GetUIText(200088));
                            }
                            break;

                        case 4:
                            {
                                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200429), TUITextManager.Self.GetUIText(200088));
                            }
                            break;

                        case 5:
                        {
                            MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200065), TUITextManager.Self.GetUIText(200088));
                        }
                        break;

                        default:
                        {
                            Debug.Log("錯誤訊息:" + aSecond + aResult);
                        }
                        break;
                    }
                }
                break;

            case 2:
                {
                    GManData.mChallengeNum = iMsg.GetMsgToByte();                         //已挑戰次數
                    GManData.mPVPCDTime = iMsg.GetMsgToByte();                            //CD時間(分鐘)
                    // The server sends the cooldown in minutes and TPVPTime counts seconds, so a
                    // value of 5 becomes 300.
                    TPVPTime.mCDSecond = GManData.mPVPCDTime * 60;

                    GManData.mPVPAwardTime = iMsg.GetMsgToDWord();                        //結算時間
                    TPVPTime.mPVPAwardTime = GTool.ConverDateTime(GManData.mPVPAwardTime);

                    GManData.mPVPAwardDeadline = iMsg.GetMsgToDWord();                    //禮物發放時間
                    GManData.mPVPAwardRank = iMsg.GetMsgToByte();                         //玩家揮軍排名
                    GManData.mPVPActiveRank = iMsg.GetMsgToByte();

                    if(TMainUIManger.Self != null && TMainUIManger.Self.mUI != null)
                    {
                        // The PVP button shows the gift sprite only while the award deadline is
                        // still later than the server clock. The button is left untouched if the
                        // main UI does not exist yet.
                        if(GTool.ConverDateTime(GManData.mPVPAwardDeadline) > GManData.mSeverTime.DotNETDateTime)
                        {
                            //有禮物
                            TMainUIManger.Self.mUI.mPVPBtnPic.spriteName = "GiftBtn";
                        }
                        else
                        {
                            TMainUIManger.Self.mUI.mPVPBtnPic.spriteName = "PVPCircleBtn";
                        }
                    }
                }
            break;

            case 3:
                {
                    //玩家名稱
                    string aPlayerName = iMsg.GetMsgToWordLenStr();
                    //勝負
                    mPVPRecReSult = iMsg.GetMsgToByte();
                    //時間
                    TDateTime aTime = iMsg.GetMsgToJsonType<TDateTime>(true);

                    // The result byte went into the static field rather than a local, so a later
                    // sub-kind 1 reply can read it; here it is also cast to ePVPResult for the
                    // history entry.
                    TPVPHistoryData aHistrtoyData = new TPVPHistoryData(aPlayerName, (ePVPResult)mPVPRecReSult, aTime);
                    MPVPUI.AddHistoryDataList(aHistrtoyData);
                }
            break;

            case 4:
                {
                    MPVPUI.mNowPVPRank = (int)iMsg.GetMsgToDWord();

                    // The number of rivals read equals the length of MPVPUI.mRivalDataAy, which
                    // must already be allocated and filled. Each rival is read in the order Rank,
                    // LV, Name, then the monster data.
                    for(int i=0; i<MPVPUI.mRivalDataAy.Length; i++)
                    {
                        MPVPUI.mRivalDataAy[i].Rank = iMsg.GetMsgToDWord();
                        MPVPUI.mRivalDataAy[i].LV = iMsg.GetMsgToWord();
                        MPVPUI.mRivalDataAy[i].Name = iMsg.GetMsgToWordLenStr();
                        MPVPUI.mRivalDataAy[i].MData = iMsg.GetMsgToJsonType<TFMonsterData>(false);
                    }

                    MPVPUI.mNowActiveRank = iMsg.GetMsgToInt();
                    // Rival IDs come in a second pass after the active rank, in the same rival
                    // order as the first loop.
                    for (int i = 0; i < MPVPUI.mRivalDataAy.Length; i++)
                    {
                        MPVPUI.mRivalDataAy[i].MainID = iMsg.GetMsgToDWord();                     //對手ＩＤ
                    }

                    if (TPVPManager.Self != null && TPVPManager.Self.mUI != null)
                    {
                        // The rival panel is refreshed only if the PVP UI is loaded; the data is
                        // stored in MPVPUI either way.
                        MGameSys.DoStartCoroutine(TPVPManager.Self.mUI.SetRivalInfo());
                    }

                }
            break;


            default:
            {
                Debug.Log("錯誤訊息:" + aSecond);
            }
            break;
        }

        // Runs after every sub-kind, unknown ones included, matching the Open(true, 0) in
        // Send_PVP_Msg.
        TConnectManager.Self.Open(false, 0);
    }

}
