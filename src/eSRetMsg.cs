// 商城回覆結果
public enum eSRetMsg : byte
{
	eSRe_Sus = 0,   // 成功
	eSRe_Lack = 1,  // 不足/失敗(後面帶原因)
}
