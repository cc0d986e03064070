/*
 * Packs outgoing chat for the server and turns incoming chat, bulletin and chat-result messages
 * into text for the chat lists, the main-screen ticker and the open chat window. Every sender
 * calls GSocket.Clear, pushes its fields through TPacket, then calls GSocket.SendMsg with a group
 * and a command. Rec_Chat_Msg reads a channel byte and then that channel's fields in a fixed
 * order, so each branch must read exactly what the server wrote. System and Pvp messages hold a
 * text id whose template gets %Item% and %Name% filled in; some ids also yield a paired second
 * line, which is shown in preference to the first. GetShowObjName builds a star-prefixed name
 * colored by star count.
 */
using UnityEngine;


public class GMsgChat
{
    public GMsgChat()
    { }

    #region 送訊息部分

    /// <summary>
    /// 送聊天
    /// </summary>
    public static void Send_Chat_Msg(string iChatStr, byte iKind, string iPrivateTargetName)
    {
        Debug.Log("Send_Chat_Msg");
        // Clear runs before any push so that only this message's fields are packed; the order of
        // pushes is the wire layout the server reads.
        GSocket.Clear();
        TPacket.PushStringByWordLen(iChatStr);
        TPacket.PushByte(iKind);
        // Only the Private kind appends a target name, so other kinds send just the text and the
        // kind byte.
        if (iKind == (byte)eChatChannel.Private)//iKind为3
        {
            TPacket.PushStringByWordLen(iPrivateTargetName);
        }
        GSocket.SendMsg(eNetGroupIndex.SYSOP, (int)eMsgCommandGG.CMD_SO);
    }

    #endregion

    #region 收訊息部分

