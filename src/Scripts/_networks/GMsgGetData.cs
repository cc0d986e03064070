/*
 * Handles the generic get-data reply. After a success byte it reads a word data type and passes
 * type 3 to a parser for friends' lead monster data. Failure, other results and other types are
 * ignored.
 */
using UnityEngine;

/// <summary>
/// 取得資料
/// </summary>
public class GMsgGetData
{
    /// <summary>
	/// 接收 取得資料
	/// </summary> 
	public static void Rec_GetData_Msg(ref TNetMsg iMsg)
    {

        byte Result = FirePanda_Extension.GetMsgToByte(iMsg); //結果碼

        if (Result == (byte)GResultCode.Fail)
        {

        }
        else if (Result == (byte)GResultCode.Success)
        {
            ushort iDataType = FirePanda_Extension.GetMsgToWord(iMsg); //獲取資料類型
            switch (iDataType)
            {
                case 3:
                    Rec_GetFriendLeadMonsterData(ref iMsg);//取得好友出戰怪獸資料
                    break;
                default:
                    break;
            }
        }
        else
        {

        }
    }

    /// <summary>
	/// 接收 取得好友出戰怪獸資料
	/// </summary> 
    private static void Rec_GetFriendLeadMonsterData(ref TNetMsg iMsg)
    {

        byte Num = FirePanda_Extension.GetMsgToByte(iMsg); //獲取資料數量
 
        // After the count byte, the body is moved to the temp buffer. Each entry there is an index
        // byte followed by JSON monster data, read from TPacket.TempBuf in that order.
        FirePanda_Extension.GetMsgToTemp(iMsg, true);
       
        for (int i = 0; i < Num; i++)
        {
            byte Index = FirePanda_Extension.GetMsgToByte(TPacket.TempBuf);
            TFMonsterData BaseData = FirePanda_Extension.GetMsgToJsonType<TFMonsterData>(TPacket.TempBuf, false);
        }
    }
}
