namespace AlviLix
{
	public partial class Resource
	{
		public partial class Id
		{
			// aapt resource value: 0x7F080000
			public const int webView1 = 2131230720;
		}

		public partial class Layout
		{
			// aapt resource value: 0x7F0B0000
			public const int webview = 2131427328;
		}
	}
}
