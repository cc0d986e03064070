// 連線畫面的種類 (MConnect.Open 的 iKind)
public enum ConnectionType
{
	NowLoad = 1,    // Building.....
}
