/*
 * Logs a player in by sending the version, account, password and a derived MD5 digest, then acts
 * on the server's result code. SetAccountPassword stores the credentials that the parameterless
 * Send_Login_Msg resends, so it must run first for that overload. GSocketMsg.sFistLogin picks
 * between opening a connection and reusing the current one, and it is cleared after every send.
 * Rec_LoginResult_Msg reads a result byte and a man id, then either continues into the game,
 * starts character creation, or disconnects and shows a message.
 */
using System;
using UnityEngine;

public class GMsgLogin
{
    /// <summary>
    /// These are read only by the parameterless Send_Login_Msg and written only by
    /// SetAccountPassword.
    /// </summary>
    public static string sAccount;
    public static string sPassword;


    //=========================================================//
    // 帳號連線                                                //
    //=========================================================//
    public static void Send_Login_Msg(string iVer, string iAccount, string iPassword)
    {
        if (TConnectManager.Self != null)
            TConnectManager.Self.Open(true);
        
        // Requiring at least 4 password characters and 11 account characters keeps every Substring
        // below in range. A shorter input shows a message, closes the connect state and sends
        // nothing.
        if (iPassword.Length < 4 || iAccount.Length < 11)
        {
            MInfoBox.Self.ShowMessage("密碼帳號長度不符");
            TConnectManager.Self.Open(false);
            return;
        }

        // The digest input is the first 4 password characters, then 6 account characters starting
        // at index 4, then the last 4 password characters, then a fixed constant. With password
        // "abcdefgh" and account "01234567890", that gives "abcd" + "456789" + "efgh" + constant.
        // A 4-character password contributes itself twice.
        string pass1 = iPassword.Substring(0, 4);
        string pass2 = iAccount.Substring(4, 6);
        string pass3 = iPassword.Substring(iPassword.Length - 4, 4);
        string pass4 = "<LOGIN_SALT>";        

        // The MD5 result from ToMD5 is lowercased before it is sent.
        string newPass = (pass1 + pass2 + pass3 + pass4).ToMD5().ToLower();

        GSocket.Clear();
        // The packet holds four strings, each with a word-length prefix, in the order version,
        // account, password, digest, followed by a 0 byte.
        TPacket.PushStringByWordLen(iVer);
        TPacket.PushStringByWordLen(iAccount);
        TPacket.PushStringByWordLen(iPassword);
        TPacket.PushStringByWordLen(newPass);
        TPacket.PushByte(0);

        // Only the first login uses SendMsg. Because the flag is cleared right after, every later
        // login goes through SendMsgDontConnect.
        if (GSocketMsg.sFistLogin)
            GSocket.SendMsg((byte)EPacketMsgKind.Login, (byte)EPacketMsgSub_Login.Login);
        else
            GSocket.SendMsgDontConnect((byte)EPacketMsgKind.Login, (byte)EPacketMsgSub_Login.Login);

        GSocketMsg.sFistLogin = false;

        Console.Print("Send001_071");
    }

    public static void Send_Login_Msg()
    {
        Send_Login_Msg(CSystem.Ver, sAccount, sPassword);
    }

    public static void SetAccountPassword(string iAccount, string iPassword)
    {
        sAccount = iAccount;
        sPassword = iPassword;
    }

