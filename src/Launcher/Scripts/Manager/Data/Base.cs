/// <summary>
/// Holds one jewel entry: a count, a price stored as a string, a name and a one-byte kind; the
/// constructor copies the four arguments as given.
/// </summary>
public struct TJewelData
{

    public int Count;               //數量
    public string Price;               //價格
    public string Name;
    public byte Kind;                   //鑽石1 金幣 2

    public TJewelData(int iCount, string iPrice,string iName, byte iKind)
    {
        Count = iCount;
        Price = iPrice;
        Name = iName;
        Kind = iKind;
    }
}
