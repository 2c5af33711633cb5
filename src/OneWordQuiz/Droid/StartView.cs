/*
 * Runs the portrait start screen as an MvvmCross activity. OnCreate sets the layout, resolves the
 * sound manager and game settings, loads all sounds and configures and starts the Play Store
 * rating prompt. It then sets the layout again and wires the button animation and custom font to
 * the root view group. Each time the window gains focus the buttons are animated, with true passed
 * only on the first focus. OnDestroy detaches the app-store-not-found handler that rateReminder
 * registered.
 */
using MvvmCross.Droid.Views;
using MvvmCross.Platform;
using KpopQuiz.Core.Services;
using AuditApp.Android;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using OneWordQuiz.Droid.Helpers;
using Android.Content.PM;
using Android.Content.Res;
using AuditApp.Common;
using Java.Util;

namespace OneWordQuiz.Droid
{
    [Activity(Theme = "@android:style/Theme.Light.NoTitleBar", ScreenOrientation = ScreenOrientation.Portrait,
        ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation)]
    public class StartView : MvxActivity
    {
        /// <summary>
        /// Stays true until the window first gains focus.
        /// </summary>
        private bool firstLaunch = true;
        private ISoundManager soundManager;
        private IGameSettings settings;
        private ViewGroup layout;
        private ButtonAnimation buttonsAnimation;
        /// <summary>
        /// Serves both as the prompt's uses-until-prompt count and as the usage count that
        /// rateReminderCheck compares against.
        /// </summary>
        private const int showReminderOn = 6;
        /// <summary>
        /// Holds the subscribed lambda so that OnDestroy can remove the same delegate instance.
        /// </summary>
        private System.EventHandler appStoreNotFound;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
      this.SetContentView(Resource.Layout.Start);
            
            soundManager = Mvx.Resolve<ISoundManager>();
            settings = Mvx.Resolve<IGameSettings>();
            // helpers is a field initializer, so it is assigned before OnCreate runs and is not
            // null here.
            helpers.LoadAllSounds();
            rateReminder();
      // customizeInterface runs after this call, so FindViewById searches the layout that is
      // actually displayed.
      this.SetContentView(Resource.Layout.Start);
            customizeInterface();
        }
        MiscHelpers helpers = new MiscHelpers();

        protected override void OnStart()
        {
            base.OnStart();
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        protected override void OnStop()
        {
            base.OnStop();
        }

        protected override void OnDestroy()
        {
            AndroidPlaystoreAudit.Instance.AppStoreNotFound -= appStoreNotFound;
            base.OnDestroy();
        }

        /// <summary>
        /// Chooses "en-US" when the default-language setting is true and "ms" otherwise. It applies
        /// that locale to the default and to the base context's resources, then re-inflates the
        /// layout so its strings load in that language.
        /// </summary>
        private void checkLanguage()
        {
            Locale locale = new Locale(settings.IsDefaultLanguageSetting ? "en-US" : "ms");
            Locale.Default= locale;
            var config = new Configuration()
            {
                Locale = locale
            };

      BaseContext.Resources.UpdateConfiguration(config, BaseContext.Resources.DisplayMetrics);

      this.SetContentView(Resource.Layout.Start);        
		}

		public override void OnWindowFocusChanged(bool hasFocus)
		{
			base.OnWindowFocusChanged(hasFocus);

			if (hasFocus)
			{
				// Later focus gains pass false.
				buttonsAnimation.AnimateLayout(firstLaunch );
				if (firstLaunch)
				{
				    firstLaunch = false;
				}
			}
		}

  private void rateReminder()
  {
      // The prompt is set to appear after 10 seconds and 6 uses, and "remind later" waits one day.
      // Every setting is assigned before Run starts the audit.
      AndroidPlaystoreAudit.Instance.TimeUntilPrompt = new System.TimeSpan(0, 0, 10);
      AndroidPlaystoreAudit.Instance.UsesUntilPrompt = showReminderOn;
    
      AndroidPlaystoreAudit.Instance.RemindLaterTimeToWait = new System.TimeSpan(1, 0, 0, 0);

	    AndroidPlaystoreAudit.Instance.PromptTitle = Resources.GetString(Resource.String.RateDialogText);
      AndroidPlaystoreAudit.Instance.ReviewAppStoreButtonText = Resources.GetString(Resource.String.RateDialogRateButton);
      AndroidPlaystoreAudit.Instance.DontRemindButtonText = Resources.GetString(Resource.String.RateDialogDontShowAgain);
      AndroidPlaystoreAudit.Instance.RemindLaterButtonText = Resources.GetString(Resource.String.RateDialogRemindMe);

      // Assigns the handler to the field and subscribes it in one expression.
      AndroidPlaystoreAudit.Instance.AppStoreNotFound += appStoreNotFound = (sender, e) =>
      {
          Toast.MakeText(this, "Cannot find appstore", ToastLength.Long).Show();
      };

      AndroidPlaystoreAudit.Instance.Run(this);
  }

  /// <summary>
  /// The prompt shows only when the count equals 6 exactly, and the count is incremented
  /// afterwards. Counts 0 to 5 show nothing, 6 shows the prompt and becomes 7, and no later call
  /// matches.
  /// </summary>
  private void rateReminderCheck()
  {
      if (settings.UsageCountSetting == showReminderOn)
      {
          AndroidPlaystoreAudit.Instance.ShowPrompt(this);                 
      }

      settings.UsageCountSetting++;
  }

  /// <summary>
  /// Works the same as in LevelsView and also looks up Resource.Id.levels.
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