    public static void Rec_LoginResult_Msg(ref TNetMsg iMsg)
    {
        if (TConnectManager.Self != null)
            TConnectManager.Self.Open(false);

        // The result byte and the 32-bit man id are always read before branching, even for failure
        // codes.
        int result = iMsg.GetMsgToByte();
        uint iManID = iMsg.GetMsgToDWord();

        Console.Print("Rec001_071Result=" + result + "ManID:" + iManID);

        switch (result)
        {
            case 1:
                // On success, a man id that differs from the local player triggers a full
                // player-data request with (1, 1). A matching id resumes via HandleAfterLink, and
                // in the lobby it also sends Main_Login.
                if (GManData.mPlayer.ManID != iManID)
                {
                    GMsgCommon.Send_GetPlayerData_Msg(1, 1);
                }
                else
                {
                    GSocket.HandleAfterLink();

                    if (MMapChanSys.Self.mScene == EScene.Lobby)
                    {
                        // Main_Login has no payload, so only a cleared buffer is sent.
                        GSocket.Clear();
                        GSocket.SendMsgDontConnect((byte)EPacketMsgKind.Main, (byte)EPacketMsgSub_Main.Main_Login);
                    }
                }
                break;
            case 12:
                // Code 12 carries a second byte, which replaces result in the log and message.
                result = iMsg.GetMsgToByte();

                GSocket.Disconnect();
                Debug.Log("can't login : " + result);

                MInfoBox.Self.ShowMessage("can't login :" + result, TUITextManager.Self.GetUIText(100004));
                break;
            case 13:
                // Code 13 carries the server's version string, which is shown to the player.
                string iVer = iMsg.GetMsgToWordLenStr();

                GSocket.Disconnect();
                Debug.Log("Ver Error : " + iVer);
                MInfoBox.Self.ShowMessage("Ver Error : " + iVer, TUITextManager.Self.GetUIText(100004));
                break;
            // Code 3 does not disconnect. The name step starts only when one is not already in
            // progress, so repeated code-3 replies do not restart it.
            case 3:
                Console.Print("Login Success, Create New Man");
                DebugTime.ShowTime("Create New Man");
                CSystem.sCreatPlayerFlag = true;

                MNewUserGuide.InitInstance();

                if (!MNewUserGuide.Self.mIsDuringPlayerName)
                {
                    if (TServerManager.Self != null)
                    {
                        TServerManager.Self.mUI.SeverSelectToCreatPlayer();
                    }

                    MNewUserGuide.Self.mStep = MNewUserGuide.NewUserGuideStep.PlayerName_Step_1;
                    MNewUserGuide.Self.mIsDuringPlayerName = true;
                }

                break;
            case 4:
                GSocket.Disconnect();
                Debug.Log("The Account Have in Loign Manager, Wait Login");
                MInfoBox.Self.ShowMessage("The Account Have in Loign Manager, Wait Login", TUITextManager.Self.GetUIText(100004));
                break;
            case 5:
                GSocket.Disconnect();
                Debug.Log("Wait Change Server");
                MInfoBox.Self.ShowMessage("Wait Change Server", TUITextManager.Self.GetUIText(100004));
                break;
            case 6:
                GSocket.Disconnect();
                Debug.Log("Player Have Loign");
                // Codes 6 and 11 show the same one-button box, whose callback is TConnectManager's
                // HavePlayerFail.
                MInfoBox.Self.ShowBox(new TInfoBoxData(eBoxType.OnlyBtn,
                                                  TUITextManager.Self.GetUIText(100005),
                                                  string.Empty,
                                                  TUITextManager.Self.GetUIText(100005),
                                                  TUITextManager.Self.GetUIText(200090),//關閉訊息       
                                                  new TOnEvent(TConnectManager.Self.mUI.HavePlayerFail),
                                                  null,
                                                  true, true, true));
                break;
            case 7:
                // Code 7 disconnects and logs but shows no message box.
                GSocket.Disconnect();
                Debug.Log("Password Error");
                break;
            case 8:
                GSocket.Disconnect();
                Debug.Log("Server is Full");
                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200432));
                break;
            case 9:
                GSocket.Disconnect();
                Debug.Log("Login Fail");
                MInfoBox.Self.ShowMessage("Login Fail", TUITextManager.Self.GetUIText(100004));
                break;
            case 10:
                GSocket.Disconnect();
                Debug.Log("Account is Error");
                MInfoBox.Self.ShowMessage("Account is Error", TUITextManager.Self.GetUIText(100004));
                break;
            case 11:
                GSocket.Disconnect();
                Debug.Log("Wait Login");
                MInfoBox.Self.ShowBox(new TInfoBoxData(eBoxType.OnlyBtn,
                                                    TUITextManager.Self.GetUIText(100005),
                                                    string.Empty,
                                                    TUITextManager.Self.GetUIText(100005),
                                                    TUITextManager.Self.GetUIText(200090),//關閉訊息       
                                                    new TOnEvent(TConnectManager.Self.mUI.HavePlayerFail),
                                                    null,
                                                    true, true, true));
                break;
            case 14:
                GSocket.Disconnect();
                Debug.Log("Passwore Length is Error");
                MInfoBox.Self.ShowMessage("Passwore Length is Error", TUITextManager.Self.GetUIText(100004));
                break;
            case 15:
                GSocket.Disconnect();
                Debug.Log("Account is Lock");
                MInfoBox.Self.ShowMessage("Account is Lock", TUITextManager.Self.GetUIText(100004));
                break;
            case 16:
                GSocket.Disconnect();
                Debug.Log("Account can't Use");
                MInfoBox.Self.ShowMessage("Account can't Use", TUITextManager.Self.GetUIText(100004));
                break;
            case 17:
                GSocket.Disconnect();
                Debug.Log("No Link Money, Can't Login");
                MInfoBox.Self.ShowMessage("No Link Money, Can't Login", TUITextManager.Self.GetUIText(100004));
                break;
            case 18:
                GSocket.Disconnect();
                Debug.Log("telephone to Open Lock");
                MInfoBox.Self.ShowMessage("telephone to Open Lock", TUITextManager.Self.GetUIText(100004));
                break;
            // Any code not listed disconnects and shows the raw code appended to the text.
            default:
                GSocket.Disconnect();
                Debug.Log("Login Error");
                MInfoBox.Self.ShowMessage("Login Error" + result, TUITextManager.Self.GetUIText(100004));
                break;
        }
    }
}
