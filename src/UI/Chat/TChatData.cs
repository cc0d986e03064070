/// <summary>
/// 一則聊天訊息 (密語記錄以XML存檔)
/// </summary>
public class TChatData
{
    public eChatChannel Channel;    // 頻道
    public string Speaker;          // 說話者
    public string ChatStr;          // 內容
    public string Target;           // 密語對象
    public uint ManID;              // 說話者的ManID
    public ushort ItemID;           // 連結的物品/武將
    public byte Mark;               // 標記
    public ushort TextID;           // 文字編號
    public bool bLook;              // 是否已讀

    public TChatData()
    {
    }

    public TChatData(eChatChannel iChannel, string iSpeaker, string iChatStr, string iTarget, uint iManID, ushort iItemID, byte iMark, ushort iTextID)
    {
        Channel = iChannel;
        Speaker = iSpeaker;
        ChatStr = iChatStr;
        Target = iTarget;
        ManID = iManID;
        ItemID = iItemID;
        Mark = iMark;
        TextID = iTextID;
    }
}
