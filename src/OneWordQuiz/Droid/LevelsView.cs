/*
 * Runs the portrait level-selection screen as an MvvmCross activity backed by LevelsViewModel.
 * OnCreate resolves the game settings, inflates the layout, attaches a button animation to the
 * root view group and applies a custom font to it. Each OnResume rewrites the view model's five
 * level flags from the stored allowed-level setting. When the window gains focus and the view
 * model is not returning from a dialog, the buttons are animated. The settings must be resolved in
 * OnCreate before OnResume reads them.
 */
using System;
using MvvmCross.Droid.Views;
using MvvmCross.Platform;
using KpopQuiz.Core.Services;
using KpopQuiz.Core.ViewModels;
using AuditApp.Android;
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Graphics;
using OneWordQuiz.Droid.Helpers;
using AuditApp.Common;
using Android.Views;
using KpopQuiz.Core;
using Android.Content.PM;
using Android.Content;

namespace OneWordQuiz.Droid
{
  [Activity(Theme = "@android:style/Theme.NoTitleBar", ScreenOrientation = ScreenOrientation.Portrait,
    ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation)]
	public class LevelsView : MvxActivity
	{
		private ViewGroup layout;
		private ButtonAnimation buttonsAnimation;
		IGameSettings settings;

		public new LevelsViewModel ViewModel
		{
			get { return (LevelsViewModel)base.ViewModel; }
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
            settings= Mvx.Resolve<IGameSettings>();
		  this.SetContentView(Resource.Layout.Levels);
			customizeInterface();
		}

		protected override void OnStart()
		{
			base.OnStart();
		}

		protected override void OnStop()
		{
			base.OnStop();
		}


	   protected override void OnResume()
		{
			base.OnResume();
			// Exactly one flag can be true. For example, a setting of 3 leaves only
			// IsLevel3Allowed true. A value outside 1 to 5 leaves all five false.
			ViewModel.IsLevel1Allowed =  1 == settings.AllowedLevelSetting; 
            ViewModel.IsLevel2Allowed = 2 == settings.AllowedLevelSetting; 
            ViewModel.IsLevel3Allowed = 3 == settings.AllowedLevelSetting; 
            ViewModel.IsLevel4Allowed = 4 == settings.AllowedLevelSetting; 
            ViewModel.IsLevel5Allowed = 5 == settings.AllowedLevelSetting; 
		}

		public override void OnWindowFocusChanged(bool hasFocus)
		{
			base.OnWindowFocusChanged(hasFocus);

			// buttonsAnimation is created in customizeInterface during OnCreate, so it exists by
			// the time the window gets focus.
			if (hasFocus && ViewModel.IsFromDialogBox == false)
			{
				buttonsAnimation .AnimateLayout(false);
			}
		}

		/// <summary>
		/// Looks up the root view group, builds the button animation over it and applies the custom
		/// font to its views.
		/// </summary>
		private void customizeInterface()
		{
			layout = (ViewGroup)FindViewById(Resource.Id.levels);

			buttonsAnimation = new ButtonAnimation(this, layout);

			var customFont = new CustomFont(this);
			customFont.SetFont(layout);
		}
	}
}
