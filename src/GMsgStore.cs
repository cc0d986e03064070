/*
 * Implements the client side of the store and shop protocol. Most Send_ methods first check
 * locally cached player data in GManData. If a check fails, they show an MInfoBox or inventory
 * dialog and return; otherwise they turn on the connection indicator with
 * TConnectManager.Self.Open(true), clear GSocket, push the request fields into TPacket and send
 * under the eGetStore or eBase message group. The matching Rec_ method reads a result byte from
 * the TNetMsg, then further fields, applies the server's values to GManData and refreshes
 * whichever UI manager singletons exist. Each Get call reads the next field, so the read order in
 * a receiver must match the layout the server writes. Most receivers turn the indicator back off
 * with Open(false).
 */
using UnityEngine;

/// <summary>
/// Holds only static methods and no state of its own; everything shared between a sender and its
/// receiver lives in GManData, the UI manager singletons and the connection indicator.
/// </summary>
public class GMsgStore
{
    /// <summary>
    /// iKind is an eBuyType value cast to byte. For energy and the two item box kinds there are two
    /// checks: first the purchase count against its limit, then the player's diamonds against the
    /// price. The three PVP kinds check only diamonds. Kinds with no case here skip validation and
    /// are sent unchanged.
    /// </summary>
    public static void Send_StoreBuy_Msg(byte iKind)
    {
        switch (iKind)
        {
            case (byte)eBuyType.btEnerge:
                // The count limit is tested first, so when the player is both at the limit and
                // short of diamonds only the limit text 200140 appears; for example BEC 5 with a
                // limit of 5 stops here even with zero diamonds.
                if (GManData.mPlayer.BEC >= GManData.BuyEnergeLimitCount())
                {
                    // Text 100009 is used as the second argument on every failure path in this
                    // file, and 100008 on the store success paths.
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200140),
                        TUITextManager.Self.GetUIText(100009), null);
                    return;
                }
                else if (GManData.BuyEnergyNeedDiamond() > GManData.mPlayer.KeepData.Diamond)
                {
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200044),
                        TUITextManager.Self.GetUIText(100009), null);
                    return;
                }
                break;
            case (byte)eBuyType.btSItemBox:
                // The small item box uses the same two-step check: KeepData.BuyBoxNum is compared
                // with CSystem.sItemBuyLimit, then SLatticeNeedDimand gives the diamond price.
                if (GManData.mPlayer.KeepData.BuyBoxNum >= CSystem.sItemBuyLimit)
                {
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200046),
                        TUITextManager.Self.GetUIText(100009), null);
                    return;
                }
                else if (GManData.SLatticeNeedDimand() > GManData.mPlayer.KeepData.Diamond)
                {
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200044),
                        TUITextManager.Self.GetUIText(100009), null);
                    return;
                }
                break;
            case (byte)eBuyType.btEItemBox:
                // The equipment box mirrors the small box check, using BuyEBoxNum,
                // CSystem.sEItemBuyLimit and ELatticeNeedDimand.
                if (GManData.mPlayer.KeepData.BuyEBoxNum >= CSystem.sEItemBuyLimit)
                {
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200047),
                        TUITextManager.Self.GetUIText(100009), null);
                    return;
                }
                else if (GManData.ELatticeNeedDimand() > GManData.mPlayer.KeepData.Diamond)
                {
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200044),
                        TUITextManager.Self.GetUIText(100009), null);
                    return;
                }
                break;
            case (byte)eBuyType.btPVPCD:
                // The PVP cooldown purchase has no client-side count limit. Because the test is
                // strictly less-than, a player holding exactly the price passes; for example price
                // 50 with 50 diamonds is sent.
                if (GManData.mPlayer.KeepData.Diamond < GManData.GetPVPCDNeedDiamond())
                {
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200044),
                        TUITextManager.Self.GetUIText(100009), null);
                    return;
                }
                break;
            case (byte)eBuyType.btPVPReset:
                // The PVP reset price comes from PVPResetNeedDimond and uses the same strict
                // comparison as the cooldown check.
                if (GManData.mPlayer.KeepData.Diamond < GManData.PVPResetNeedDimond())
                {
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200044),
                        TUITextManager.Self.GetUIText(100009), null);
                    return;
                }
                break;
            case (byte)eBuyType.btPVPChanllege:
                // Buying PVP challenge attempts is checked only against GetBuyPVPChallengeNumDia.
                if (GManData.mPlayer.KeepData.Diamond < GManData.GetBuyPVPChallengeNumDia())
                {
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200044),
                        TUITextManager.Self.GetUIText(100009), null);
                    return;
                }
                break;
        }
        // Reached only when no check returned early. The indicator opened here is closed again at
        // the top of Rec_StoreBuy_Msg. Clear runs before PushByte, so the request body is the
        // single kind byte.
        TConnectManager.Self.Open(true);
        Debug.Log("Send_StoreBuy_Msg");
        GSocket.Clear();
        TPacket.PushByte(iKind);
        // The request goes to the store group under the eServerStoreBuy sub-index; the reply is
        // handled by Rec_StoreBuy_Msg.
        GSocket.SendMsg((ushort)eSendMsgIndex_Player.eGetStore, (ushort)eSendMsgIndex_PlayerGetStore.eServerStoreBuy);
    }

    /// <summary>
    /// Reads the result byte. On success it reads the bought kind and the server's diamond total,
    /// then branches on the kind. On eSRe_Lack it reads the kind and shows a matching text. Any
    /// other result code is only logged.
    /// </summary>
    public static void Rec_StoreBuy_Msg(ref TNetMsg iMsg)
    {
        TConnectManager.Self.Open(false);
        Debug.Log("Rec_StoreBuy_Msg");
        // For a byte result, an unrecognised value reaches the default branch and nothing else is
        // read from the message.
        byte msgRet = iMsg.GetMsgToByte();
        switch (msgRet)
        {
            case (byte)eSRetMsg.eSRe_Sus:
                byte index = iMsg.GetMsgToByte();
                // Diamonds are overwritten with the server's total rather than reduced by a local
                // price. The total is read before branching, so every success reply carries this
                // dword whatever the kind.
                GManData.mPlayer.KeepData.Diamond = iMsg.GetMsgToDWord();
                switch (index)
                {
                    case (byte)eBuyType.btEnerge:
                        MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200043),
                            TUITextManager.Self.GetUIText(100008), null);
                        // An energy purchase raises the local buy counter by one and refills
                        // Energy to MaxEnergy, so the next Send_StoreBuy_Msg limit check sees the
                        // new count.
                        GManData.AddBuyEnergerCount(1);
                        GManData.mPlayer.Energy = GManData.mPlayer.MaxEnergy;//購買恢復體力
                        // The secret store screen may not be loaded, so both the manager singleton
                        // and its mUI are tested before refreshing the energy price label.
                        if (TSecretStoreManager.Self != null && TSecretStoreManager.Self.mUI != null)
                        {
                            TSecretStoreManager.Self.mUI.SetEnergyPrice();
                        }
                        break;
                    case (byte)eBuyType.btSItemBox:
                        MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200043),
                            TUITextManager.Self.GetUIText(100008), null);
                        // A small box purchase adds 5 through AddKeepDataBox. It then refreshes
                        // the store's small box price and, if the soldier list is open, its box
                        // counter.
                        GManData.AddKeepDataBox(5);
                        if (TSecretStoreManager.Self != null && TSecretStoreManager.Self.mUI != null)
                        {
                            TSecretStoreManager.Self.mUI.SetSLatticePrice();
                        }
                        if (TSoldierListManager.Self != null && TSoldierListManager.Self.mUI != null)
                        {
                            TSoldierListManager.Self.mUI.UpdateBoxNum();
                        }
                        break;
                    case (byte)eBuyType.btEItemBox:
                        MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200043),
                            TUITextManager.Self.GetUIText(100008), null);
                        // An equipment box purchase adds 5 through AddKeepDataEBox. The tool list
                        // rebuilds its content in a coroutine started through MGameSys.
                        GManData.AddKeepDataEBox(5);
                        if (TSecretStoreManager.Self != null && TSecretStoreManager.Self.mUI != null)
                        {
                            TSecretStoreManager.Self.mUI.SetELatticePrice();
                        }
                        if (TToolListManager.Self != null)
                            MGameSys.DoStartCoroutine(TToolListManager.Self.mUI.ReSetContent());
                        break;
                    case (byte)eBuyType.btPVPCD:
                        // Setting mCDSecond to 0 ends the PVP cooldown on the client immediately
                        // after a successful purchase.
                        TPVPTime.mCDSecond = 0;
                        MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200048),
                            TUITextManager.Self.GetUIText(100008), null);
                        break;
                    case (byte)eBuyType.btPVPReset:
                        // A reset sets NPID to 40001 and increments NPNum, then changes the lobby
                        // to the castle map in a coroutine on MGameSys.Self. No message box is
                        // shown for this kind.
                        GManData.mPlayer.NPID = 40001;
                        GManData.mPlayer.NPNum += 1;
                        MGameSys.Self.StartCoroutine(MLobbyMap.Self.ChangeMap(eMap.Castle));
                        break;
                    case (byte)eBuyType.btWarPriceRefresh:
                        // Both war prize refresh kinds increment RFCTN. They pass the kind byte on
                        // to Rcv_ResetBox, so the one handler receives whichever refresh was
                        // bought.
                        GManData.mPlayer.RFCTN += 1;
                        MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200043),
                            TUITextManager.Self.GetUIText(100008), null);
                        if (TWarPrizeDetailManager.Self != null && TWarPrizeDetailManager.Self.mUI != null)
                        {
                            TWarPrizeDetailManager.Self.mUI.Rcv_ResetBox(index);
                        }
                        break;
                    case (byte)eBuyType.btWarPriceRefreshDia:
                        GManData.mPlayer.RFCTN += 1;
                        MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200043),
                            TUITextManager.Self.GetUIText(100008), null);

                        if (TWarPrizeDetailManager.Self != null && TWarPrizeDetailManager.Self.mUI != null)
                        {
                            TWarPrizeDetailManager.Self.mUI.Rcv_ResetBox(index);
                        }
                        break;
                    case (byte)eBuyType.btPVPChanllege:
                        // Buying challenges increments BPVPCHNum, clears the cooldown and lowers
                        // mChallengeNum by 5. The PVP screen, if present, then shows the cooldown
                        // event and hides the buy-challenge event.
                        GManData.mPlayer.BPVPCHNum += 1;
                        TPVPTime.mCDSecond = 0;
                        GManData.mChallengeNum -= 5;
                        if (TPVPManager.Self != null)
                        {
                            TPVPManager.Self.mUI.SetChallengeNum();
                            TPVPManager.Self.mUI.mCDEvent.gameObject.SetActive(true);
                            TPVPManager.Self.mUI.mBuyChanllegeEvent.gameObject.SetActive(false);
                        }
                        MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200043),
                            TUITextManager.Self.GetUIText(100008), null);
                        break;
                    case (byte)eBuyType.btClearStageCD:
                        // Clearing the stage cooldown only zeroes VipClearStageCD; this kind shows
                        // no message box.
                        GManData.mPlayer.VipClearStageCD = 0;
                        break;
                }
                break;
            case (byte)eSRetMsg.eSRe_Lack:
                // On a shortfall the server sends the kind again and each kind maps to its own
                // text. Some cases are raw numbers (2, 9, 12, 14) rather than eBuyType members.
                // Case 14 shows nothing and is not logged.
                index = iMsg.GetMsgToByte();
                switch (index)
                {
                    case (byte)eBuyType.btEnerge:
                        MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200044),
                            TUITextManager.Self.GetUIText(100009), null);
                        break;
                    case 2:
                        MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200045),
                            TUITextManager.Self.GetUIText(100009), null);
                        break;
                    case (byte)eBuyType.btSItemBox:
                        MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200046),
                            TUITextManager.Self.GetUIText(100009), null);
                        break;
                    case (byte)eBuyType.btEItemBox:
                        MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200047),
                            TUITextManager.Self.GetUIText(100009), null);
                        break;
                    case (byte)eBuyType.btPVPCD:
                        // The cooldown shortfall still zeroes the local PVP cooldown before
                        // showing 200048.
                        TPVPTime.mCDSecond = 0;
                        MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200048),
                            TUITextManager.Self.GetUIText(100009), null);
                        break;
                    case (byte)eBuyType.btPVPReset:
                        MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200049),
                            TUITextManager.Self.GetUIText(100009), null);
                        break;
                    case (byte)eBuyType.btWarPriceRefresh:
                        MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200050),
                            TUITextManager.Self.GetUIText(100009), null);
                        break;
                    case (byte)eBuyType.btWarPriceRefreshDia:
                        MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200051),
                            TUITextManager.Self.GetUIText(100009), null);
                        break;
                    case 9:
                        MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200052),
                            TUITextManager.Self.GetUIText(100009), null);
                        break;
                    case (byte)eBuyType.btClearStageCD:
                        //購買重置CD時間
                        MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200106),
                            TUITextManager.Self.GetUIText(100009), null);
                        break;
                    case 12:
                        MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200451),
                            TUITextManager.Self.GetUIText(100009), null);
                        break;
                    case 14:
                        break;
                    default:
                        // The two bytes are appended as decimal digits with no separator, so
                        // result 3 with kind 15 logs as "315" after the prefix.
                        Debug.Log("錯誤訊息:" + msgRet + index);
                        break;
                }
                break;
            default:
                Debug.Log("錯誤訊息:" + msgRet);
                break;
        }
    }
    //寶箱轉蛋協定
    public static void Send_CapsuleToy_Msg(byte iKind)
    {
        // Does nothing in standalone mode. It checks that the main UI allows another box and that
        // the soldier and tool inventories have room for what the draw kind yields: kinds 1 and 2
        // need one slot in each, 3 needs one tool slot, 4 and 7 need eleven in each, 5 needs ten
        // in each, and 6 needs ten tool slots. Kinds outside 1 to 7 skip the room checks.
        if (CSystem.sStandaloneFlag)
            return;
        // When CheckBoxNum fails, the lobby's OnMsgBoxOk is called directly and no request is
        // sent.
        if (!TMainUIManger.Self.mUI.CheckBoxNum())
        {
            TKachaLobbyManager.Self.mUI.OnMsgBoxOk();
            return;
        }
        if (iKind == 1)
        {
            // The test adds the incoming count before comparing. With mNowItemNum 99 and
            // mMaxItemNum 100, one more fits (100 is not above 100), but an eleven-item draw gives
            // 110 and opens the soldier box dialog.
            if (GManData.mNowItemNum + 1 > GManData.mMaxItemNum)
            {
                // The dialog gets OnMsgBoxOk as its callback, so dismissing it returns control to
                // the lobby UI the same way as the early return above.
                TMainUIManger.Self.mUI.ShowSoldierBox(new TOnEvent(TKachaLobbyManager.Self.mUI.OnMsgBoxOk));
                return;
            }
            // The tool inventory is checked only after the soldier inventory passes, so at most
            // one dialog opens per attempt.
            if (GManData.mNowEItemNum + 1 > GManData.mMaxEItemNum)
            {
                TMainUIManger.Self.mUI.ShowToolBox(new TOnEvent(TKachaLobbyManager.Self.mUI.OnMsgBoxOk));
                return;
            }
        }
        else if (iKind == 2)
        {
            if (GManData.mNowItemNum + 1 > GManData.mMaxItemNum)
            {
                TMainUIManger.Self.mUI.ShowSoldierBox(new TOnEvent(TKachaLobbyManager.Self.mUI.OnMsgBoxOk));
                return;
            }
            if (GManData.mNowEItemNum + 1 > GManData.mMaxEItemNum)
            {
                TMainUIManger.Self.mUI.ShowToolBox(new TOnEvent(TKachaLobbyManager.Self.mUI.OnMsgBoxOk));
                return;
            }
        }
        else if (iKind == 3)
        {
            // Kind 3 checks only the tool inventory.
            if (GManData.mNowEItemNum + 1 > GManData.mMaxEItemNum)
            {
                TMainUIManger.Self.mUI.ShowToolBox(new TOnEvent(TKachaLobbyManager.Self.mUI.OnMsgBoxOk));
                return;
            }
        }
        else if (iKind == 4)
        {
            // Kinds 4 and 7 reserve eleven slots in both the soldier and tool inventories.
            if (GManData.mNowItemNum + 11 > GManData.mMaxItemNum)
            {
                TMainUIManger.Self.mUI.ShowSoldierBox(new TOnEvent(TKachaLobbyManager.Self.mUI.OnMsgBoxOk));
                return;
            }
            if (GManData.mNowEItemNum + 11 > GManData.mMaxEItemNum)
            {
                TMainUIManger.Self.mUI.ShowToolBox(new TOnEvent(TKachaLobbyManager.Self.mUI.OnMsgBoxOk));
                return;
            }
        }
        else if (iKind == 5)
        {
            // Kind 5 reserves ten slots in each inventory.
            if (GManData.mNowItemNum + 10 > GManData.mMaxItemNum)
            {
                TMainUIManger.Self.mUI.ShowSoldierBox(new TOnEvent(TKachaLobbyManager.Self.mUI.OnMsgBoxOk));
                return;
            }
            if (GManData.mNowEItemNum + 10 > GManData.mMaxEItemNum)
            {
                TMainUIManger.Self.mUI.ShowToolBox(new TOnEvent(TKachaLobbyManager.Self.mUI.OnMsgBoxOk));
                return;
            }
        }
        else if (iKind == 6)
        {
            // Kind 6 checks only the tool inventory, for ten slots.
            if (GManData.mNowEItemNum + 10 > GManData.mMaxEItemNum)
            {
                TMainUIManger.Self.mUI.ShowToolBox(new TOnEvent(TKachaLobbyManager.Self.mUI.OnMsgBoxOk));
                return;
            }
        }
        else if (iKind == 7)
        {
            if (GManData.mNowItemNum + 11 > GManData.mMaxItemNum)
            {
                TMainUIManger.Self.mUI.ShowSoldierBox(new TOnEvent(TKachaLobbyManager.Self.mUI.OnMsgBoxOk));
                return;
            }
            if (GManData.mNowEItemNum + 11 > GManData.mMaxEItemNum)
            {
                TMainUIManger.Self.mUI.ShowToolBox(new TOnEvent(TKachaLobbyManager.Self.mUI.OnMsgBoxOk));
                return;
            }
        }
        // Sent under the store group with the eGetAssault sub-index; the reply goes to
        // Rec_CapsuleToy_Msg.
        TConnectManager.Self.Open(true);
        Debug.Log("Send_CapsuleToy_Msg");
        GSocket.Clear();
        TPacket.PushByte(iKind);
        GSocket.SendMsg((ushort)eSendMsgIndex_Player.eGetStore, (ushort)eSendMsgIndex_PlayerGetStore.eGetAssault);//2017.03.08 修改這邊的訊息編號
    }

    /// <summary>
    /// Reads both the result and index bytes before closing the indicator, so the index byte is
    /// consumed even when the result code does not use it. On success every reply starts with the
    /// amount to deduct (a word), then for each drawn item: a word id, a word num, a byte kind and
    /// a byte grade. The item count is 1 for indexes 1 to 4, 11 for 5, and 10 for 6 and 7.
    /// </summary>
    public static void Rec_CapsuleToy_Msg(ref TNetMsg iMsg)
    {
        Debug.Log("Rec_CapsuleToy_Msg");
        byte msgRet = iMsg.GetMsgToByte();
        byte index = iMsg.GetMsgToByte();
        TConnectManager.Self.Open(false);
        switch (msgRet)
        {
            case (byte)eSRetMsg.eSRe_Sus:
                {
                    switch (index)
                    {
                        case 1:
                            {
                                // For single draws, one-element arrays keep the same field layout
                                // as the multi-draw cases; only element 0 is used.
                                ushort QA = iMsg.GetMsgToWord();
                                ushort[] id = new ushort[1];
                                ushort[] num = new ushort[1];
                                byte[] kind = new byte[1];
                                byte[] grade = new byte[1];
                                id[0] = iMsg.GetMsgToWord();
                                num[0] = iMsg.GetMsgToWord();
                                kind[0] = iMsg.GetMsgToByte();
                                grade[0] = iMsg.GetMsgToByte();
                                
                                // Negating QA turns the amount into a deduction; for example QA
                                // 300 passes -300. Index 1 pays through AddEdicts, 2 through
                                // AddFShip, 3 through AddSilver and 4 through AddDimond.
                                GManData.AddEdicts(-QA);
                                // The drawn item is shown through a coroutine started via
                                // MGameSys, so the reveal animation runs after this handler
                                // returns.
                                MGameSys.DoStartCoroutine(TKachaLobbyManager.Self.mUI.PlayTurnEggAnim(id[0], num[0], kind[0], grade[0]));//實作解說彈出視窗部分 2016.07.15
                            }
                            break;
                        case 2:
                            {
                                ushort QA = iMsg.GetMsgToWord();
                                ushort[] id = new ushort[1];
                                ushort[] num = new ushort[1];
                                byte[] kind = new byte[1];
                                byte[] grade = new byte[1];
                                id[0] = iMsg.GetMsgToWord();
                                num[0] = iMsg.GetMsgToWord();
                                kind[0] = iMsg.GetMsgToByte();
                                grade[0] = iMsg.GetMsgToByte();
                                GManData.AddFShip(-QA);
                                MGameSys.DoStartCoroutine(TKachaLobbyManager.Self.mUI.PlayTurnEggAnim(id[0], num[0], kind[0], grade[0]));//實作解說彈出視窗部分 2016.07.15
                            }
                            break;
                        case 3:
                            {
                                ushort QA = iMsg.GetMsgToWord();
                                ushort[] id = new ushort[1];
                                ushort[] num = new ushort[1];
                                byte[] kind = new byte[1];
                                byte[] grade = new byte[1];
                                id[0] = iMsg.GetMsgToWord();
                                num[0] = iMsg.GetMsgToWord();
                                kind[0] = iMsg.GetMsgToByte();
                                grade[0] = iMsg.GetMsgToByte();
                                
                                GManData.AddSilver(-QA);
                                // The weapon animation takes only num. id, kind and grade are
                                // still read so the message position stays aligned with what the
                                // server wrote.
                                MGameSys.DoStartCoroutine(TKachaLobbyManager.Self.mUI.PlayTurnEggWeaponAnim(num[0]));//實作解說彈出視窗部分 2016.07.15
                            }
                            break;
                        case 4:
                            {
                                ushort QA = iMsg.GetMsgToWord();
                                ushort[] id = new ushort[1];
                                ushort[] num = new ushort[1];
                                byte[] kind = new byte[1];
                                byte[] grade = new byte[1];
                                id[0] = iMsg.GetMsgToWord();
                                num[0] = iMsg.GetMsgToWord();
                                kind[0] = iMsg.GetMsgToByte();
                                grade[0] = iMsg.GetMsgToByte();
                                GManData.AddDimond(-QA);
                                // The single diamond draw also adds 1 to the GBrand counter.
                                GManData.AddGBrand(1);
                                MGameSys.DoStartCoroutine(TKachaLobbyManager.Self.mUI.PlayTurnEggAnim(id[0], num[0], kind[0], grade[0]));//實作解說彈出視窗部分 2016.07.15
                            }
                            break;
                        case 5:
                            {
                                ushort QA = iMsg.GetMsgToWord();
                                ushort[] id = new ushort[11];
                                ushort[] num = new ushort[11];
                                byte[] kind = new byte[11];
                                byte[] grade = new byte[11];
                                // Eleven records are read in order into parallel arrays indexed by
                                // i, then handed together to PlayTurnEgg11Anim.
                                for (int i = 0; i < 11; i++)
                                {
                                    id[i] = iMsg.GetMsgToWord();
                                    num[i] = iMsg.GetMsgToWord();
                                    kind[i] = iMsg.GetMsgToByte();
                                    grade[i] = iMsg.GetMsgToByte();
                                }

                                GManData.AddDimond(-QA);
                                // The eleven-draw adds 11 to GBrand, one per item, and also calls
                                // AddEngeryItem(1, 2).
                                GManData.AddGBrand(11);
                                GManData.AddEngeryItem(1, 2);
                                MGameSys.DoStartCoroutine(TKachaLobbyManager.Self.mUI.PlayTurnEgg11Anim(id, num, kind, grade));//實作解說彈出視窗部分 2016.07.15
                            }
                            break;
                        case 6:
                            {
                                ushort QA = iMsg.GetMsgToWord();
                                ushort[] id = new ushort[10];
                                ushort[] num = new ushort[10];
                                byte[] kind = new byte[10];
                                byte[] grade = new byte[10];
                                // Ten records are read, paid for through AddFShip.
                                for (int i = 0; i < 10; i++)
                                {
                                    id[i] = iMsg.GetMsgToWord();
                                    num[i] = iMsg.GetMsgToWord();
                                    kind[i] = iMsg.GetMsgToByte();
                                    grade[i] = iMsg.GetMsgToByte();
                                }
                                GManData.AddFShip(-QA);
                                MGameSys.DoStartCoroutine(TKachaLobbyManager.Self.mUI.PlayTurnEgg10Anim(id, num, kind, grade));//實作解說彈出視窗部分 2016.07.15
                            }
                            break;
                        case 7:
                            {
                                ushort QA = iMsg.GetMsgToWord();
                                ushort[] id = new ushort[10];
                                ushort[] num = new ushort[10];
                                byte[] kind = new byte[10];
                                byte[] grade = new byte[10];
                                for (int i = 0; i < 10; i++)
                                {
                                    id[i] = iMsg.GetMsgToWord();
                                    num[i] = iMsg.GetMsgToWord();
                                    kind[i] = iMsg.GetMsgToByte();
                                    grade[i] = iMsg.GetMsgToByte();
                                }

                                GManData.AddSilver(-QA);
                                // The ten-weapon animation receives num and grade. id and kind are
                                // read only to keep the message position correct.
                                MGameSys.DoStartCoroutine(TKachaLobbyManager.Self.mUI.PlayTurnEggWeapon10Anim(num,grade));//實作解說彈出視窗部分 2016.07.15
                            }
                            break;
                        default:
                            // For an unrecognised success index, the lobby UI is made visible
                            // again and its go button re-enabled so the lobby can be used again.
                            Debug.Log("錯誤訊息:" + msgRet + index);
                            TKachaLobbyManager.Self.mUI.SetUiVisible(true);
                            TKachaLobbyManager.Self.mUI.mGoBtnMsg.enabled = true;
                            break;
                    }
                }
                break;
            case (byte)eSRetMsg.eSRe_Lack:
                {
                    // Lack indexes 1 to 3, 6 and 7 show a text with OnMsgBoxOk as the dismissal
                    // callback. Indexes 4 and 5 open the same soldier and tool box dialogs the
                    // sender uses for full inventories.
                    switch (index)
                    {
                        case 1:
                            MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200053),
                            TUITextManager.Self.GetUIText(100009), new TOnEvent(TKachaLobbyManager.Self.mUI.OnMsgBoxOk));
                            break;
                        case 2:
                            MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200054),
                            TUITextManager.Self.GetUIText(100009), new TOnEvent(TKachaLobbyManager.Self.mUI.OnMsgBoxOk));
                            break;
                        case 3:
                            MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200055),
                            TUITextManager.Self.GetUIText(100009), new TOnEvent(TKachaLobbyManager.Self.mUI.OnMsgBoxOk));
                            break;
                        case 4:
                            TMainUIManger.Self.mUI.ShowSoldierBox(new TOnEvent(TKachaLobbyManager.Self.mUI.OnMsgBoxOk));
                            break;
                        case 5:
                            TMainUIManger.Self.mUI.ShowToolBox(new TOnEvent(TKachaLobbyManager.Self.mUI.OnMsgBoxOk));
                            break;
                        case 6:
                            MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200185),
                                TUITextManager.Self.GetUIText(100009), new TOnEvent(TKachaLobbyManager.Self.mUI.OnMsgBoxOk));
                            break;
                        case 7:
                            MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200184),
                                TUITextManager.Self.GetUIText(100009), new TOnEvent(TKachaLobbyManager.Self.mUI.OnMsgBoxOk));
                            break;
                        default:
                            // An unknown lack index is only logged.
                            Debug.Log("錯誤訊息:" + msgRet + index);
                            break;
                    }
                }
                break;
            default:
                Debug.Log("錯誤訊息:" + msgRet);
                // An unknown result code reactivates the lobby object, re-enables its go button
                // and makes it visible.
                TKachaLobbyManager.Self.mUI.gameObject.SetActive(true);
                TKachaLobbyManager.Self.mUI.mGoBtnMsg.enabled = true;
                TKachaLobbyManager.Self.mUI.SetUiVisible(true);
                break;
        }

    }

    //寶石兌換協定
    public static void Send_BuyJewel_Msg(byte iKind)
    {
        // Jewel exchange sends only the kind byte under eGetjewelry; apart from standalone mode
        // there are no local checks.
        if (CSystem.sStandaloneFlag)
            return;
        TConnectManager.Self.Open(true);
        Debug.Log("Send_BuyJewel_Msg");
        GSocket.Clear();
        TPacket.PushByte(iKind);
        GSocket.SendMsg((ushort)eSendMsgIndex_Player.eGetStore, (ushort)eSendMsgIndex_PlayerGetStore.eGetjewelry);
    }
    /// <summary>
    /// The index byte is read but used only in the log line. Success shows text 200043 and changes
    /// no cached player data in this handler.
    /// </summary>
    public static void Rec_BuyJewel_Msg(ref TNetMsg iMsg)
    {
        TConnectManager.Self.Open(false);
        Debug.Log("Rec_BuyJewel_Msg");
        byte msgRet = iMsg.GetMsgToByte();
        byte index = iMsg.GetMsgToByte();
        switch (msgRet)
        {
            case (byte)eSRetMsg.eSRe_Sus:
                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200043),
                    TUITextManager.Self.GetUIText(100008), null);
                break;
            case (byte)eSRetMsg.eSRe_Lack:
                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200058),
                    TUITextManager.Self.GetUIText(100009), null);
                break;
            default:
                Debug.Log("錯誤訊息:" + msgRet + index);
                break;
        }
    }

    //領簽到禮  1.收取禮物 2.檢查剩餘時間    
    public static void Send_LoginGift_Msg()
    {
        // Loops over the 8 day indexes that GMark.Is flags in LoginGiftMark. For each flagged day
        // it checks that its gift would not push Money above 1000000000 or SMoney above 99999; for
        // example Money 999990000 plus a 20000 gift gives 1000010000 and blocks the request. Every
        // flagged day is tested, not only the next one.
        for (int i = 0; i < 8; i++)
        {
            if (GMark.Is(GManData.mPlayer.KeepData.LoginGiftMark, i))
            {
                if (GManData.mPlayer.Money + MNoviceTeachUI.mLoginGift[i].Money > 1000000000)
                {
                    // The two texts are joined into one message with an empty second argument; the
                    // method then returns without sending.
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200201) + TUITextManager.Self.GetUIText(200356),
                        string.Empty, null);
                    return;
                }
                if (GManData.mPlayer.SMoney + MNoviceTeachUI.mLoginGift[i].SMoney > 99999)
                {
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200202) + TUITextManager.Self.GetUIText(200356),
                        string.Empty, null);
                    return;
                }
            }
        }
        // There is no standalone check and no Open(true) here, and the request carries no body.
        Debug.Log("Send_LoginGift_Msg");
        GSocket.Clear();
        GSocket.SendMsg((ushort)eSendMsgIndex_Player.eGetStore, (ushort)eSendMsgIndex_PlayerGetStore.eGetLoginPrize);
    }

    /// <summary>
    /// Clears bKiss and bTimeZero on every reply, whatever the result. This receiver does not touch
    /// the connection indicator, matching the sender.
    /// </summary>
    public static void Rec_LoginGift_Msg(ref TNetMsg iMsg)
    {
        Debug.Log("Rec_LoginGift_Msg");
        byte s_ret = iMsg.GetMsgToByte();
        TActivityGiftTime.bKiss = false;
        TActivityGiftTime.bTimeZero = false;
        switch (s_ret)
        {
            case (byte)eSRetMsg.eSRe_Sus:
                // iDay is 1-based, so the gift entry used is iDay - 1; day 1 reads mLoginGift[0].
                byte iDay = iMsg.GetMsgToByte();
                // Money, diamonds and silver are added locally from the client's gift table; the
                // reply carries only the day.
                GManData.AddMoney(MNoviceTeachUI.mLoginGift[iDay - 1].Money);//簽到加重 //2016.5.24
                GManData.AddDimond(MNoviceTeachUI.mLoginGift[iDay - 1].Diamond);//簽到加鑽 //2016.5.24
                GManData.AddSilver(MNoviceTeachUI.mLoginGift[iDay - 1].SMoney);//簽到加銀 //2016.5.24

                // The claimed day's flag is cleared first, so the following test sees only days
                // still unclaimed.
                GMark.Is(ref GManData.mPlayer.KeepData.LoginGiftMark, iDay - 1, false);

                if (GManData.mPlayer.KeepData.LoginGiftMark != 0)
                    TActivityGiftTime.mSecond = MNoviceTeachUI.mLoginGift[iDay].LoginMin * 60;
                break;
            case (byte)eSRetMsg.eSRe_Lack:
                byte index = iMsg.GetMsgToByte();
                switch (index)
                {
                    case (byte)eReceiveEnergeType.etRTimeOver:
                        MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200290),
                            TUITextManager.Self.GetUIText(200156), null);
                        // On etRTimeOver the server also sends the remaining wait as a word, which
                        // replaces the local countdown.
                        TActivityGiftTime.mSecond = iMsg.GetMsgToWord();
                        break;
                    case (byte)eReceiveEnergeType.etNotEnough:
                        MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200291),
                            TUITextManager.Self.GetUIText(200156), null);
                        break;
                    default:
                        // The result and index bytes concatenate as digits in the log, with no
                        // separator.
                        Debug.Log("錯誤訊息" + s_ret + index);
                        break;
                }
                break;
            default:
                Debug.Log("錯誤訊息" + s_ret);
                break;
        }
    }

    //抽獎獎品領取  
    public static void Send_GetPrizeBox_Msg(byte iKind)    
    {
        // Skipped in standalone mode; sends one kind byte under the eGetPrize sub-index.
        if (CSystem.sStandaloneFlag)
            return;
        TConnectManager.Self.Open(true);
        Debug.Log("Send_GetPrizeBox_Msg");
        GSocket.Clear();
        TPacket.PushByte(iKind);
        GSocket.SendMsg((ushort)eSendMsgIndex_Player.eGetStore, (ushort)eSendMsgIndex_PlayerGetStore.eGetPrize);
    }

    public static void Rec_GetPrizeBox_Msg(ref TNetMsg iMsg)
    {
        TConnectManager.Self.Open(false);
        Debug.Log("Rec_GetPrizeBox_Msg");
        byte msgRet = iMsg.GetMsgToByte();
        switch (msgRet)
        {
            case (byte)eSRetMsg.eSRe_Sus:
                {
                    // The prize result arrives as JSON, is deserialized into TPMBoxResult and
                    // stored on the prize end UI before ToWarPrizeEnd is invoked.
                    TWarPrizeEndManager.Self.mUI.mPrizeBoxData = iMsg.GetMsgToJsonType<TPMBoxResult>(true);
                    TWarPrizeEndManager.Self.mUI.ToWarPrizeEnd();
                }
                break;
            case (byte)eSRetMsg.eSRe_Lack:
                {
                    // Lack reasons are eExpLack values, each mapped to one of the texts 10260 to
                    // 10262; others are logged.
                    byte index = iMsg.GetMsgToByte();
                    switch (index)
                    {
                        case (byte)eExpLack.ThereNotwarPrizeBox:
                            MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(10260),
                                TUITextManager.Self.GetUIText(100009), null);
                            break;
                        case (byte)eExpLack.PrizeDataErr:
                            MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(10261),
                                TUITextManager.Self.GetUIText(100009), null);
                            break;
                        case (byte)eExpLack.PrizeInvalid:
                            MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(10262),
                                TUITextManager.Self.GetUIText(100009), null);
                            break;
                        default:
                            Debug.Log("錯誤訊息:" + msgRet + index);
                            break;
                    }
                }
                break;
            default:
                Debug.Log("錯誤訊息:" + msgRet);
                break;
        }
    }

    //檢查尚努號碼
    public static void Send_AddSTA_Msg(byte iKind)
    {
        // Unlike the store requests, this goes to the eBase group with the eAddSTA sub-index,
        // carrying one kind byte.
        if (CSystem.sStandaloneFlag)
            return;
        TConnectManager.Self.Open(true);
        Debug.Log("Send_AddSTA_Msg");
        GSocket.Clear();
        TPacket.PushByte(iKind);
        GSocket.SendMsg((ushort)eSendMsgIndex_Player.eBase, (ushort)eSendMsgIndex_PlayerBase.eAddSTA);
    }

    //檢查尚努號碼結果
    public static void Rec_AddSTA_Msg(ref TNetMsg iMsg)
    {
        // On success the returned index goes to AddUGECount on the STA info UI. A lack reply reads
        // one reason byte and picks a text, with 200065 for unknown reasons. The box is shown once
        // after the switch. Other result codes are ignored without logging.
        TConnectManager.Self.Open(false);
        Debug.Log("Rec_AddSTA_Msg");
        byte msgRet = iMsg.GetMsgToByte();
        switch (msgRet)
        {
            case (byte)eSRetMsg.eSRe_Sus:
                byte index = iMsg.GetMsgToByte();
                TSTAInfoManager.Self.mUI.AddUGECount(index);
                break;
            case (byte)eSRetMsg.eSRe_Lack:
                {
                    string str = string.Empty;
                    switch ((byte)iMsg.GetMsgToByte())
                    {
                        case (byte)eMSTA.eNone:
                            str = TUITextManager.Self.GetUIText(200104);
                            break;
                        case (byte)eMSTA.eTimeOver:
                            str = TUITextManager.Self.GetUIText(200114);
                            break;
                        case (byte)eMSTA.eAllRecive:
                            str = TUITextManager.Self.GetUIText(200123);
                            break;
                        default:
                            str = TUITextManager.Self.GetUIText(200065);
                            break;
                    }
                    MInfoBox.Self.ShowMessage(str,
                        TUITextManager.Self.GetUIText(100009), null);
                }
                break;
        }
    }

    /// <summary>
    /// Skipped in standalone mode; iPos is the only byte pushed, and the sub-index is the literal 6
    /// within the store group.
    /// </summary>
    public static void Send_Revive_Msg(byte iPos)
    {
        if (CSystem.sStandaloneFlag)
            return;
        TConnectManager.Self.Open(true);
        GSocket.Clear();
        TPacket.PushByte(iPos);
        GSocket.SendMsg((ushort)eSendMsgIndex_Player.eGetStore, 6);
    }

    /// <summary>
    /// Success calls Puzzle.Self.StoreRevive. A lack reply reads a reason byte: 1 to 4 each pick a
    /// text, anything else uses 200065. The message is shown with an empty second argument.
    /// </summary>
    public static void Rec_Revive_Msg(ref TNetMsg iMsg)
    {
        TConnectManager.Self.Open(false);
        byte msgRet = iMsg.GetMsgToByte();
        switch (msgRet)
        {
            case (byte)eSRetMsg.eSRe_Sus:
                Puzzle.Self.StoreRevive();
                break;
            case (byte)eSRetMsg.eSRe_Lack:
                {
                    string str = string.Empty;
                    switch ((byte)iMsg.GetMsgToByte())
                    {
                        case 1:
                            str = TUITextManager.Self.GetUIText(200114);
                            break;
                        case 2:
                            str = TUITextManager.Self.GetUIText(200115);
                            break;
                        case 3:
                            str = TUITextManager.Self.GetUIText(200116);
                            break;
                        case 4:
                            str = TUITextManager.Self.GetUIText(200117);
                            break;
                        default:
                            str = TUITextManager.Self.GetUIText(200065);
                            break;
                    }
                    MInfoBox.Self.ShowMessage(str, string.Empty, null);
                }
                break;
        }
    }

    //儲值抽鑽選項的兌換
    public static void Send_BuyPoint_Msg(string iCardID, string iCardPass, ushort iCardKind)
    {
        // The card id and pass are pushed as strings with word-length prefixes, followed by the
        // card kind as a word, in the order the server reads them.
        if (CSystem.sStandaloneFlag)
            return;
        //儲值協議 包含在連動中  1.取得 2.轉交  //2016.03.07
        //添加超時檢查 
        TConnectManager.Self.Open(true);
        GSocket.Clear();
        TPacket.PushStringByWordLen(iCardID);
        TPacket.PushStringByWordLen(iCardPass);
        TPacket.PushWord(iCardKind);
        GSocket.SendMsg((ushort)eSendMsgIndex_Player.eGetStore, (ushort)eSendMsgIndex_PlayerGetStore.eGetPoint);
    }
    //協議結果
    public static void Rec_BuyPoint_Msg(ref TNetMsg iMsg)
    {
        // Unlike the other receivers, this one handles the reply first and turns the indicator off
        // at the end.
        byte sRetMsg = iMsg.GetMsgToByte();
        switch (sRetMsg)
        {
            case (byte)eRecBuyPointResult.eSuccess_Add:
                int add = iMsg.GetMsgToInt();//訊息中的 加上 變數type問題
                int total = iMsg.GetMsgToInt();//訊息中的 總數 變數type問題
                // The message is built from the two ints and texts; with add 100 and total 550 it
                // reads "100" plus 200411, a newline, then 200412 plus "550" plus 200208.
                MInfoBox.Self.ShowMessage(add + TUITextManager.Self.GetUIText(200411) +
                    "\n" + TUITextManager.Self.GetUIText(200412) +
                    total + TUITextManager.Self.GetUIText(200208), TUITextManager.Self.GetUIText(200155), null);
                Debug.Log("Msg 6-8:  Result 成功 add " + add + " total " + total);
                break;
            case (byte)eRecBuyPointResult.eFail_NoSuchKind:
                // err values 1 and 2 share text 200404. Values outside 1 to 5 show no box, and
                // only the log line runs.
                byte err = iMsg.GetMsgToByte();
                string errMsg = string.Empty;
                if (err == 1)
                {
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200404),
                                        TUITextManager.Self.GetUIText(200156), null);
                }
                else if (err == 2)
                {
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200404),
                                        TUITextManager.Self.GetUIText(200156), null);
                }
                else if (err == 3)
                {
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200406),
                                        TUITextManager.Self.GetUIText(200156), null);
                }
                else if (err == 4)
                {
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200407),
                                        TUITextManager.Self.GetUIText(200156), null);
                }
                else if (err == 5)
                {
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200408),
                                        TUITextManager.Self.GetUIText(200156), null);
                }
                Debug.Log("Msg 6-8:  Result 失敗 kind " + errMsg);
                break;
            default:
                Debug.Log("Msg 6-8:  Result " + sRetMsg);
                break;
        }
        // Because this follows the switch, the indicator is closed for every result code,
        // including unknown ones.
        TConnectManager.Self.Open(false);
    }
}
