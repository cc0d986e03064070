/// <summary>
/// 封鎖名單的一筆 (以XML存檔)
/// </summary>
public class TLockData
{
    public string Name;

    public TLockData()
    {
    }

    public TLockData(string iName)
    {
        Name = iName;
    }
}
