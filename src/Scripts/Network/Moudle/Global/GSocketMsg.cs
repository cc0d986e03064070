/*
 * Connects the game-server socket to the client. Init installs GSocket's connect, disconnect,
 * link-fail and system-error callbacks. It also registers one receive handler for each message
 * key, where the first number is a major kind and the second a minor kind, grouped by feature. On
 * connect, the retry counter is reset, the connection UI is told, and a login message is sent. On
 * link failure, the client either shows an error box and disconnects or hands off to the
 * connection UI, depending on sFistLogin. A system error shows a message and returns to the login
 * scene.
 */
using UnityEngine;

public class GSocketMsg
{
    /// <summary>
    /// True from DoConnect until DoDisconnect; TEngeryTime.Update returns early while it is false,
    /// which stops the heartbeat and the timers.
    /// </summary>
    public static bool sIsConnect;
    /// <summary>
    /// Selects the DoLinkFail branch; Init resets it to false.
    /// </summary>
    public static bool sFistLogin;
    /// <summary>
    /// Reset to zero on every successful connect.
    /// </summary>
    public static int sConnectCount = 0;

    public static void Init()
    {
        // Assigning replaces any earlier callbacks, so a second Init call rebinds them rather than
        // adding to them.
        GSocket.sOnConnect = DoConnect;
        GSocket.sOnDiconnect = DoDisconnect;
        GSocket.sOnLinkFail = DoLinkFail;
        GSocket.sOnSystemError = DoSystemError;
        sIsConnect = false;
        sFistLogin = false;
        // Major kind 1 covers account, login, player creation and general player-state replies.
        GSocket.AddMsgProcs(1, 5, GMsgCommon.Rec_Reset_Msg);
        GSocket.AddMsgProcs(1, 6, GMsgCreatePlayer.Rec_CheckName_Msg);
        GSocket.AddMsgProcs(1, 8, GMsgCommon.Rec_DisonnectKind_Msg);
        GSocket.AddMsgProcs(1, 51, GMsgCommon.Rec_ConnectReturn_Msg);
        GSocket.AddMsgProcs(1, 71, GMsgLogin.Rec_LoginResult_Msg);
        GSocket.AddMsgProcs(1, 72, GMsgCreatePlayer.Rec_CreatePlayer_Msg);
        GSocket.AddMsgProcs(1, 73, GMsgCommon.Rec_BindingAcount_Msg);
        GSocket.AddMsgProcs(1, 77, GMsgCommon.Rec_CreateLookAnimaFin_Msg);
        GSocket.AddMsgProcs(1, 79, GMsgCommon.Rec_NewPlayerTeachFin_Msg);
        GSocket.AddMsgProcs(1, 120, GMsgCommon.Rec_GetPlayerData_Msg);
        GSocket.AddMsgProcs(1, 122, GMsgCommon.Rec_ControlSwitch_Msg);
        GSocket.AddMsgProcs(1, 123, GMsgCommon.Rec_CloseFunction_Msg);
        //-----------------------------------------------------------------------------
        #region Map相關
        GSocket.AddMsgProcs(2, 1, GMsgCommon.Rec_IntoLobby_Msg);
        GSocket.AddMsgProcs(2, 2, GMsgCommon.Rec_ExitLobby_Msg);
        GSocket.AddMsgProcs(2, 3, GMsgCommon.Rec_Move_Msg);
        GSocket.AddMsgProcs(2, 4, GMsgCommon.Rec_ChangePlayerSoldier_Msg);
        GSocket.AddMsgProcs(2, 5, GMsgCommon.Rec_ChangePlayerWeapon_Msg);
        GSocket.AddMsgProcs(2, 6, GMsgCommon.Rec_PlayerAction_Msg);
        GSocket.AddMsgProcs(2, 7, GMsgCommon.Rec_OtherPlayerEnterLobby_Msg);
        GSocket.AddMsgProcs(2, 8, GMsgCommon.Rec_OtherPlayerLeaveLobby_Msg);
        #endregion
        //-----------------------------------------------------------------------------
        #region 拿到關蛙訊息
        GSocket.AddMsgProcs(3, 1, GMsgSell.Rec_SellSoldier_Msg);
        GSocket.AddMsgProcs(3, 2, GMsgSoliderItem.Rec_TeamBuild_Msg);
        GSocket.AddMsgProcs(3, 4, GMsgSoliderItem.Rec_ChangeTeam_Msg);

        GSocket.AddMsgProcs(3, 6, GMsgPowerMix.Rec_PowerMixResult_Msg);
        GSocket.AddMsgProcs(3, 7, GMsgPowerMix.Rec_PowerMixProResult_Msg);
        GSocket.AddMsgProcs(3, 8, GMsgSoliderItem.Rec_ItemEquip_Msg);
        GSocket.AddMsgProcs(3, 9, GMsgStore.Rec_AddSTA_Msg);
        GSocket.AddMsgProcs(3, 10, GMsgPowerMix.Rec_ToolPowerMixResult_Msg);
        GSocket.AddMsgProcs(3, 11, GMsgPowerMix.Rec_ToolDecomposeResult_Msg);
        GSocket.AddMsgProcs(3, 12, GMsgPowerMix.Rec_ToolMassDecomposeResult_Msg);
        #endregion
        //-----------------------------------------------------------------------------
        #region 拿到主人粉墨相關
        GSocket.AddMsgProcs(4, 1, GMsgStatus.Rec_UpdatePowerValue_Msg);
        GSocket.AddMsgProcs(4, 2, GMsgStatus.Rec_UpdateStatus_Msg);
        #endregion
        //-----------------------------------------------------------------------------
        #region Battle相關

        GSocket.AddMsgProcs(5, 1, GMsgWar.Rec_IntoNormalWar_Msg);
        GSocket.AddMsgProcs(5, 2, GMsgWar.Rec_GetWarBonus_Msg);
        GSocket.AddMsgProcs(5, 3, GMsgWar.Rec_IntoSiegeWar_Msg);
        GSocket.AddMsgProcs(5, 5, GMsgWar.Rec_ResetWar_Msg);
        GSocket.AddMsgProcs(5, 6, GMsgWar.Rec_IntoYYWar_Msg);
        GSocket.AddMsgProcs(5, 7, GMsgWar.Rec_IntoSiegePVP_Msg);
        #endregion
        //-----------------------------------------------------------------------------
        #region 商店相關
        GSocket.AddMsgProcs(6, 1, GMsgStore.Rec_StoreBuy_Msg);
        GSocket.AddMsgProcs(6, 2, GMsgStore.Rec_CapsuleToy_Msg);
        GSocket.AddMsgProcs(6, 3, GMsgStore.Rec_BuyJewel_Msg);
        GSocket.AddMsgProcs(6, 4, GMsgStore.Rec_LoginGift_Msg);
        GSocket.AddMsgProcs(6, 5, GMsgStore.Rec_GetPrizeBox_Msg);
        GSocket.AddMsgProcs(6, 6, GMsgStore.Rec_Revive_Msg);
        GSocket.AddMsgProcs(6, 8, GMsgStore.Rec_BuyPoint_Msg);
        #endregion
        //-----------------------------------------------------------------------------
        #region 聊天相關
        GSocket.AddMsgProcs(7, 1, GMsgChat.Rec_Chat_Msg);
        GSocket.AddMsgProcs(7, 3, GMsgChat.Rec_SystemBulletin_Msg);
        GSocket.AddMsgProcs(7, 9, GMsgChat.Rec_ChatResult_Msg);
        #endregion
        //-----------------------------------------------------------------------------
        #region 黑h相關
        GSocket.AddMsgProcs(8, 1, GMsgGiftBouns.Rec_GetBouns_Msg);
        GSocket.AddMsgProcs(8, 3, GMsgGiftBouns.Rec_GetGift_Msg);
        GSocket.AddMsgProcs(8, 6, GMsgGiftBouns.Rec_PVPBounus_Msg);
        GSocket.AddMsgProcs(8, 7, GMsgGiftBouns.Rec_ActivityGift_Msg);
        #endregion
        //-----------------------------------------------------------------------------
        #region 好友&排行相關
        GSocket.AddMsgProcs(11, 1, GMsgFriend.Rec_AddFriend_Msg);
        GSocket.AddMsgProcs(11, 2, GMsgFriend.Rec_DelFriend_Msg);
        GSocket.AddMsgProcs(11, 5, GMsgFriend.Rcv_SearchManData_Msg);
        GSocket.AddMsgProcs(11, 8, GMsgFriend.Rec_InviteBeFriend_Msg);
        GSocket.AddMsgProcs(11, 9, GMsgFriend.Rec_ReplyBeFriend_Msg);
        GSocket.AddMsgProcs(11, 55, GMsgFriend.Rec_GetRankPlayers_Msg);
        GSocket.AddMsgProcs(11, 56, GMsgFriend.Rec_GetPlayerMonsterData_Msg);
        GSocket.AddMsgProcs(11, 57, GMsgFriend.Rec_EntertainCode_Msg);
        GSocket.AddMsgProcs(11, 58, GMsgFriend.Rec_CheckEntertainCode_Msg);
        #endregion
        //-----------------------------------------------------------------------------
        #region PVP相關
        GSocket.AddMsgProcs(13, 1, GMsgPVP.Rec_PVP_Msg);
        #endregion
    }
    /// <summary>
    /// The flag is set before the login message is sent, so traffic gated on sIsConnect is already
    /// open while login is in flight.
    /// </summary>
    private static void DoConnect()
    {
        sIsConnect = true;
        sConnectCount = 0;
        Debug.Log("Game Server Connect");
        if (TConnectManager.Self != null)
            TConnectManager.Self.Open(false);
        GMsgLogin.Send_Login_Msg();
    }
    private static void DoDisconnect()
    {
        sIsConnect = false;
        Debug.Log("Game Server Disonnect");
    }
    private static void DoLinkFail()
    {
        if (sFistLogin)
        {
            // The error box, the closing of the connection UI and GSocket.Disconnect all run only
            // when MInfoBox exists; otherwise only the log line follows.
            if (MInfoBox.Self != null)
            {
                TConnectManager.Self.mUI.Close();
                MInfoBox.Self.ShowBox(new TInfoBoxData(
                        eBoxType.OnlyBtn,
                        TUITextManager.Self.GetUIText(100001),
                        string.Empty,
                        string.Empty,
                        TUITextManager.Self.GetUIText(200063),
                    null, null,
                    true, true, true));
                GSocket.Disconnect();
            }
        }
        else
        {
            // Before first login, the connection UI handles the failure itself.
            if (TConnectManager.Self != null)
                TConnectManager.Self.mUI.LinkFail();
        }
        Debug.Log("Game Server Link Fail");
    }
    private static void ToLogin()
    {
        MGameSys.DoStartCoroutine(MMapChanSys.Self.ToLogin());
    }
    /// <summary>
    /// Shows a message and then starts the coroutine that moves back to the login scene.
    /// </summary>
    private static void DoSystemError()
    {
        Debug.Log("QQ");
        MInfoBox.Self.ShowMessage("系統出錯", string.Empty, null);
        MGameSys.DoStartCoroutine(MMapChanSys.Self.ToLogin());
    }
}
