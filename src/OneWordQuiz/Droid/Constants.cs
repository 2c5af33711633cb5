/*
 * Compile-time string and integer constants for the Android app, kept together in one static
 * class.
 */
namespace OneWordQuiz.Droid
{
	public static class Constants
	{
		public const string SUPPORT_EMAIL = "quiz.support@example.com";

		public const int COPYRIGHT_YEAR_START = 2016;

		public const string PUBLISHER = "SamplePublisher.example";

	    /// <summary>
	    /// Const values are copied into each assembly that references them at build time, so
	    /// changing one means rebuilding those assemblies.
	    /// </summary>
	    public const string AdMobID = "YOUR_ADMOB_BANNER_UNIT_ID";
		public const string AdMobInter = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";

		public const string FlurryID = "YOUR_FLURRY_API_KEY";

		public const string PUBLIC_KEY = "YOUR_GOOGLE_PLAY_LICENSE_KEY";

	}
}
