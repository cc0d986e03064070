/*
 * Sends four kinds of gift and bonus claims under the GiftO message kind and handles the server's
 * reply to each. Each Send clears the socket buffer, pushes its fields through TPacket and sends
 * one GiftO sub-kind, and the matching Rec reads a single result byte first. The
 * TConnectManager.Open(true) call made when a request goes out is paired with Open(false) at the
 * start of its Rec handler. On success the handler passes control to the award UI or changes local
 * player data through GManData. Other codes show a localized TUITextManager text in MInfoBox.
 */
using UnityEngine;

public class GMsgGiftBouns
{
    //==========================================================//
    // 關注粉絲團禮包領獎                                       //
    //==========================================================//
    public static void Send_GetBouns_Msg(ushort iMarkID, byte iKind)
    {
        // In standalone mode nothing is sent, so no reply comes back and the connect state is
        // never opened.
        if (CSystem.sStandaloneFlag)
            return;

        TConnectManager.Self.Open(true);

        Debug.Log("Send_GetBouns_Msg");

        // The buffer is cleared before pushing so the packet carries only this request, and fields
        // must be pushed in the order the server reads them: one kind byte, then the 16-bit mark
        // id.
        GSocket.Clear();
        TPacket.PushByte(iKind);
        TPacket.PushWord(iMarkID);
        GSocket.SendMsg((byte)EPacketMsgKind.GiftO, (byte)EPacketMsgSub_GiftO.GiftBonus_GetBonus_1);
    }

