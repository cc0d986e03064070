/*
 * Sends team-layout, active-team and equipment changes under the Item message kind and sends each
 * reply to the screen that made the request. The static mUIKind is written by the sender and read
 * by the matching receiver, so a second send before the reply replaces it. Team layouts send a
 * count byte followed only by the nonzero item ids. On failure the handlers show a message, reset
 * screen data and, for layout and equipment, request player data again with kind 8.
 */
using UnityEngine;

public class GMsgSoliderItem
{
    /// <summary>
    /// In team messages, 0 means the general team screen and the ETeamUIBack values mean the PVP
    /// screens. In equipment messages, 0 means the tool list and 1 means the soldier tool screen.
    /// </summary>
    public static int mUIKind;

    #region 小隊設定_082519
    //==========================================================//
    // 小隊設定                                                 //
    //==========================================================//
    public static void Send_TeamBuild_Msg(byte iIndex, TTeamDataType2 iData)
    {
        // Standalone mode applies the change to the team screen directly and sends no packet.
        if (CSystem.sStandaloneFlag)
        {
            TTeamBuildManager.Self.mUI.ChangeTeamShowData();
            return;
        }

        mUIKind = 0; //一般設定

        TConnectManager.Self.Open(true);

        Debug.Log("Send_TeamBuild_Msg");

        //6個道具有穿空位不送

        int _count = 0;
        // Nonzero entries are counted first because the count byte goes ahead of the ids. For
        // example, DataAy {5,0,7,0,0,9} sends count 3 followed by the words 5, 7 and 9.
        for(int i = 0;i < iData.DataAy.Length;i++)
        {
            if (iData.DataAy[i] != 0)
                _count++;
        }

        GSocket.Clear();
        TPacket.PushByte(iIndex);
        TPacket.PushByte((byte)_count);

        for(int i = 0;i < iData.DataAy.Length;i++)
        {
            if (iData.DataAy[i] != 0)
                TPacket.PushWord(iData.DataAy[i]);
        }

        GSocket.SendMsg((byte)EPacketMsgKind.Item, (byte)EPacketMsgSub_Item.Item_ChangeTeam);
    }

    //pvp小隊調整
    public static void Send_PVPTeamBuild_Msg(byte iIndex, byte[] iData)
    {
        // iIndex serves as both the team slot sent to the server and the UI kind checked against
        // ETeamUIBack in the reply.
        mUIKind = iIndex; //pvp設定

        TConnectManager.Self.Open(true);

        Debug.Log("Send_PVPTeamBuild_Msg");

        //6個道具有穿空位不送

        int _count = 0;
        for (int i = 0; i < iData.Length; i++)
        {
            if (iData[i] != 0)
                _count++;
        }

        GSocket.Clear();
        TPacket.PushByte(iIndex);
        TPacket.PushByte((byte)_count);

        for (int i = 0; i < iData.Length; i++)
        {
            // Each byte id is pushed as a word, giving the same layout as the regular team
            // message.
            if (iData[i] != 0)
                TPacket.PushWord(iData[i]);
        }

        // Both team senders use Item_ChangeTeam, so only mUIKind tells their replies apart.
        GSocket.SendMsg((byte)EPacketMsgKind.Item, (byte)EPacketMsgSub_Item.Item_ChangeTeam);
    }

