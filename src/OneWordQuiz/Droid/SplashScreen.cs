/*
 * Launcher activity that shows the SplashScreen layout while MvvmCross setup runs. NoHistory drops
 * it once the next activity starts, so the back key never returns to it.
 */
using Android.App;
using Android.Content.PM;
using MvvmCross.Droid.Views;

namespace OneWordQuiz.Droid
{
	[Activity(Label = "@string/app_name", MainLauncher = true, Icon = "@drawable/icon", Theme = "@android:style/Theme.NoTitleBar",
		NoHistory = true, ScreenOrientation = ScreenOrientation.Portrait)]
	public class SplashScreen : MvxSplashScreenActivity
	{
		public SplashScreen() : base(Resource.Layout.SplashScreen)
		{
		}
	}
}