    public static void Rec_GetBouns_Msg(ref TNetMsg iMsg)
    {
        // Closes the connect state opened by Send_GetBouns_Msg before the reply is decoded.
        TConnectManager.Self.Open(false);

        Debug.Log("Rec_GetBouns_Msg");

        // The first byte is the result code. Only 1 counts as success and hands off to the award
        // UI's GetBonusResult.
        byte iResult = iMsg.GetMsgToByte();
        switch (iResult)
        {
            case 1:
                TAwardManager.Self.mUI.GetBonusResult();
                break;
            case 2:
                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200088));
                break;
            case 3:
                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200091));

                // For codes 3 and 4, the main UI's CheckBoxNum runs after the message is shown.
                if (!TMainUIManger.Self.mUI.CheckBoxNum())
                    return;

                break;
            case 4:
                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200097));

                if (!TMainUIManger.Self.mUI.CheckBoxNum())
                    return;

                break;
            case 5:
                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200096));
                break;
            case 6:
                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200362));
                break;
            case 7:
                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200057));
                break;
            case 8:
                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200363));
                break;
            case 9:
                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200057));
                break;
            case 10:
                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200045));
                break;
            case 11:
                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200456));
                break;
            case 12:
                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200457));
                break;
            case 13:
                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200458));
                break;
            case 14:
                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200459));
                break;
            case 15:
                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200460));
                break;
            case 16:
                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200461));
                break;
            // Codes outside 1–16 are only logged, and the player sees no message.
            default:
                Debug.Log("錯誤訊息:" + iResult);
                break;
        }
    }

    //==========================================================//
    // 動態禮包通用 05/19                                       //
    //==========================================================//
    public static void Send_GetGift_Msg(byte iIndex)
    {
        // As with the bonus claim, standalone mode sends nothing.
        if (CSystem.sStandaloneFlag)
            return;

        TConnectManager.Self.Open(true);

        Debug.Log("Send_GetGift_Msg");

        GSocket.Clear();
        // The payload is the single index byte.
        TPacket.PushByte(iIndex);
        GSocket.SendMsg((byte)EPacketMsgKind.GiftO, (byte)EPacketMsgSub_GiftO.GiftBonus_GetGift_2);
    }

    public static void Rec_GetGift_Msg(ref TNetMsg iMsg)
    {
        Debug.Log("Rec_GetGift_Msg");

        TConnectManager.Self.Open(false);

        // Only 1 is success. Codes 2, 3 and 4 share the same text.
        byte result = iMsg.GetMsgToByte();
        switch (result)
        {
            case 1:
                Debug.Log("成功");
                TAwardManager.Self.mUI.GetGiftResult();
                break;
            case 2:
                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200088));
                break;
            case 3:
                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200088));
                break;
            case 4:
                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200088));
                break;
            case 5:
                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200096));
                break;
            case 6:
                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200097));
                break;
            case 7:
                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200362));
                break;
            case 8:
                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200363));
                break;
            case 10:
                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200091));
                break;
            case 11:
                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200360));
                break;
            case 12:
                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200361));
                break;
            // Any code without a case, including 9, shows the same text as codes 2–4 and is also
            // logged.
            default:
                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200088));
                Debug.Log("錯誤訊息:" + result);
                break;
        }
    }

    //==========================================================//
    // PVP獎勵領取                                              //
    //==========================================================//
    public static void Send_PVPBonus_Msg()
    {
        // Nothing is sent if the reward would push a balance over its cap. For example, a money
        // reward of 50,000 on top of 999,990,000 gives 1,000,040,000, which is over 1,000,000,000,
        // so the request is refused locally. The caps are 1,000,000,000 for money, 99,999 for
        // silver, 255 for GBrand and 1,000,000,000 for reputation.
        if (TPVPRankAwardManager.Self.GetMoney(GManData.mPVPAwardRank) + GManData.mPlayer.Money > 1000000000)
        {
            MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200201) + TUITextManager.Self.GetUIText(200356));
            return ;
        }

        if (TPVPRankAwardManager.Self.GetSMoney(GManData.mPVPAwardRank) + GManData.mPlayer.SMoney > 99999)
        {
            MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200202) + TUITextManager.Self.GetUIText(200356));
            return;
        }

        // The GBrand and reputation checks add both the rank award and the active-rank award,
        // matching the two AddGBrand and two AddReputation calls in the receiver.
        if (TPVPRankAwardManager.Self.GetGBrand(GManData.mPVPAwardRank) + GManData.mPlayer.GBrand + TPVPRankAwardManager.Self.GetActiveGBrand(GManData.mPVPActiveRank) > 255)
        {
            MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200203) + TUITextManager.Self.GetUIText(200356));
            return;
        }

        if (TPVPRankAwardManager.Self.GetReputation(GManData.mPVPAwardRank) + GManData.mPlayer.Reputation + TPVPRankAwardManager.Self.GetActiveReputation(GManData.mPVPActiveRank) > 1000000000)
        {
            MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200204) + TUITextManager.Self.GetUIText(200356));
            return;
        }

        // The connect state is opened only after every cap check passes, so a refusal leaves it
        // untouched.
        TConnectManager.Self.Open(true);

        Debug.Log("Send_PVPBonus_Msg");

        GSocket.Clear();
        // There is no payload, so the rank used by the server is not sent by the client.
        GSocket.SendMsg((byte)EPacketMsgKind.GiftO, (byte)EPacketMsgSub_GiftO.GiftBonus_PVPBonus);
    }

    public static void Rec_PVPBounus_Msg(ref TNetMsg iMsg)
    {
        TConnectManager.Self.Open(false);
        Debug.Log("Rec_PVPBounus_Msg");

        byte result = iMsg.GetMsgToByte();

        switch (result)
        {
            case 1:
                // On success the deadline is zeroed and the same six amounts that
                // Send_PVPBonus_Msg checked are added locally.
                GManData.mPVPAwardDeadline = 0;
                GManData.AddMoney(TPVPRankAwardManager.Self.GetMoney(GManData.mPVPAwardRank));
                GManData.AddSilver(TPVPRankAwardManager.Self.GetSMoney(GManData.mPVPAwardRank));
                GManData.AddGBrand(TPVPRankAwardManager.Self.GetGBrand(GManData.mPVPAwardRank));
                GManData.AddReputation(TPVPRankAwardManager.Self.GetReputation(GManData.mPVPAwardRank));
                GManData.AddGBrand(TPVPRankAwardManager.Self.GetActiveGBrand(GManData.mPVPActiveRank));
                GManData.AddReputation(TPVPRankAwardManager.Self.GetActiveReputation(GManData.mPVPActiveRank));

                // The currencies are added even when the main UI is absent; only the UI follow-up
                // depends on it.
                if (TMainUIManger.Self != null)
                {
                    TMainUIManger.Self.mUI.mActMaskBox.enabled = true;
                    TMainUIManger.Self.mUI.bPVPAward = true;

                    // The connect state is opened again, with a second argument of 1, right after
                    // the novice coroutine is scheduled.
                    TConnectManager.Self.Open(true, 1);

                    // If no novice teach manager exists yet it is built; otherwise the existing
                    // one is opened.
                    if (TNoviceTeachManager.Self == null)
                        MGameSys.DoStartCoroutine(TMainUIManger.Self.mUI.BuildNovice());
                    else
                        MGameSys.DoStartCoroutine(TMainUIManger.Self.mUI.OpenNovice());
                }
                break;
            case 2:
                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200357));
                break;
            case 3:
                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200201) + TUITextManager.Self.GetUIText(200356));
                break;
            case 4:
                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200202) + TUITextManager.Self.GetUIText(200356));
                break;
            case 5:
                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200203) + TUITextManager.Self.GetUIText(200356));
                break;
            case 6:
                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200157) + TUITextManager.Self.GetUIText(200356));
                break;
            default:
                Debug.Log("錯誤訊息:" + result);
                break;
        }
    }

    //==========================================================//
    // 活動時間禮包領取                                         //
    //==========================================================//
    public static void Send_ActivityGift_Msg(byte iKind)
    {
        TConnectManager.Self.Open(true);

        Debug.Log("Send_ActivityGift_Msg");

        GSocket.Clear();
        // The payload is the single kind byte.
        TPacket.PushByte(iKind);
        GSocket.SendMsg((byte)EPacketMsgKind.GiftO, (byte)EPacketMsgSub_GiftO.GiftBonus_ActivityGift);
    }

    public static void Rec_ActivityGift_Msg(ref TNetMsg iMsg)
    {
        TConnectManager.Self.Open(false);

        Debug.Log("Rec_ActivityGift_Msg");

        byte result = iMsg.GetMsgToByte();
        switch (result)
        {
            case 1:
                // Success grants a fixed 30 diamonds and calls AddEngeryItem(0, 2). It then resets
                // the event button sprite and hides the activity timer.
                GManData.AddDimond(30);
                GManData.AddEngeryItem(0, 2);

                TMainUIManger.Self.mUI.mActGiftBtnBG.spriteName = "EventBtn";
                TMainUIManger.Self.mUI.mActivityGiftTime.gameObject.SetActive(false);

                // Both windows are inclusive. An mActTime of 12.5 sets ActivityFirst, 20 or 21
                // sets ActivitySecond, and 15 sets neither day mark.
                if (TActivityGiftTime.mActTime >= 12f && TActivityGiftTime.mActTime <= 13f)
                {
                    GMark.Is(ref GManData.mPlayer.DayMark, (int)EDayMark.ActivityFirst, true);
                }

                if (TActivityGiftTime.mActTime >= 20f && TActivityGiftTime.mActTime <= 21f)
                {
                    GMark.Is(ref GManData.mPlayer.DayMark, (int)EDayMark.ActivitySecond, true);  
                }                
                break;
            case 2:
                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200088));
                break;
            default:
                Debug.Log("錯誤訊息:" + result);
                break;
        }
    }
}
