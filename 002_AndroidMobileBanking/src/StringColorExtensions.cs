using Android.Graphics;

namespace AndroidMobileBanking
{
	/// <summary>
	/// Lets a colour string be parsed as "#15304b".ParseColor(); it calls AndroidMobileBanking.ParseColor.
	/// </summary>
	public static class StringColorExtensions
	{
		public static Color ParseColor(this string color)
		{
			return AndroidMobileBanking.ParseColor(color);
		}
	}
}
