/*
 * Sends a status request with no payload and reads incoming status packets field by field in wire
 * order.
 */
using System;
using UnityEngine;

/// <summary>
/// 狀態管理網路封包
/// </summary>
public class GMsgStatus
{
    //更新戰鬥時變化能力值

    public static void Send_UpdatePowerValue_Msg()
    {
        GSocket.Clear();
        GSocket.SendMsg((byte)EPacketMsgKind.Status, (byte)EPacketMsgSub_Status.Status_GoPVP);
    }

    public static void Rec_UpdatePowerValue_Msg(ref TNetMsg iMsg)
    {
        // The word comes first and the JSON-decoded TDateTime second.
        ushort iManID = iMsg.GetMsgToWord();
        TDateTime time = iMsg.GetMsgToJsonType<TDateTime>();
    }

    public static void Rec_UpdateStatus_Msg(ref TNetMsg iMsg)
    {
        byte _iStatus = iMsg.GetMsgToByte();
        UInt64 _iStatusDeadline = iMsg.GetMsgToUInt64();
    }
}
