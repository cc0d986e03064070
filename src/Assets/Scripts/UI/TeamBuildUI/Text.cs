// 介面文字編號
public static class Text
{
	public static class ID
	{
		public const int V200205 = 200205;
		public const int V200215 = 200215;
		public const int V200218 = 200218;
		public const int V200219 = 200219;
		public const int V200220 = 200220;
		public const int V200221 = 200221;
		public const int V200223 = 200223;
		public const int V200228 = 200228;
		public const int V200229 = 200229;
		public const int V200230 = 200230;
		public const int V200231 = 200231;
		public const int V200232 = 200232;
		public const int V200233 = 200233;
	}
}