    public static void Rec_TeamBuild_Msg(ref TNetMsg iMsg)
    {
        TConnectManager.Self.Open(false);
        byte result = iMsg.GetMsgToByte();

        if (result == 1)
        {
            Debug.Log("成功");

            // If mUIKind matches none of the three kinds, nothing is refreshed on success.
            if (mUIKind == 0)
            {
                TTeamBuildManager.Self.mUI.ChangeTeamShowData();
            }
            else if (mUIKind == (int)ETeamUIBack.PVPTeamBuild)
            {
                TPVPTeamBuildManager.Self.mUI.ChangePVPTeamData();
            }
            else if (mUIKind == (int)ETeamUIBack.DBPVPTeamBuild)
            {
                TPVPTeamBuildManager.Self.mUI.ChangeDBTeamData();
            }

        }
        else
        {
            // On failure the PVP screens roll back their data, but the general team screen is not
            // reset here.
            if (mUIKind == (int)ETeamUIBack.PVPTeamBuild)
            {
                TPVPTeamBuildManager.Self.mUI.ResetPVPTeamData();
            }
            else if (mUIKind == (int)ETeamUIBack.DBPVPTeamBuild)
            {
                TPVPTeamBuildManager.Self.mUI.ResetDBTeamData();
            }

            // The second byte is an error code that is only logged. Player data is then requested
            // again with kind 8.
            byte results = iMsg.GetMsgToByte();
            Debug.Log("錯誤訊息:" + results);
            MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200098));
            GMsgCommon.Send_GetPlayerData_Msg(8);
        }
    }

    //==========================================================//
    // 小隊設定更換(選擇出戰隊伍)                               //
    //==========================================================//
    public static void Send_ChangeTeam_Msg(byte iIndex)
    {
        // Only indices 0–4 are accepted. Anything higher is rejected before the standalone
        // handling.
        if (iIndex >= 5)
        {
            Debug.Log("超出IDX");
            return;
        }

        if (CSystem.sStandaloneFlag)
        {
            if (TTeamBuildManager.Self != null)
                TTeamBuildManager.Self.mUI.ChangeTeamShowIdxData();

            if (TWarConfirmManager.Self != null)
                TWarConfirmManager.Self.mUI.ChangeTeamShowIdxData();

            return;
        }

        TConnectManager.Self.Open(true);

        Debug.Log("Send_ChangeTeam_Msg");

        GSocket.Clear();
        TPacket.PushByte(iIndex);
        GSocket.SendMsg((byte)EPacketMsgKind.Item, (byte)EPacketMsgSub_Item.Item_ChangeTeamIdx);
    }

    public static void Rec_ChangeTeam_Msg(ref TNetMsg iMsg)
    {
        TConnectManager.Self.Open(false);
        byte result = iMsg.GetMsgToByte();

        if (result == 1)
        {
            // The main UI's mIsTeamBuild chooses which screen refreshes: the team-build screen
            // when true, the war-confirm screen when false.
            if (TTeamBuildManager.Self != null && TMainUIManger.Self.mUI.mIsTeamBuild)
                TTeamBuildManager.Self.mUI.ChangeTeamShowIdxData();

            if (TWarConfirmManager.Self != null && !TMainUIManger.Self.mUI.mIsTeamBuild)
            {
                TWarConfirmManager.Self.mUI.ChangeTeamShowIdxData();

                // mIsGoWar is cleared before the battle request so that it fires only once. War
                // ids of 30000 and above go through Send_IntoYYWar_Msg; the rest go through
                // Send_IntoNormalWar_Msg.
                if (TWarConfirmManager.Self.mUI.mIsGoWar)
                {
                    TWarConfirmManager.Self.mUI.mIsGoWar = false;

                    if (TFileWar.sNowWarID >= 30000)
                        GMsgWar.Send_IntoYYWar_Msg(TFileWar.sNowWarID);
                    else
                        GMsgWar.Send_IntoNormalWar_Msg(TFileWar.sNowWarID);
                }
            }
        }
        else
        {
            // On failure the go-war flag is cleared so no battle request follows, and both screens
            // that exist reset their data.
            if (TWarConfirmManager.Self != null)
                TWarConfirmManager.Self.mUI.mIsGoWar = false;

            byte results = iMsg.GetMsgToByte();

            MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200098));

            if (TTeamBuildManager.Self != null)
                TTeamBuildManager.Self.mUI.ResetData();

            if (TWarConfirmManager.Self != null)
                TWarConfirmManager.Self.mUI.ResetData();
        }
    }
    #endregion

    #region 道具裝備調整_082419
    //==========================================================//
    // 道具裝備調整 Item_ChangeTeam(082419)                     //
    //==========================================================//
    public static void Send_ItemEquip_Msg(ushort iItemIndex, byte iKind, ushort iEitemIndex, byte iUIKind = 0)
    {
        // mUIKind is recorded before the standalone check, so it is set on both paths.
        mUIKind = iUIKind;

        if(CSystem.sStandaloneFlag)
        {
            if(TToolListManager.Self != null)
                TToolListManager.Self.mUI.SetDataChangeFinish();
            return;
        }

        TConnectManager.Self.Open(true);

        Debug.Log("Send_ItemEquip_Msg");

        GSocket.Clear();
        // The payload is the item index word, then the kind byte, then the equipped item index
        // word.
        TPacket.PushWord(iItemIndex);
        TPacket.PushByte(iKind);
        TPacket.PushWord(iEitemIndex);
        GSocket.SendMsg((byte)EPacketMsgKind.Item, (byte)EPacketMsgSub_Item.Item_EquipTools);
    }

    public static void Rec_ItemEquip_Msg(ref TNetMsg iMsg)
    {
        TConnectManager.Self.Open(false);
        byte result = iMsg.GetMsgToByte();
        Debug.Log("Rec_ItemEquip_Msg");

        if(result == 1)
        {
            // If the tool list is absent or mUIKind is not 0, the soldier tool screen is
            // refreshed, but only when mUIKind is 1 and that screen exists.
            if (TToolListManager.Self != null && mUIKind == 0)
                TToolListManager.Self.mUI.SetDataChangeFinish();
            else
            {
                if (TSoldierToolManager.Self != null && mUIKind == 1)
                {
                    TSoldierToolManager.Self.mUI.SetDataChangeFinish();
                }
            }
            // On success mIsBuild is cleared on both team screens, whatever the value of mUIKind.
            if (TTeamBuildManager.Self != null)
                TTeamBuildManager.Self.mUI.mIsBuild = false;

            if (TPVPTeamBuildManager.Self != null)
                TPVPTeamBuildManager.Self.mUI.mIsBuild = false;
            Debug.Log("成功");
        }
        else
        {
            byte results = iMsg.GetMsgToByte();
            Debug.Log("錯誤訊息:" + results);
            MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200099));
            GMsgCommon.Send_GetPlayerData_Msg(8);
        }
    }
    #endregion
}