    /// <summary>
    /// 收聊天
    /// </summary>
    public static void Rec_Chat_Msg(ref TNetMsg iMsg)
    {
        // The first byte picks the branch and thus which fields follow. OtherPeople and Pvp are
        // rewritten to System below, so the display code after the branches treats them as system
        // text.
        byte lFakeChannel = iMsg.GetMsgToByte();

        Debug.Log("Rec_Chat_Msg");
        // Fields a branch does not read keep these defaults; lMacID is never read from the
        // message, so every TChatData built here gets an empty string for it.
        string lSendName = string.Empty;
        string lChatStr = string.Empty;
        string lChatStr2 = string.Empty;
        uint lWsID = 0;
        string lMacID = string.Empty;
        ushort leTexID = 0;
        ushort lItemID = 0;
        byte lSex = 0;
        int lTextID;
        byte lKind;
        int lNameID = 0;
        byte lItemType;

        if (lFakeChannel == (byte)eChatChannel.World || lFakeChannel == (byte)eChatChannel.Private)//(0,3)
        {
            // World and Private read, in order, a 32-bit id, the sender name, the text and a
            // 16-bit value.
            lWsID = iMsg.GetMsgToDWord();
            lSendName = iMsg.GetMsgToWordLenStr();
            lChatStr = iMsg.GetMsgToWordLenStr();
            leTexID = iMsg.GetMsgToWord();
        }
        else if (lFakeChannel == (byte)eChatChannel.System)//4   【系統】SYSTEM:123123123123
        {
            lTextID = iMsg.GetMsgToInt();
            lKind = iMsg.GetMsgToByte();
            lChatStr = TUITextManager.Self.GetUIText(lTextID);

            // A second line is looked up at a fixed offset: ids 220001–220004 pair with id+4
            // (220005–220008) and 220009–220011 with id+3 (220012–220014). For any other id
            // lChatStr2 stays empty, and the primary text is shown later.
            if (lTextID >= 220001 && lTextID <= 220004)
            {
                lChatStr2 = TUITextManager.Self.GetUIText(lTextID + 4);
            }

            if (lTextID >= 220009 && lTextID <= 220011)
            {
                lChatStr2 = TUITextManager.Self.GetUIText(lTextID + 3);
            }


            // Only kind 1 carries extra fields; any other kind leaves the template as looked up,
            // with its placeholders unreplaced.
            switch (lKind)//Server那面都式1
            {
                case 1://1,TEXTID,KIND,NAME,ITEMTYPE,ITEMID,SEX 送TEXTID,KIND,NAME,ITEMTYPE,ITEMID,SEX KIND:0丟用,1必須轉換成NAME,ITEMTYPE=1怪物,ITEMTYPE=2頭物品,ITEMID ...(007_001)

                    lNameID = 0;
                    // Field order after the kind: name, item type byte, 16-bit item id, sex byte,
                    // 32-bit id.
                    lSendName = iMsg.GetMsgToWordLenStr();
                    lItemType = iMsg.GetMsgToByte();
                    lItemID = iMsg.GetMsgToWord();
                    lSex = iMsg.GetMsgToByte();
                    lWsID = iMsg.GetMsgToDWord();

                    switch (lItemType)
                    {
                        case (byte)ePickItemType.nMonster:
                            // If the monster table or its data is not loaded, the method returns
                            // here and nothing is shown for this message.
                            if (TFileMonster.Self == null) { return; }
                            if (TFileMonster.Self.mMonster==null) { return; }
                            // An id missing from the table leaves lNameID at 0, so %Item% stays in
                            // the text.
                            if (TFileMonster.Self.mMonster.IsHave(lItemID))
                            {
                                lNameID = TFileMonster.Self.mMonster.FindData(lItemID).NameID;
                            }
                            break;
                        case (byte)ePickItemType.nItem:
                            if (TEquip.Self == null) { return; }
                            if (TEquip.Self.mData == null) { return; }
                            if (TEquip.Self.mData.IsHave(lItemID))
                            {
                                lNameID = TEquip.Self.mData.FindData(lItemID).NameID;
                            }
                            break;
                    }

                    if (lNameID != 0)
                    {
                        // %Item% is filled only when a name id was found, while %Name% below is
                        // always replaced.
                        lChatStr = lChatStr.Replace("%Item%", TUITextManager.Self.GetUIText(lNameID));

                        if ((lTextID >= 220001 && lTextID <= 220004) || (lTextID >= 220009 && lTextID <= 220011))
                        {
                            lChatStr2 = lChatStr2.Replace("%Item%", TUITextManager.Self.GetUIText(lNameID));
                        }
                    }

                    lChatStr = lChatStr.Replace("%Name%", lSendName);

                    // A sex value of 2 appends text 200166 in red; any other value appends
                    // nothing.
                    if (lSex == 2)
                    {
                        lChatStr += Extension.ToHtmlColor(TUITextManager.Self.GetUIText(200166), "#ff0000");//勇敢
                    }

                    // The second line gets the same substitutions only for ids in the ranges that
                    // produced it.
                    if ((lTextID >= 220001 && lTextID <= 220004) || (lTextID >= 220009 && lTextID <= 220011))
                    {
                        lChatStr2 = lChatStr2.Replace("%Name%", lSendName);
                        if (lSex == 2)
                        {
                            lChatStr2 += Extension.ToHtmlColor(TUITextManager.Self.GetUIText(200166), "#ff0000");//勇敢
                        }
                    }

                    break;
                default:
                    break;
            }
        }
        else if (lFakeChannel == (byte)eChatChannel.OtherPeople)//5    007_002轉送007_001發送ToALL007_002,NAME,CHATSTR-->007_001,NAME(add ""),CHATSTR(廣播)
        {
            // OtherPeople carries only a text string and is shown as system text, so it gets the
            // system prefix in the ticker.
            lFakeChannel = (byte)eChatChannel.System;//	SystemChat
            lChatStr = iMsg.GetMsgToWordLenStr();
        }
        else if (lFakeChannel == (byte)eChatChannel.Pvp)
        {
            // Pvp has the same layout as the System branch but uses a different paired range.
            lFakeChannel = (byte)eChatChannel.System;//4

            lTextID = iMsg.GetMsgToInt();
            lKind = iMsg.GetMsgToByte();
            lChatStr = TUITextManager.Self.GetUIText(lTextID);

            // Ids 220015–221000 pair with id+2000, e.g. 220015 gives the second line from 222015.
            if ((lTextID >= 220015 && lTextID <= 221000))
            {
                lChatStr2 = TUITextManager.Self.GetUIText(lTextID + 2000);
            }


            switch (lKind)//Server那面都式1
            {
                case 1://1,TEXTID,KIND,NAME,ITEMTYPE,ITEMID,SEX 送TEXTID,KIND,NAME,ITEMTYPE,ITEMID,SEX KIND:0丟用,1必須轉換成NAME,ITEMTYPE=1怪物,ITEMTYPE=2頭物品,ITEMID ...(007_001)

                    lNameID = 0;
                    lSendName = iMsg.GetMsgToWordLenStr();
                    lItemType = iMsg.GetMsgToByte();
                    lItemID = iMsg.GetMsgToWord();
                    lSex = iMsg.GetMsgToByte();
                    lWsID = iMsg.GetMsgToDWord();

                    switch (lItemType)
                    {
                        case (byte)ePickItemType.nMonster:
                            if (TFileMonster.Self == null) { return; }
                            if (TFileMonster.Self.mMonster == null) { return; }
                            if (TFileMonster.Self.mMonster.IsHave(lItemID))
                            {
                                lNameID = TFileMonster.Self.mMonster.FindData(lItemID).NameID;
                            }
                            break;
                        case (byte)ePickItemType.nItem:
                            if (TEquip.Self == null) { return; }
                            if (TEquip.Self.mData == null) { return; }
                            if (TEquip.Self.mData.IsHave(lItemID))
                            {
                                lNameID = TEquip.Self.mData.FindData(lItemID).NameID;
                            }
                            break;
                    }

                    if (lNameID != 0)
                    {
                        lChatStr = lChatStr.Replace("%Item%", TUITextManager.Self.GetUIText(lNameID));

                        // This range starts at 220001, but lChatStr2 is only non-empty for
                        // 220015–221000, so for lower ids the replace leaves it empty.
                        if ((lTextID >= 220001 && lTextID <= 221000)) //for pvp
                        {
                            lChatStr2 = lChatStr2.Replace("%Item%", TUITextManager.Self.GetUIText(lNameID));
                        }
                    }

                    lChatStr = lChatStr.Replace("%Name%", lSendName);

                    if (lSex == 2)
                    {
                        lChatStr += Extension.ToHtmlColor(TUITextManager.Self.GetUIText(200166), "#ff0000");//勇敢
                    }

                    if ((lTextID >= 220001 && lTextID <= 221000))
                    {
                        lChatStr2 = lChatStr2.Replace("%Name%", lSendName);
                        if (lSex == 2)
                        {
                            lChatStr2 += Extension.ToHtmlColor(TUITextManager.Self.GetUIText(200166), "#ff0000");//勇敢
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        else if (lFakeChannel == (byte)eChatChannel.SingleMsg)
        {
            // SingleMsg carries a channel byte and a result byte. A result of 1 for Private moves
            // the chat window's pending entry into the private list and displays it. The early
            // return keeps this branch out of the display code below.
            byte lTalkedChannel = iMsg.GetMsgToByte();
            byte lResult = iMsg.GetMsgToByte();
            if (lTalkedChannel == (byte)eChatChannel.Private && lResult == 1)
            {
                if (TChatMgr.Self != null && TChatMgr.Self.mChatUI != null)
                {
                    TChatData lTmpCD = TChatMgr.Self.mChatUI.GetTmpChatData();
                    MChatUI.AddPrivateMsgData(lTmpCD);
                    TChatMgr.Self.mChatUI.SetChatData(lTmpCD);
                }
            }
            return;
        }
        else
        {
            // An unknown channel is logged, but execution continues below with empty text under
            // that channel value.
            Debug.Log("007_001錯誤編號" + lFakeChannel);
        }


        // Non-system messages are dropped when ChkLockFriend returns true for the sender; system
        // text skips this check.
        if (lFakeChannel != (byte)eChatChannel.System && MChatUI.ChkLockFriend(lSendName)) { return; }

        // The two records differ only in their text; lCD2 carries the second line and is used
        // wherever lChatStr2 is non-empty.
        TChatData lCD = new TChatData((eChatChannel)lFakeChannel, lSendName, lChatStr, lMacID, lWsID, lItemID, lSex, leTexID);
        TChatData lCD2 = new TChatData((eChatChannel)lFakeChannel, lSendName, lChatStr2, lMacID, lWsID, lItemID, lSex, leTexID);

        if (lFakeChannel == (byte)eChatChannel.World || lFakeChannel == (byte)eChatChannel.System || lFakeChannel == (byte)eChatChannel.OtherPeople)
        {
            // World messages go to the world list; system text goes to the system list, preferring
            // the paired second line when it exists.
            if (lFakeChannel == (byte)eChatChannel.World)//系統廣播
            {
                MChatUI.AddWorldMsgData(lCD);
            }
            else if (lChatStr2 != string.Empty)
            {
                MChatUI.AddSystemMsgData(lCD2);
            }
            else
            {
                MChatUI.AddSystemMsgData(lCD);
            }

            // While bRecieveMsg is false, an incoming message stops the running marquee and clears
            // the top ticker line; the flag is then set, so this happens once.
            if (TMainUIManger.Self != null && TMainUIManger.Self.mUI != null && TMainUIManger.Self.mUI.gameObject.activeSelf && GManData.bRecieveMsg == false)
            {
                TMainUIManger.Self.mUI.StopRunMarquee();
            }

            if (MMainUI.mWordAy != null)
            {
                if (GManData.bRecieveMsg == false)
                {
                    MMainUI.mWordAy[0].text = string.Empty;
                    GManData.bRecieveMsg = true;
                }

                // Lines shift down one slot and the new text is written to index 0, so the newest
                // line is at the top and the old index 2 is dropped. mWordAy needs at least three
                // entries.
                MMainUI.mWordAy[2].text = MMainUI.mWordAy[1].text;
                MMainUI.mWordAy[1].text = MMainUI.mWordAy[0].text;

                if (lFakeChannel == (byte)eChatChannel.World)
                {
                    // World lines are prefixed with text 200059, the sender and a full-width
                    // colon; system lines get text 200060 in a purple color tag.
                    MMainUI.mWordAy[0].text = TUITextManager.Self.GetUIText(200059) + lSendName + "：" + lChatStr;
                }
                else if (lFakeChannel == (byte)eChatChannel.System)
                {
                    MMainUI.mWordAy[0].text = "<color=#9161F5FF>" + TUITextManager.Self.GetUIText(200060) + "</color>" + lChatStr;
                }
            }
        }
        else if (lFakeChannel == (byte)eChatChannel.Private)
        {
            // Every private message is added to the private list, but the new-message indicators
            // are raised only when the sender is not the local player's name.
            MChatUI.AddPrivateMsgData(lCD);

            if (((WideChar16)lSendName) != GManData.mPlayer.Name)
            {
                //收到密語若非MainUI開啟則顯示密語圖示
                if (TMainUIManger.Self != null && TMainUIManger.Self.mUI != null)
                {
                    TMainUIManger.Self.mUI.CheckNewSecretMsg();
                }

                if (Puzzle.Self != null)
                {
                    Puzzle.Self.CheckNewMsg();
                }
            }
        }

        // When the chat window is showing, the message is also pushed to it, preferring the second
        // line when present.
        if (TChatMgr.Self != null && TChatMgr.Self.mChatUI != null && TChatMgr.Self.mChatUI.gameObject.activeSelf)
        {
            if (lChatStr2 != string.Empty)
            {
                TChatMgr.Self.mChatUI.SetChatData(lCD2);
            }
            else
            {
                TChatMgr.Self.mChatUI.SetChatData(lCD);
            }
        }
    }

    /// <summary>
    /// 小喇叭公告
    /// </summary>
    public static void Rec_SystemBulletin_Msg(ref TNetMsg iMsg)
    {
        // When sCreatPlayerFlag is set, one extra slot is kept at index 0 for local text 235018: a
        // count byte of 3 becomes 4, slot 0 gets that text and slots 1–3 read three strings from
        // the message.
        byte lArrayCount = iMsg.GetMsgToByte();
        if (CSystem.sCreatPlayerFlag)
        {
            lArrayCount++;
        }
        // The bulletin array is resized to the final count before it is filled.
        MWelcomeUI.ReSize(lArrayCount);
        if (CSystem.sCreatPlayerFlag)
        {
            MWelcomeUI.mSystemBulletinAy[0] = TUITextManager.Self.GetUIText(235018);
            for (int i = 1; i < lArrayCount; ++i)
            {
                // Literal backslash-n pairs in the server text become real line breaks.
                MWelcomeUI.mSystemBulletinAy[i] = iMsg.GetMsgToWordLenStr().Replace("\\n", "\n");
            }
        }
        else
        {
            for (int i = 0; i < lArrayCount; ++i)
            {
                MWelcomeUI.mSystemBulletinAy[i] = iMsg.GetMsgToWordLenStr().Replace("\\n", "\n");
            }
        }

        Debug.Log("007_003系統訊息");
    }

    /// <summary>
    /// 常用語
    /// </summary>
    public static void Send_OfflineFrequencies_Msg()
    {
        // Local phrases are loaded from XML before command 8 is sent with no payload.
        MChatUI.LoadDataFromXml();
        GSocket.Clear();
        GSocket.SendMsg(eNetGroupIndex.SYSOP, 8);
    }

    /// <summary>
    /// 陣營聊天結果
    /// </summary>
    public static void Rec_ChatResult_Msg(ref TNetMsg iMsg)
    {
        // Results 2 and 4 each log their own message; every other value is logged as an error
        // code, and nothing is shown in the UI.
        byte lResultKind = iMsg.GetMsgToByte();

        switch (lResultKind)
        {
            case 2:
                Debug.Log("無此玩家");
                break;
            case 4:
                Debug.Log("不能密GM");
                break;
            default:
                Debug.Log("007_009錯誤編號" + lResultKind);
                break;
        }
    }


    /// <summary>
    /// Looks up the name id and star count of a monster or item and builds "(★n)name" only when the
    /// name id is non-zero and the stars are 1–7; otherwise the text stays empty. ibKind 1 and 2
    /// select two color sets, in which stars 1–3 share one color. For example, an item with StarLv
    /// 5 and ibKind 1 returns "(★5)name" colored #B171BC.
    /// </summary>
    public static string GetShowObjName(int iObjID, byte iKind, byte ibKind)
    {
        //只有寵物與裝備部分
        int lNameID = 0;
        byte lStarCount = 0;
        string lColStr = string.Empty;
        switch (iKind)
        {
            case ((byte)ePickItemType.nMonster):
                // 怪物
                if (TFileMonster.Self != null && TFileMonster.Self.mMonster != null && TFileMonster.Self.mMonster.IsHave(iObjID))
                {
                    lNameID = TFileMonster.Self.mMonster.FindData(iObjID).NameID;
                    lStarCount = (byte)TFileMonster.Self.mMonster.FindData(iObjID).STAR;
                }
                break;
            case ((byte)ePickItemType.nItem):
                //道具
                if (TEquip.Self != null && TEquip.Self.mData != null && TEquip.Self.mData.IsHave(iObjID))
                {
                    lNameID = TEquip.Self.mData.FindData(iObjID).NameID;
                    lStarCount = TEquip.Self.mData.FindData(iObjID).StarLv;
                }
                break;
        }
        // With stars in range but no name id, the color switch below still wraps the empty string.
        if (lNameID != 0 && lStarCount != 0 && lStarCount <= 7)
        {
            lColStr = "(★" + lStarCount + ")" + TUITextManager.Self.GetUIText(lNameID);
        }

        if (ibKind == 1)
        {
            switch (lStarCount)
            {
                case 1:
                case 2:
                case 3:
                    return Extension.ToHtmlColor(lColStr, "#898900");
                case 4:
                    return Extension.ToHtmlColor(lColStr, "#4986FF");
                case 5:
                    return Extension.ToHtmlColor(lColStr, "#B171BC");
                case 6:
                    return Extension.ToHtmlColor(lColStr, "#53B852");
                case 7:
                    return Extension.ToHtmlColor(lColStr, "#FF7030");
                default:
                    return lColStr;
            }
        }
        else if (ibKind == 2)
        {
            switch (lStarCount)
            {
                case 1:
                case 2:
                case 3:
                    return Extension.ToHtmlColor(lColStr, "#909000");
                case 4:
                    return Extension.ToHtmlColor(lColStr, "#0946FF");
                case 5:
                    return Extension.ToHtmlColor(lColStr, "#51017C");
                case 6:
                    return Extension.ToHtmlColor(lColStr, "#339832");
                case 7:
                    return Extension.ToHtmlColor(lColStr, "#5F5000");
                default:
                    return lColStr;
            }
        }

        // An ibKind other than 1 or 2 returns the text without color.
        return lColStr;
    }
    #endregion
}
