/*
 * Runs one quiz screen. It shows a question, a set of letter tiles and one to three rows of answer
 * slots built to fit the current answer. Tapping a tile flies a floating copy of the letter into
 * the first empty slot and writes that letter into ViewModel.UserAnswer at the slot's index;
 * tapping a filled slot sends the letter back. Once every slot holds a letter, the answer is
 * checked. textToEditDict links each placed tile to its slot, and a non-null animSet blocks taps
 * while a letter is in flight. Hint, get-coins and menu dialogs spend or grant coins; the
 * get-coins dialog runs a one-second countdown for free coins that is saved to settings across
 * stops, and in-app billing credits purchased coin packs and turns ads off.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Xamarin.InAppBilling;
using Android.Util;
using Android.Animation;
using MvvmCross.Platform;
using System.Collections.Generic;
using System.Linq;
using KpopQuiz.Core.ViewModels;
using OneWordQuiz.Droid.Helpers;
using System;
using MvvmCross.Droid.Views;
using MvvmCross.Core.ViewModels;
using MvvmCross.Binding.BindingContext;
using Android.Views;
using System.Text;
using Android.Graphics;
using Android.Views.Animations;
using System.Threading.Tasks;
using KpopQuiz.Core.Services;
using KpopQuiz.Core;
using KpopQuiz.Core.Helpers;
using Android.Gms.Ads;
using Admob.Droid;
using KpopQuiz.Core.Services.UserInteraction;
using Android.Text;
using Android.Net;

namespace OneWordQuiz.Droid
{
	[Activity (Theme = "@android:style/Theme.NoTitleBar",
		ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges=Android.Content.PM.ConfigChanges.Keyboard|Android.Content.PM.ConfigChanges.KeyboardHidden|Android.Content.PM.ConfigChanges.Orientation)]	
	public class GameView : MvxActivity
	{
		ViewGroup layout;
		AdView adView;
		IGameSettings settings;
		LinearLayout layoutAdmob;

		CustomFont customFont;
		LayoutInflater li;

		/// <summary>
		/// Maps a letter tile's view id to the id of the slot it fills. An entry exists only while
		/// that tile's letter sits in a slot; clearing a slot looks up the tile to return through
		/// this map.
		/// </summary>
		Dictionary<int, int> textToEditDict = new Dictionary<int, int>();
		/// <summary>
		/// Letter tiles collected by getTextViews; startEffect reorders this list, and the hint
		/// methods scan it in that order.
		/// </summary>
		List<TextView> textViewList = new List<TextView>();
		/// <summary>
		/// Answer slots in layout order. A slot's position in this list is the character index it
		/// owns in ViewModel.UserAnswer.
		/// </summary>
		List<EditText> editTextList = new List<EditText>();

		/// <summary>
		/// Screen height minus the root layout's measured height. It is subtracted from
		/// GetLocationOnScreen y values to turn them into top margins inside the layout that hosts
		/// animTextView.
		/// </summary>
		int topOffset;
		/// <summary>
		/// Single floating TextView reused for every letter flight between a tile and a slot.
		/// </summary>
		TextView animTextView;
		TextView textViewQuestion;
		ISoundManager soundManager;
		IAppInfo appInfo;
		IGameHelper gameHelper;

		Random rand = new Random();
		Button buttonWrong;
		ImageButton btnHint;
		ImageButton btnMenu;
		LinearLayout getCoins;
		Dialog dialogGetCoins;
		TextView textViewCoinsTimer;

		Button btnGetFreeCoins;
		InterstitialListerner intlistener;
		InterstitialAd finalAd;

		IList<Product> products;

		IInAppPurchase inAppPurchase;

		Button btnCoins1;
		Button btnCoins2;
		Button btnCoins3;
		Button btnCoins4;
		Button btnCoins5;
		Button btnCoins6;

		/// <summary>
		/// Non-null while a letter flight runs. Tile and slot tap handlers return early in that
		/// case, and each flight's AnimationEnd sets it back to null.
		/// </summary>
		AnimationSet animSet;

		LinearLayout ll1;
		LinearLayout ll2;
		LinearLayout ll3;

		bool isGetCoinsDialogVisible=false;
		bool isDialogHintsVisible = false;
		bool isMenuVisible = false;
		/// <summary>
		/// Static, so it is shared by every instance of this activity; null means no free-coins
		/// countdown is ticking.
		/// </summary>
		static BackgroundTimer timer;
		string timerText = "00:60:00";
		/// <summary>
		/// Seconds left in the free-coins countdown; timer_Tick decrements it and saveCountdown
		/// persists it.
		/// </summary>
		int countdown;

		/// <summary>
		/// Cleared on the first focus gain so the first question is laid out only once.
		/// </summary>
		bool isFirstRun = true;

		TextView textViewFirstLetter;
		MiscHelpers helpers = new MiscHelpers();

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

			settings = Mvx.Resolve<IGameSettings>();
			soundManager = Mvx.Resolve<ISoundManager>();
			appInfo = Mvx.Resolve<IAppInfo>();
			inAppPurchase = Mvx.Resolve<IInAppPurchase>();
			gameHelper = Mvx.Resolve<IGameHelper>();

			SetContentView(Resource.Layout.GameView_XL);

			li = LayoutInflater.From(this);

			layoutAdmob = FindViewById<LinearLayout>(Resource.Id.admobLayout);
			buttonWrong = FindViewById<Button>(Resource.Id.buttonWrong);
			layout = FindViewById<ViewGroup> (Resource.Id.layout);
			textViewQuestion = FindViewById<TextView> (Resource.Id.textViewQuestion);
			textViewFirstLetter = FindViewById<TextView>(Resource.Id.textViewFirstLetter);
			ll1 = FindViewById<LinearLayout>(Resource.Id.ll1);
			ll2 = FindViewById<LinearLayout>(Resource.Id.ll2);
			ll3 = FindViewById<LinearLayout>(Resource.Id.ll3);

			btnHint = FindViewById<ImageButton> (Resource.Id.btnHint);
			btnHint.Click += (object sender, EventArgs e) => {
				btnHintClicked();
			};
			getCoins = FindViewById<LinearLayout>(Resource.Id.getCoins);
			getCoins.Click += (object sender, EventArgs e) => {
				getCoinsClicked();
			};
			btnMenu = FindViewById<ImageButton>(Resource.Id.btnMenu);
			btnMenu.Click += (object sender, EventArgs e) => {
				btnMenuClicked();
			};

			// Tiles must be collected before setupTextViewClick, which attaches handlers only to
			// the views already in textViewList.
			getTextViews(layout);

			setupTextViewClick ();
			createTempTextView();
			customizeFont();
			createBannerAd();
			createInterstitial();
		}

		void btnMenuClicked(){
			// The three visibility flags keep at most one of the menu, hint and get-coins dialogs
			// open; every close path of a dialog clears its own flag.
			if (isMenuVisible || isGetCoinsDialogVisible || isDialogHintsVisible) {
				return;
			}
			isMenuVisible = true;
			soundManager.PlaySound("click");
			Dialog dialogMenu = new Dialog(this, Resource.Style.MyCustomTheme);
			dialogMenu.Window.RequestFeature(WindowFeatures.NoTitle);
			dialogMenu.Window.Attributes.WindowAnimations = Resource.Style.MyDialogAnimationHint;
			dialogMenu.SetContentView (Resource.Layout.MenuDialog_XL);

			// Binds the volume seek bar and its label to the view model's SoundVolume; bindings
			// take effect at set.Apply.
			var set = this.CreateBindingSet<GameView, GameViewModel>();
			var volumeSeekbar = dialogMenu.FindViewById<SeekBar>(Resource.Id.volumeControl);
			set.Bind(volumeSeekbar).For(sb => sb.Progress).To(vm => vm.SoundVolume);

			var textViewVolume = dialogMenu.FindViewById<TextView>(Resource.Id.textViewVolume);
			set.Bind(textViewVolume).To(vm => vm.SoundVolume);

			set.Apply();

			var layout = dialogMenu.FindViewById<ViewGroup>(Resource.Id.layout);
			CustomFont font = new CustomFont(this);
			font.SetFont(layout);

			dialogMenu.FindViewById<TextView> (Resource.Id.textViewOK).Click += (object s, EventArgs arg) => {
				dialogMenu.Dismiss();
				isMenuVisible = false;
				soundManager.PlaySound("click");
			};
			// Each menu action dismisses the menu and clears its flag before acting, so
			// getCoinsClicked passes its own open-dialog guard.
			dialogMenu.FindViewById<LinearLayout> (Resource.Id.getCoins).Click += (object s1, EventArgs e1) => {
				dialogMenu.Dismiss();
				isMenuVisible = false;
				soundManager.PlaySound("click");
				getCoinsClicked();
			};

			dialogMenu.FindViewById<LinearLayout> (Resource.Id.share).Click += (object s2, EventArgs e2) => {
				dialogMenu.Dismiss();
				isMenuVisible = false;
				soundManager.PlaySound("click");
				shareThisApp();
			};

			dialogMenu.FindViewById<LinearLayout> (Resource.Id.appInfo).Click += (object s3, EventArgs e3) => {
				dialogMenu.Dismiss();
				isMenuVisible = false;
				soundManager.PlaySound("click");
				appInfo.RateThisGame();
			};

			dialogMenu.CancelEvent += (object cSender, EventArgs cE) => {
				isMenuVisible = false;
			};

			dialogMenu.Show();
		}

		/// <summary>
		/// Hides the free-coins button while a countdown is ticking. It needs btnGetFreeCoins,
		/// which is assigned only when the get-coins dialog is built.
		/// </summary>
		void buttonVisibility(){
			if (timer == null) {
				btnGetFreeCoins.Visibility = ViewStates.Visible;
				return;
			}
			btnGetFreeCoins.Visibility = timer.IsEnabled ? ViewStates.Invisible : ViewStates.Visible;
		}

		/// <summary>
		/// Catches up a saved countdown. A stored CountdownSetting below FreeCoinsDuration means a
		/// countdown was started and then saved. Example: duration 3600, saved 3000, stopped 500 s
		/// ago gives 2500 left. StopTimerSetting is reset to now so a later call does not subtract
		/// the same interval again. If the elapsed time exceeds what was left, the free coins are
		/// granted and the countdown goes back to full.
		/// </summary>
		void checkTimerRunning(){
			if (settings.CountdownSetting < gameHelper.FreeCoinsDuration)
			{
				TimeSpan diff = DateTimeOffset.Now - settings.StopTimerSetting;
				Mvx.Trace("TotalSeconds: {0}", diff.TotalSeconds);
				// Updates the field and the stored setting together, so both hold the caught-up
				// remaining seconds.
				countdown = settings.CountdownSetting = settings.CountdownSetting - (int)diff.TotalSeconds;
				settings.StopTimerSetting = DateTimeOffset.Now;
				if (countdown < 0){
					ViewModel.UserCoins += ViewModel.FreeCoins;
					soundManager.PlaySound("freecoins");
					countdown = settings.CountdownSetting = gameHelper.FreeCoinsDuration;
					stopTimer();
					resetTextViewCoinsTimerText();
				}else{
					// Ticking restarts only while the get-coins dialog is open; otherwise the
					// remaining seconds just stay stored.
					if (isGetCoinsDialogVisible) {
						startTimer();
						buttonVisibility();
					}
				}
			} else
			{
				Mvx.Trace("Countdown hasn't started");
				resetTextViewCoinsTimerText();
			}
		}

		/// <summary>
		/// Shows the full duration and restores the button. It does nothing until the get-coins
		/// dialog has created textViewCoinsTimer.
		/// </summary>
		void resetTextViewCoinsTimerText(){
			if (textViewCoinsTimer != null) {
				TimeSpan initTime = new TimeSpan (0, 0, gameHelper.FreeCoinsDuration);
				// The custom format writes days, hours, minutes and seconds with literal unit
				// letters; for example 3600 seconds becomes 0d:1h:0m:0s.
				timerText = initTime.ToString("d\\d\\:h\\h\\:m\\m\\:s\\s", System.Globalization.CultureInfo.InvariantCulture);
				textViewCoinsTimer.Text = timerText;
				buttonVisibility();
			}
		}

		/// <summary>
		/// Called once a second. Label updates go through RunOnUiThread.
		/// </summary>
		void timer_Tick (object sender, object e)
		{
			// Post-decrement: the value shown is the one before this tick. With 3 seconds left,
			// ticks show 3, 2, 1 and 0. On the tick that shows 0, countdown drops to -1, which
			// grants the coins.
			TimeSpan time = new TimeSpan (0, 0, countdown--);
			timerText = time.ToString("d\\d\\:h\\h\\:m\\m\\:s\\s", System.Globalization.CultureInfo.InvariantCulture);
			Mvx.Trace("countdown: {0}", countdown.ToString());
			RunOnUiThread (() => {
				textViewCoinsTimer.Text = timerText;
			});
			if (countdown < 0) {
				ViewModel.UserCoins += ViewModel.FreeCoins;
				soundManager.PlaySound("freecoins");
				countdown = settings.CountdownSetting = gameHelper.FreeCoinsDuration;
				RunOnUiThread (() => {
					resetTextViewCoinsTimerText();
				});
				stopTimer();
			}
		}

		/// <summary>
		/// Each call replaces the static timer with a new one-second BackgroundTimer wired to
		/// timer_Tick.
		/// </summary>
		void startTimer()
		{
			timer = new BackgroundTimer();
			timer.Interval = new TimeSpan(0,0,1);
			timer.Tick += timer_Tick;
			timer.Start ();
		}

		/// <summary>
		/// Unhooks, stops and disposes the timer and then nulls it, but only when it is enabled. A
		/// null timer is what saveCountdown and OnBackPressed treat as "not running".
		/// </summary>
		void stopTimer()
		{
			if (timer == null) {
				return;
			}
			if (timer.IsEnabled) {
				timer.Tick -= timer_Tick;
				timer.Stop ();
				timer.IsEnabled = false;
				timer.Dispose ();
				timer = null;
			}
		}

		/// <summary>
		/// Builds the coin shop. Connect opens a billing connection whose inventory query later
		/// writes prices into btnCoins1 to btnCoins6, so those buttons are assigned here before any
		/// price can arrive.
		/// </summary>
		void getCoinsClicked(){
			if (isMenuVisible || isGetCoinsDialogVisible || isDialogHintsVisible) {
				return;
			}
			isGetCoinsDialogVisible = true;
			Connect();
			soundManager.PlaySound("ting");
			dialogGetCoins = new Dialog(this, Resource.Style.MyCustomTheme);
			dialogGetCoins.Window.RequestFeature(WindowFeatures.NoTitle);
			dialogGetCoins.Window.Attributes.WindowAnimations = Resource.Style.MyDialogAnimationHint;
			dialogGetCoins.SetContentView (Resource.Layout.GetCoinsDialog_XL);

			// Cancelling the dialog saves the countdown, like the OK button does, so time spent
			// away can be deducted later.
			dialogGetCoins.CancelEvent += async (object cS, EventArgs cE) => {
				isGetCoinsDialogVisible = false;
				await saveCountdown();
			};

			var layout = dialogGetCoins.FindViewById<ViewGroup>(Resource.Id.layout);
			CustomFont font = new CustomFont(this);
			font.SetFont(layout);

			dialogGetCoins.FindViewById<TextView> (Resource.Id.txtAmt1).Text = ViewModel.CoinsForSale1.ToString();
			btnCoins1 = dialogGetCoins.FindViewById<Button> (Resource.Id.btnCoins1);
			// Each buy button passes a product id to BuyItem. That id must match one queried in
			// getInventory and one handled in consumePurchase.
			btnCoins1.Click += (object buyS1, EventArgs buyE1) => {
				soundManager.PlaySound("click");
				BuyItem ("onewordquiz.coinsforsale1");
			};
			dialogGetCoins.FindViewById<TextView> (Resource.Id.txtAmt2).Text = ViewModel.CoinsForSale2.ToString();
			btnCoins2 = dialogGetCoins.FindViewById<Button> (Resource.Id.btnCoins2);
			btnCoins2.Click += (object buyS2, EventArgs buyE2) => {
				soundManager.PlaySound("click");
				BuyItem ("onewordquiz.coinsforsale2");
			};
			dialogGetCoins.FindViewById<TextView> (Resource.Id.txtAmt3).Text = ViewModel.CoinsForSale3.ToString();
			btnCoins3 = dialogGetCoins.FindViewById<Button> (Resource.Id.btnCoins3);
			btnCoins3.Click += (object buyS3, EventArgs buyE3) => {
				soundManager.PlaySound("click");
				BuyItem ("onewordquiz.coinsforsale3");
			};
			dialogGetCoins.FindViewById<TextView> (Resource.Id.txtAmt4).Text = ViewModel.CoinsForSale4.ToString();
			btnCoins4 = dialogGetCoins.FindViewById<Button> (Resource.Id.btnCoins4);
			btnCoins4.Click += (object buyS4, EventArgs buyE4) => {
				soundManager.PlaySound("click");
				BuyItem ("onewordquiz.coinsforsale4");
			};
			dialogGetCoins.FindViewById<TextView> (Resource.Id.txtAmt5).Text = ViewModel.CoinsForSale5.ToString();
			btnCoins5 = dialogGetCoins.FindViewById<Button> (Resource.Id.btnCoins5);
			btnCoins5.Click += (object buyS5, EventArgs buyE5) => {
				soundManager.PlaySound("click");
				BuyItem ("onewordquiz.coinsforsale5");
			};
			dialogGetCoins.FindViewById<TextView> (Resource.Id.txtAmt6).Text = ViewModel.CoinsForSale6.ToString();
			btnCoins6 = dialogGetCoins.FindViewById<Button> (Resource.Id.btnCoins6);
			btnCoins6.Click += (object buyS6, EventArgs buyE6) => {
				soundManager.PlaySound("click");
				BuyItem ("onewordquiz.coinsforsale6");
			};

			dialogGetCoins.FindViewById<TextView> (Resource.Id.txtCoinsAmtShare).Text = string.Format("{0} x {1}", ViewModel.FreeCoinsForShare, ViewModel.ShareCountSetting);

			// Share reward: the dialog closes whether or not shares remain. Coins and the share
			// sheet follow only while ShareCountSetting is above zero, and each share uses up one.
			dialogGetCoins.FindViewById<Button> (Resource.Id.btnShareFreeCoins).Click += (object s1, EventArgs e1) => {
				dialogGetCoins.Dismiss();
				isGetCoinsDialogVisible = false;
				if (settings.ShareCountSetting > 0)
				{
					settings.ShareCountSetting -= 1;
					ViewModel.UserCoins += ViewModel.FreeCoinsForShare;
					soundManager.PlaySound("click");
					shareThisApp();
				}
			};
			var layoutCoinsShare = dialogGetCoins.FindViewById<LinearLayout>(Resource.Id.layoutCoinsShare);
			var layoutCoinsShareNoCoins = dialogGetCoins.FindViewById<TextView>(Resource.Id.textViewShareNoCoins);
			layoutCoinsShareNoCoins.Text = Java.Lang.String.Format(Resources.GetString(Resource.String.getcoins_nocoins), ViewModel.ShareCountSetting);

			// Both the share row and its companion text share one visibility: gone when no shares
			// remain, visible otherwise.
			layoutCoinsShareNoCoins.Visibility = layoutCoinsShare.Visibility = ViewModel.ShareCountSetting == 0
				? ViewStates.Gone
				: ViewStates.Visible;

			dialogGetCoins.FindViewById<TextView> (Resource.Id.txtAmtFree).Text = Java.Lang.String.Format(Resources.GetString(Resource.String.getcoins_free), ViewModel.FreeCoins);

			textViewCoinsTimer = dialogGetCoins.FindViewById<TextView> (Resource.Id.txtCoinsAmtFreeTimer);
			btnGetFreeCoins = dialogGetCoins.FindViewById<Button> (Resource.Id.btnFreeCoins);
			// Starting the free-coins countdown resets it to the full duration, and the button
			// stays hidden until it finishes.
			btnGetFreeCoins.Click += (object s2, EventArgs e2) => {
				countdown = settings.CountdownSetting = gameHelper.FreeCoinsDuration;
				startTimer();
				buttonVisibility();
				soundManager.PlaySound("ting");
			};
			// Runs after textViewCoinsTimer and btnGetFreeCoins exist, so a countdown saved
			// earlier resumes in this dialog or the label shows the full duration.
			checkTimerRunning();

			dialogGetCoins.FindViewById<TextView> (Resource.Id.textViewOK).Click += async (object s, EventArgs arg) => {
				dialogGetCoins.Dismiss();
				isGetCoinsDialogVisible = false;
				await saveCountdown();
				soundManager.PlaySound("click");
			};

			dialogGetCoins.Show();
		}

		/// <summary>
		/// Each hint can be bought with the total of earned and purchased coins. When the total is
		/// too small, the dialog is swapped for the get-coins dialog.
		/// </summary>
		void btnHintClicked(){
			if (isMenuVisible || isGetCoinsDialogVisible || isDialogHintsVisible) {
				return;
			}
			isDialogHintsVisible = true;
			// Once set, shakeHint stops nudging the player toward the hint button.
			ViewModel.IsHintClicked = true;
			soundManager.PlaySound("ting");
			Dialog dialogHints = new Dialog(this, Resource.Style.MyCustomTheme);
			dialogHints.Window.RequestFeature(WindowFeatures.NoTitle);
			dialogHints.Window.Attributes.WindowAnimations = Resource.Style.MyDialogAnimationHint;
			dialogHints.SetContentView (Resource.Layout.HintDialog_XL);

			var layout = dialogHints.FindViewById<ViewGroup>(Resource.Id.layout);
			CustomFont font = new CustomFont(this);
			font.SetFont(layout);

			dialogHints.FindViewById<TextView> (Resource.Id.textViewOK).Click += (object s, EventArgs arg) => {
				dialogHints.Dismiss();
				isDialogHintsVisible = false;
				soundManager.PlaySound("click");
			};
			dialogHints.FindViewById<TextView> (Resource.Id.textViewCoinsExposeALetter).Text = ViewModel.ExposeALetterCoins.ToString();
			dialogHints.FindViewById<LinearLayout> (Resource.Id.layoutExposeALetter).Click += (object s1, EventArgs e1) => {
				
				if (ViewModel.UserCoins + ViewModel.PurchasedCoins >= ViewModel.ExposeALetterCoins){
					dialogHints.Dismiss();
					isDialogHintsVisible = false;
					// exposeALetter returns false when no visible tile matches the answer; coins
					// are charged only on success.
					if (exposeALetter())							
					{
						calculateCoinsBalance(ViewModel.ExposeALetterCoins);
						soundManager.PlaySound("click");
					}
				}else{					
					dialogHints.Dismiss();
					isDialogHintsVisible = false;
					getCoinsClicked();
				}
			};
			dialogHints.FindViewById<TextView> (Resource.Id.textViewCoinsRemoveLetters).Text = ViewModel.RemoveLettersCoins.ToString();
			var layoutRemoveLetters = dialogHints.FindViewById<LinearLayout> (Resource.Id.layoutRemoveLetters);
			// Letter removal can be bought once per question; LettersRemoved hides the option
			// afterwards.
			layoutRemoveLetters.Visibility = ViewModel.LettersRemoved ? ViewStates.Gone : ViewStates.Visible;
			layoutRemoveLetters.Click += (object s2, EventArgs e2) => {
				
				if (ViewModel.UserCoins + ViewModel.PurchasedCoins >= ViewModel.RemoveLettersCoins){
					dialogHints.Dismiss();
					isDialogHintsVisible = false;
					removeLetters();
					calculateCoinsBalance(ViewModel.RemoveLettersCoins);
					soundManager.PlaySound("click");
				}
				else
				{				
					dialogHints.Dismiss();
					isDialogHintsVisible = false;
					getCoinsClicked();
				}
			};
			dialogHints.FindViewById<TextView> (Resource.Id.textViewCoinsSolveQuestion).Text = ViewModel.SolveQuestionCoins.ToString();
			dialogHints.FindViewById<LinearLayout> (Resource.Id.layoutSolveQuestion).Click += (object s3, EventArgs e3) => {
				
				if (ViewModel.UserCoins + ViewModel.PurchasedCoins >= ViewModel.SolveQuestionCoins){
					dialogHints.Dismiss();
					isDialogHintsVisible = false;
					solveQuestion();
					calculateCoinsBalance(ViewModel.SolveQuestionCoins);
					soundManager.PlaySound("click");
				}
				else
				{				
					dialogHints.Dismiss();
					isDialogHintsVisible = false;
					getCoinsClicked();
				}
			};
			dialogHints.FindViewById<LinearLayout> (Resource.Id.layoutAskFacebook).Click += (object s4, EventArgs e4) => {
				dialogHints.Dismiss();
				isDialogHintsVisible = false;
				soundManager.PlaySound("click");
				askFacebook ();
			};

			dialogHints.CancelEvent += (object cSender, EventArgs cE) => {
				isDialogHintsVisible = false;
			};

			dialogHints.Show();
		}

		/// <summary>
		/// Spends purchased coins first and takes any shortfall from earned coins. Example:
		/// purchased 10, earned 50, cost 30 gives purchased -20, so earned becomes 30 and purchased
		/// 0.
		/// </summary>
		void calculateCoinsBalance(int minus){
			ViewModel.PurchasedCoins -= minus;
			if (ViewModel.PurchasedCoins < 0) {
				ViewModel.UserCoins += ViewModel.PurchasedCoins;
				ViewModel.PurchasedCoins = 0;
			}
		}

		protected override void OnStart ()
		{
			base.OnStart ();
			// Paired with the unsubscribe in OnStop so the handler is attached only while the
			// activity is started.
			this.ViewModel.PropertyChanged += viewModel_PropertyChanged;
		}

		protected override async void OnStop()
		{
			base.OnStop();
			this.ViewModel.PropertyChanged -= viewModel_PropertyChanged;
			// Stores the remaining seconds and the stop time so checkTimerRunning can deduct the
			// time spent away.
			await saveCountdown();
		}

		protected override void OnResume() {
			base.OnResume ();
			if (settings.IsAdsVisibleSetting && adView != null) {
				adView.Resume ();
			}
			// Deducts time spent away from a saved countdown; it may grant the coins or restart
			// ticking if the get-coins dialog is still open.
			checkTimerRunning();
		}

		protected override void OnPause()
		{
			base.OnPause ();
			if (settings.IsAdsVisibleSetting && adView != null) {
				adView.Pause ();
			}
		}

		protected override void OnDestroy(){
			// Drops the billing connection made by Connect before the activity goes away.
			Disconnect ();
			base.OnDestroy ();
		}

		/// <summary>
		/// Runs on the thread pool. It does nothing when no timer is ticking. The values are stored
		/// before stopTimer, because stopTimer nulls the timer.
		/// </summary>
		private async Task saveCountdown(){
			Mvx.Trace ("saveCountdown");
			await Task.Run (() => {
				if (timer == null) {
					Mvx.Trace ("Timer not running. Not saving");
					return;
				}
				settings.CountdownSetting = countdown;
				settings.StopTimerSetting = DateTimeOffset.Now;
				stopTimer();
			});
		}

		/// <summary>
		/// Setting IsWrongAnswer to true, as checkAnswer does on a miss, shakes buttonWrong through
		/// this handler.
		/// </summary>
		private void viewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Checking if the property name is the one we want to perform an action for
			if (e.PropertyName == "IsWrongAnswer")
				if (ViewModel.IsWrongAnswer) {
					var anim = AnimationUtils.LoadAnimation (this, Resource.Animation.shake);
					buttonWrong.StartAnimation (anim);
				}
		}

		/// <summary>
		/// topOffset is recomputed on every focus gain. The first question is laid out here rather
		/// than in OnCreate because the layout's MeasuredHeight is only known once the view has
		/// been measured.
		/// </summary>
		public override async void OnWindowFocusChanged (bool hasFocus)
		{
			base.OnWindowFocusChanged (hasFocus);
			if (hasFocus) {
				DisplayMetrics metrics = new DisplayMetrics ();
				WindowManager.DefaultDisplay.GetMetrics (metrics);
				topOffset = metrics.HeightPixels - layout.MeasuredHeight;
				if (isFirstRun) {
					isFirstRun = false;
					setQuestion ();
					resetGetVisibleInterface ();
					startEffect ();
				}
			}
		}

		/// <summary>
		/// GetQuestion returns null when no question is left; the false result tells callers to
		/// leave the screen. The hint letter is the first character of the answer's first word.
		/// </summary>
		bool setQuestion(){
			string question = ViewModel.GetQuestion ();
			if (question != null) {				
				char[] firstLetter = ViewModel.CurrentAnswer [0].ToCharArray();			
				textViewFirstLetter.Text = firstLetter[0].ToString();				
				textViewQuestion.Text = question;
				return true;
			}
			return false;
		}

		/// <summary>
		/// If the start sound cannot play, all sounds are cleared and reloaded. After
		/// textViewList.Shuffle, each tile's flip starts 150 ms times its list position later; the
		/// tile at position 3 starts at 450 ms.
		/// </summary>
		void startEffect(){
			if (!soundManager.PlaySound ("start")) {
				soundManager.ClearAllSounds ();
				helpers.LoadAllSounds ();
			}
			textViewList.Shuffle ();
			foreach (var textview in textViewList) {
				var anim = AnimationUtils.LoadAnimation (this, Resource.Animation.flip);
				anim.StartOffset = textViewList.IndexOf (textview) * 150;
				textview.StartAnimation (anim);
			}
		}

		/// <summary>
		/// Shares a plain-text store link built from this app's package name through the system
		/// chooser.
		/// </summary>
		private void shareThisApp() {
			Intent sharingIntent = new Intent(Intent.ActionSend);
			sharingIntent.SetType("text/plain");
			sharingIntent.PutExtra(Intent.ExtraText, string.Format("http://play.google.com/store/apps/details?id={0}", PackageName));

			StartActivity(Intent.CreateChooser(sharingIntent, Resources.GetString(Resource.String.share)));
		}

		/// <summary>
		/// The ad banner is hidden only while the window is drawn into the bitmap, so the
		/// screenshot leaves it out. The image is then inserted into the media store under
		/// CurrentFileName and shared through the resulting URI.
		/// </summary>
		private void askFacebook(){
			layoutAdmob.Visibility = ViewStates.Invisible;
			View rootView = Window.DecorView;
			Bitmap bitmapViewInBitmap = Bitmap.CreateBitmap (rootView.Width,rootView.Height, Bitmap.Config.Argb8888);
			Canvas canvasBitmap = new Canvas (bitmapViewInBitmap);
			rootView.Draw (canvasBitmap);
			layoutAdmob.Visibility = ViewStates.Visible;
			var path = Android.Net.Uri.Parse(Android.Provider.MediaStore.Images.Media.InsertImage(ContentResolver, bitmapViewInBitmap, ViewModel.CurrentFileName, null));
			Intent sharingIntent = new Intent(Intent.ActionSend);
			sharingIntent.SetType ("image/*");
			sharingIntent.PutExtra(Intent.ExtraStream, path);
			StartActivity(Intent.CreateChooser(sharingIntent, Resources.GetString(Resource.String.share))); 
		}

		/// <summary>
		/// Clears every slot, exposed ones included, then places the answer letter by letter with
		/// no animation. Each placement hides its tile, so a later letter cannot reuse it. Joining
		/// the words with no separator matches the slot count, which also ignores word gaps.
		/// </summary>
		void solveQuestion(){
			cleanEditText (true);
			var resultString = string.Join("", ViewModel.CurrentAnswer);
			for (int i = 0; i < resultString.Length; i++)
			{
				char letter = resultString[i];
				foreach (TextView textView in textViewList) {
					if (textView.Visibility == ViewStates.Visible && letter.ToString() == textView.Text) {
						fillEditText (textView.Text, textView, true);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Clears the unexposed slots first so every tile is back before HideTextView decides, tile
		/// by tile, which to hide. AnswerRemoveLetters is seeded from the answer minus exposed
		/// letters.
		/// </summary>
		void removeLetters(){
			cleanEditText (false);
			ViewModel.AnswerRemoveLetters = ViewModel.AnswerExcludingExposed;
			foreach (TextView textView in textViewList) {
				if (ViewModel.HideTextView (textView.Text)) {
					textView.Visibility = ViewStates.Invisible;
				}
			}
			ViewModel.LettersRemoved = true;
		}

		/// <summary>
		/// Returns the first visible tile whose letter is in the answer to its place. The clearing
		/// step returns unexposed letters first, so a tile already sitting in a slot can be chosen.
		/// </summary>
		bool exposeALetter(){
			cleanEditText (false);
			foreach (TextView textView in textViewList) {
				if (textView.Visibility == ViewStates.Visible && ViewModel.CheckLetterInAnswer (textView.Text)) {					
					// The tile's resource entry name, after its first eight characters, must parse
					// as a 1-based number. If that remainder is "12", ScrambledAnswer[11] is the
					// letter used.
					int tvIndex = int.Parse (Resources.GetResourceEntryName (textView.Id).Substring (8));
					fillExposedEditText ( ViewModel.ScrambledAnswer [tvIndex - 1], textView);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Solving clears every filled slot; other hints keep slots tagged as exposed.
		/// </summary>
		void cleanEditText(bool isSolving = false){
			foreach (EditText editText in editTextList) {
				if (isSolving) {
					if (!string.IsNullOrEmpty (editText.Text)) {
						cleaningEditText(editText);
					}
				}
				else
				{
					if (editText.Tag == null && !string.IsNullOrEmpty (editText.Text)) {
						cleaningEditText(editText);
					}
				}
			}
		}

		/// <summary>
		/// Empties one slot and writes a space at its index in UserAnswer, so the other letters
		/// keep their positions. It then finds the tile mapped to this slot, removes the mapping
		/// and flies the letter back. Unlike the slot tap handler, it makes the tile visible right
		/// away.
		/// </summary>
		void cleaningEditText(EditText editText){
			ViewModel.IsWrongAnswer = false;
			editText.Text = "";						
			int index = editTextList.IndexOf (editText);
			StringBuilder userAnswerSb = new StringBuilder (ViewModel.UserAnswer);
			userAnswerSb [index] = ' ';
			ViewModel.UserAnswer = userAnswerSb.ToString ();			
			int key = textToEditDict.FirstOrDefault(x => x.Value == editText.Id).Key;
			foreach (TextView textView in textViewList)
			{
				if (textView.Id == key) {
					textToEditDict.Remove (textView.Id);
					translateEditView (textView, editText);
					textView.Visibility = ViewStates.Visible;
					break;
				}
			}
		}

		/// <summary>
		/// A tile's letter comes from ScrambledAnswer through the number in its resource entry
		/// name, not from its displayed text.
		/// </summary>
		private void setupTextViewClick(){
			foreach (var textview in textViewList) {
				textview.Click += (object sender, EventArgs e) => {
					if(animSet != null)
						return;
					int tvIndex = int.Parse (Resources.GetResourceEntryName (textview.Id).Substring (8));
					fillEditText (ViewModel.ScrambledAnswer [tvIndex - 1], textview);
				};
			}
		}

		/// <summary>
		/// Rebuilds the answer slots for the current question. The longest word length L sets three
		/// rows of L positions each, and isEditTextVisible picks which positions get a slot.
		/// Example: words CAT and HORSE give L=5; positions 1-3 and 6-10 get slots, and row three
		/// stays empty. Slot ids are 1000 plus the position index.
		/// </summary>
		private void resetGetVisibleInterface()	{
			int numChars = 27;
			int blockLength = 9;
			ll1 = FindViewById<LinearLayout> (Resource.Id.ll1);
			ll2 = FindViewById<LinearLayout> (Resource.Id.ll2);
			ll3 = FindViewById<LinearLayout> (Resource.Id.ll3);
			foreach (var textview in textViewList) {
				textview.Visibility = ViewStates.Visible;
			}
			textToEditDict.Clear ();
			removeEditTexts ();
			editTextList.Clear();
			// Keeps the longer of the two strings at each step, so answer ends up as a longest
			// word.
			var answer = ViewModel.CurrentAnswer.Aggregate ("", (max, cur) => max.Length > cur.Length ? max : cur);
			numChars = answer.Length * 3;
			blockLength = answer.Length;
			for (int i = 0; i < numChars; i++) {		
				if (isEditTextVisible(i + 1, blockLength)) {
					EditText editText = (EditText)li.Inflate (Resource.Layout.EditText, null);
					editText.Id = i + 1000;
					editText.SetTypeface (Typeface.CreateFromAsset (Application.Context.Assets, "Fonts/underwood_champion.ttf"), Android.Graphics.TypefaceStyle.Bold);
					editText.SetTextColor (Android.Graphics.Color.Rgb (236, 236, 236));
					if (i < blockLength) {
						ll1.AddView (editText);
					} else if (i >= blockLength && i < blockLength * 2) {
						ll2.AddView (editText);
					} else {
						ll3.AddView (editText);
					}		
					editTextList.Add (editText);
				}
			}			
			foreach (var editText in editTextList) {
				editText.Click += (object sender, EventArgs e) => {
					if(animSet != null)
						return;
					if (!string.IsNullOrEmpty (editText.Text)) {
						// Exposed slots are fixed; tapping them does nothing.
						if (editText.Tag != null) {
							return;
						}
						ViewModel.IsWrongAnswer = false;
						editText.Text = "";						
						int index = editTextList.IndexOf (editText);
						StringBuilder userAnswerSb = new StringBuilder (ViewModel.UserAnswer);
						userAnswerSb [index] = ' ';
						ViewModel.UserAnswer = userAnswerSb.ToString ();						
						// Here the tile is made visible in translateEditView's AnimationEnd, once
						// the flight lands.
						int key = textToEditDict.FirstOrDefault(x => x.Value == editText.Id).Key;
						foreach (TextView textView in textViewList) {
							if (textView.Id == key) {
								textToEditDict.Remove (key);
								translateEditView (textView, editText);
								break;
							}
						}					
					}
				};
			}
			// The rows are reset to transparent and redrawn after the new slots are added.
			ll1.SetBackgroundColor (Android.App.Application.Context.Resources.GetColor (Resource.Color.transparent));
			ll1.Invalidate ();
			ll2.SetBackgroundColor (Android.App.Application.Context.Resources.GetColor (Resource.Color.transparent));
			ll2.Invalidate ();
			ll3.SetBackgroundColor (Android.App.Application.Context.Resources.GetColor (Resource.Color.transparent));
			ll3.Invalidate ();
		}

		/// <summary>
		/// Flies a letter from a slot back to its tile. animTextView starts at the slot, turning
		/// the screen y into a layout margin with topOffset, then moves by the tile-minus-slot
		/// difference while fading in over 100 ms. Example: slot (100, 900) and tile (300, 1200)
		/// give a move of +200 and +300.
		/// </summary>
		private void translateEditView(TextView textView, EditText editText){
			soundManager.PlaySound ("back");
			int [] location1 = new int [2];
			editText.GetLocationOnScreen (location1);
			int [] location2 = new int [2];
			textView.GetLocationOnScreen (location2);
			animTextView.Text = textView.Text;
			Android.Widget.RelativeLayout.LayoutParams layoutParams = new Android.Widget.RelativeLayout.LayoutParams (ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
			layoutParams.LeftMargin = location1[0];
			layoutParams.TopMargin = location1[1] - topOffset;
			animTextView.LayoutParameters = layoutParams;

			if(animSet == null)
				animSet = new AnimationSet(false);

			Animation animTranslate = new TranslateAnimation(0, location2[0]-location1[0],0, (location2[1] - topOffset) - (location1[1] - topOffset));
			animTranslate.Duration = 100;
			Animation animAlpha = new AlphaAnimation(0, 1);
			animAlpha.Duration = 100;
			animSet.AddAnimation(animTranslate);
			animSet.AddAnimation(animAlpha);
			animSet.AnimationStart += (sender, e) => {
				animTextView.Visibility = ViewStates.Visible;
			};
			// Clearing animSet here is what unblocks taps once the flight is over.
			animSet.AnimationEnd += (sender, e) => {
				textView.Visibility = ViewStates.Visible;
				animTextView.Visibility = ViewStates.Gone;
				animSet = null;
			};
			animTextView.StartAnimation (animSet);
		}

		/// <summary>
		/// The reverse flight: animTextView starts at the tile, moves to the slot and fades out
		/// over 100 ms. The slot's text is set only when the flight ends.
		/// </summary>
		private void translateTextView(TextView textView, EditText editText, string word){
			soundManager.PlaySound ("swish");
			int [] location1 = new int [2];
			editText.GetLocationOnScreen (location1);
			int [] location2 = new int [2];
			textView.GetLocationOnScreen (location2);
			animTextView.Text = textView.Text;
			Android.Widget.RelativeLayout.LayoutParams layoutParams = new Android.Widget.RelativeLayout.LayoutParams (ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
			layoutParams.LeftMargin = location2[0];
			layoutParams.TopMargin = location2[1] - topOffset;
			animTextView.LayoutParameters = layoutParams;

			if(animSet == null)
				animSet = new AnimationSet(false);
			
			Animation animTranslate = new TranslateAnimation(0, location1[0]-location2[0],0, (location1[1] - topOffset) - (location2[1] - topOffset));
			animTranslate.Duration = 100;
			Animation animAlpha = new AlphaAnimation(1, 0);
			animAlpha.Duration = 100;
			animSet.AddAnimation(animTranslate);
			animSet.AddAnimation(animAlpha);
			animSet.AnimationStart += (sender, e) => {
				animTextView.Visibility = ViewStates.Visible;
			};
			// Captured when the flight starts. Callers have already updated UserAnswer, so this
			// count already includes the letter in flight.
			var trimAnswer = ViewModel.UserAnswer.Replace (" ", "");
			animSet.AnimationEnd += async (sender, e) => {
				editText.Text = word;
				animTextView.Visibility = ViewStates.Gone;
				animSet = null;
				// When this letter fills the last slot, the check waits 50 ms through
				// delayCheckAnswer; otherwise checkAnswer runs at once and returns without acting
				// because slots are still empty.
				if (trimAnswer.Length != editTextList.Count) {
					checkAnswer();
				}else{
					await delayCheckAnswer();
				}
				shakeHint();
			};
			animTextView.StartAnimation (animSet);
		}

		async Task delayCheckAnswer(){
			await Task.Delay(50);
			checkAnswer();
		}

		/// <summary>
		/// Nudges the hint button only before any hint is used, only on even question numbers, and
		/// with one chance in three, since Next(0, 3) yields 0, 1 or 2.
		/// </summary>
		void shakeHint(){
			if (!ViewModel.IsHintClicked && ViewModel.QuestionNo % 2 == 0 && rand.Next(0, 3) == 0)
				btnHint.StartAnimation (AnimationUtils.LoadAnimation (this, Resource.Animation.shake));
		}

		/// <summary>
		/// GetLetterIndexInAnswer gives the slot index, or -1 to do nothing. The "Exposed" tag
		/// protects the slot from clearing and taps. Convert.ToChar needs a one-character string.
		/// </summary>
		void fillExposedEditText(string letter, TextView textView){
			int index = ViewModel.GetLetterIndexInAnswer (letter);
			if (index != -1) {
				EditText editText = editTextList[index];
				editText.Tag = "Exposed";
				editText.SetTextColor (Android.Graphics.Color.ParseColor("#ff7e00"));
				textView.Visibility = ViewStates.Invisible;
				textToEditDict.Add (textView.Id, editText.Id);			
				Mvx.Trace ("Exposed Before {0}", ViewModel.UserAnswer);				
				// Keeps the letter at its slot index. With an empty answer, index 3 and letter K,
				// PadLeft gives three spaces then K. Past the end, the answer is padded to the
				// index before appending.
				if (string.IsNullOrEmpty (ViewModel.UserAnswer)) {
					ViewModel.UserAnswer = letter.PadLeft (index + 1);
				} else {
					if (index > ViewModel.UserAnswer.Length - 1) {
						ViewModel.UserAnswer = ViewModel.UserAnswer.PadRight (index) + letter;
					} else {
						StringBuilder sb = new StringBuilder (ViewModel.UserAnswer);
						sb [index] = Convert.ToChar (letter);
						ViewModel.UserAnswer = sb.ToString ();
					}
				}
				Mvx.Trace ("Exposed After {0}", ViewModel.UserAnswer);
				translateTextView (textView, editText, letter);
			}
		}

		/// <summary>
		/// Fills the first empty slot. Add throws when this tile already has a slot, and the catch
		/// then returns, so one tile never fills two slots. When solving, the letter is written
		/// directly and checked with no flight.
		/// </summary>
		void fillEditText(string word, TextView textView, bool isSolving = false){
			foreach (EditText editText in editTextList) {
				if (string.IsNullOrEmpty (editText.Text)) {
					textView.Visibility = ViewStates.Invisible;
					try{
						textToEditDict.Add (textView.Id, editText.Id);
					}catch{
						return;
					}
					int index = editTextList.IndexOf (editText);
					Mvx.Trace ("Before UserAnswer {0} ",ViewModel.UserAnswer);
					if (string.IsNullOrEmpty (ViewModel.UserAnswer)) {
						ViewModel.UserAnswer = word;
					} else {
						// Appending matches the index only when the answer's length equals it;
						// otherwise the character at the slot index is replaced.
						if (index > ViewModel.UserAnswer.Length - 1) {
							ViewModel.UserAnswer += word;
						} else {
							StringBuilder sb = new StringBuilder (ViewModel.UserAnswer);
							sb [index] = Convert.ToChar (word);
							ViewModel.UserAnswer = sb.ToString ();
						}
					}
					Mvx.Trace ("After UserAnswer {0} ",ViewModel.UserAnswer);
					if (isSolving) {
						editText.Text = word;
						checkAnswer ();
						animTextView.Visibility = ViewStates.Gone;
						return;
					}
					translateTextView(textView, editText, word);
					break;
				}
			}
		}

		/// <summary>
		/// Acts only when UserAnswer, minus spaces, holds as many letters as there are slots.
		/// </summary>
		private void checkAnswer()
		{
			if (string.IsNullOrEmpty (ViewModel.UserAnswer)) {
				return;	
			}
			var trimAnswer = ViewModel.UserAnswer.Replace (" ", "");
			Mvx.Trace ("trimAnswer {0}",trimAnswer);
			if (trimAnswer.Length == editTextList.Count) {				
				if (ViewModel.CheckAnswer ()) {
					showInterstitial();
					soundManager.PlaySound ("angelic");

					Dialog dialog = new Dialog (this, Resource.Style.MyCustomTheme);
					dialog.Window.RequestFeature (WindowFeatures.NoTitle);
					dialog.Window.SetBackgroundDrawable (new Android.Graphics.Drawables.ColorDrawable (Android.Graphics.Color.Transparent));
					dialog.Window.Attributes.WindowAnimations = Resource.Style.MyDialogAnimation;
					dialog.SetContentView (Resource.Layout.AnswerDialog_XL);

					// The title switches to the completion text on the level's last question.
					if (ViewModel.QuestionNo == ViewModel.GetLevelImageCount - 1) {
						dialog.FindViewById<TextView> (Resource.Id.textViewTitle).Text = Application.Context.Resources.GetText (Resource.String.complete);
					}
					// Lists every accepted answer for this question: words joined by spaces,
					// alternatives by commas.
					dialog.FindViewById<TextView> (Resource.Id.textViewAnswer).Text = string.Join(", ", ViewModel.LevelAnswers[ViewModel.QuestionNo].Select(item => string.Join(" ",item)));
					dialog.FindViewById<TextView> (Resource.Id.textViewAwardedCoins).Text = string.Format("+ {0}",ViewModel.AwardedCoins);
					ViewModel.UserCoins += ViewModel.AwardedCoins;

					var layout = dialog.FindViewById<ViewGroup>(Resource.Id.layout);
					CustomFont font = new CustomFont(this);
					font.SetFont(layout);

					// Both OK and cancel load the next question, or go back when none is left.
					dialog.FindViewById<Button> (Resource.Id.buttonOk).Click += (object sender, EventArgs e) => {
						dialog.Dismiss ();
						if (!setQuestion ()) {					
							ViewModel.Back ();
						}else{						
							resetGetVisibleInterface ();
							startEffect ();
						}
					};
					dialog.CancelEvent += (object sender, EventArgs e) => {
						if (!setQuestion ()) {					
							ViewModel.Back ();
						}else{						
							resetGetVisibleInterface ();
							startEffect ();
						}
					};

					// Incremented before the dialog closes, so setQuestion in the handlers above
					// fetches the next question.
					ViewModel.QuestionNo++;
					dialog.Show ();
				} else {					
					// Setting IsWrongAnswer shakes buttonWrong through viewModel_PropertyChanged.
					// FillAfter keeps the slots at the shake's final transform.
					ViewModel.IsWrongAnswer = true;
					soundManager.PlaySound("wrong");
					Animation anim = AnimationUtils.LoadAnimation (this, Resource.Animation.shake);
					anim.FillAfter = true;
					foreach (var editText in editTextList) {
						editText.StartAnimation (anim);
					}
				}
			}
		}

		/// <summary>
		/// index is a 1-based position over the three rows of the given length. Row r covers
		/// positions r*length+1 to r*length+length, and a position gets a slot when it falls within
		/// that row's word. Any word count other than 2 or 3 is laid out as one word.
		/// </summary>
		bool isEditTextVisible(int index, int length){
			if (ViewModel.CurrentAnswer.Count == 3) {
				string word1 = ViewModel.CurrentAnswer [0];
				string word2 = ViewModel.CurrentAnswer [1];
				string word3 = ViewModel.CurrentAnswer [2];
				if (index <= word1.Length || (index > length && index <= word2.Length + length) || (index > length * 2 && index <= word3.Length + length * 2)) {
					return true;
				} else {
					return false;
				}
			}
			else if (ViewModel.CurrentAnswer.Count == 2)
			{
				string word1 = ViewModel.CurrentAnswer [0];
				string word2 = ViewModel.CurrentAnswer [1];
				if (index <= word1.Length || (index > length && index <= word2.Length + length)) {
					return true;
				} else {
					return false;
				}
			}
			else
			{
				string word1 = ViewModel.CurrentAnswer [0];
				if (index <= word1.Length) {
					return true;
				}else{
					return false;
				}
			}
		}

		/// <summary>
		/// Walks the layout depth first. Only views whose runtime class is exactly
		/// android.widget.TextView and whose tag is "textview" are collected, so subclasses such as
		/// Button or EditText are skipped.
		/// </summary>
		private void getTextViews(ViewGroup parent)
		{
			TextView textView = FindViewById<TextView> (Resource.Id.textView);
			for (int i = 0; i < parent.ChildCount; i++) {
				View cView = parent.GetChildAt (i);
				if (cView.Class.Name == "android.widget.TextView") {
					if (cView.Tag != null && cView.Tag.ToString () == "textview") {
						textViewList.Add ((TextView)cView);					
					}
				}
				else if (cView is ViewGroup)
				{
					getTextViews((ViewGroup)cView);
				}
			}
		}

		/// <summary>
		/// Removes every slot from the three rows before resetGetVisibleInterface builds new ones.
		/// </summary>
		private void removeEditTexts(){
			ll1 = FindViewById<LinearLayout> (Resource.Id.ll1);
			ll2 = FindViewById<LinearLayout> (Resource.Id.ll2);
			ll3 = FindViewById<LinearLayout> (Resource.Id.ll3);
			ll1.RemoveAllViews ();
			ll2.RemoveAllViews ();
			ll3.RemoveAllViews ();
		}

		private void customizeFont()
		{
			customFont = new CustomFont(this);
			customFont.SetFont(layout);
		}

		/// <summary>
		/// The banner is created only when ads are on and a network is up at creation. The emulator
		/// and each listed test device are registered on the request.
		/// </summary>
		private void createBannerAd()
		{
			if (settings.IsAdsVisibleSetting && isConnected()) {
				adView = new AdView (this);
				adView.AdSize = AdSize.SmartBanner;
				adView.AdUnitId = "YOUR_BANNER_AD_UNIT_ID";
				var requestbuilder = new AdRequest.Builder ().AddTestDevice (AdRequest.DeviceIdEmulator);
				foreach (var device in TestDevices.TestDevicesList) {
					requestbuilder.AddTestDevice (device);
				}
				adView.LoadAd (requestbuilder.Build ());
				layoutAdmob.AddView (adView);
			}
		}
		/// <summary>
		/// The interstitial is built and loaded once, under the same ads-on and network conditions
		/// as the banner.
		/// </summary>
		private void createInterstitial()
		{
			if (settings.IsAdsVisibleSetting && isConnected()) {
				finalAd = AdWrapper.ConstructFullPageAdd (this, "YOUR_INTERSTITIAL_AD_UNIT_ID");
				intlistener = new InterstitialListerner ();
				finalAd.AdListener = intlistener;
				AdWrapper.CustomBuild (finalAd);
			}
		}

		/// <summary>
		/// Called before checkAnswer increments QuestionNo, so it shows after questions 2, 5, 8 and
		/// so on (0-based), and only if the ad has finished loading.
		/// </summary>
		void showInterstitial()
		{
			if (settings.IsAdsVisibleSetting && (ViewModel.QuestionNo + 1) % 3 == 0  && isConnected()) {
				if (finalAd != null && finalAd.IsLoaded)
				{
					finalAd.Show();
				}
			}
		}

		/// <summary>
		/// The floating letter view starts hidden at the top left of the root layout; the flight
		/// methods move it by replacing its RelativeLayout margins.
		/// </summary>
		private void createTempTextView()
		{
			animTextView = (TextView)li.Inflate (Resource.Layout.TempTextView, null);
			Android.Widget.RelativeLayout.LayoutParams layoutParams = new Android.Widget.RelativeLayout.LayoutParams (ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
			layoutParams.LeftMargin = 0;
			layoutParams.TopMargin = 0;
			layout.AddView (animTextView,layoutParams);
			animTextView.Visibility = ViewStates.Gone;
		}

		/// <summary>
		/// Saves a running countdown before asking, so leaving the screen does not lose it; the
		/// activity finishes only when the player confirms.
		/// </summary>
		public override async void OnBackPressed(){
			if(timer != null){
				await saveCountdown();
			}
			string okCancelTitle = "dialogtitle_game_exit";
			string okCancelMessage = "dialogmessage_game_exit";
			bool confirmed = await Mvx.Resolve<IUserInteraction>().ConfirmAsync(okCancelMessage, okCancelTitle, "OK", "Cancel");
			if (confirmed) {
				Finish ();
			}
		}

		#region IAP_LOCAL_VALIDATION

		/// <summary>
		/// The purchase callback is attached before the result is handed to the billing handler, so
		/// the outcome of this result reaches HandleOnProductPurchased.
		/// </summary>
		protected override void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
		{
			System.Console.WriteLine ("OnActivityResult() called");
			base.OnActivityResult(requestCode, resultCode, data);
			System.Console.WriteLine("OnActivityResult() resultCode " + resultCode.ToString());
			BillingConnection.BillingHandler.OnProductPurchased += HandleOnProductPurchased;
			BillingConnection.BillingHandler.HandleActivityResult(requestCode, resultCode, data);
		}

		/// <summary>
		/// Detaches itself so each activity result attaches it once. It consumes only purchases
		/// whose state is Purchased.
		/// </summary>
		void HandleOnProductPurchased (int response, Purchase purchase, string purchaseData, string purchaseSignature)
		{
			BillingConnection.BillingHandler.OnProductPurchased -= HandleOnProductPurchased;
			System.Console.WriteLine ("HandleOnProductPurchased PurchaseState: " + purchase.PurchaseState.ToString());
			if(purchase.PurchaseState == PurchaseState.Purchased)
			{
				inAppPurchase.ProductId = purchase.ProductId;
				System.Console.WriteLine("consumePurchase (purchase) from HandleOnProductPurchased");
				consumePurchase(purchase);
			}
		}

		/// <summary>
		/// Does nothing until getInventory has filled products, or when the key is not among them.
		/// </summary>
		public void BuyItem(String key)
		{
			if (products != null)
			{
				var product = products.FirstOrDefault(x => x.ProductId == key);
				if (product != null)
				{
					BillingConnection.BillingHandler.BuyProduct(product);
				}
			}
		}

		/// <summary>
		/// True only when there is an active network that reports itself connected.
		/// </summary>
		private bool isConnected () {
			ConnectivityManager connMgr = (ConnectivityManager) GetSystemService (Android.App.Application.ConnectivityService);
			NetworkInfo networkInfo = connMgr.ActiveNetworkInfo;
			return networkInfo != null && networkInfo.IsConnected;
		}

		/// <summary>
		/// With no network it returns early, so products keeps its old value and buy buttons stay
		/// inert. Otherwise any open connection is closed first, a new one is created and
		/// connected, and on OnConnected error handlers are attached before the inventory is
		/// fetched.
		/// </summary>
		public void Connect()
		{
			if (!isConnected()) {
				return;
			}
			Disconnect();

			BillingConnection = new InAppBillingServiceConnection(this,
				"YOUR_GOOGLE_PLAY_LICENSE_KEY");
			BillingConnection.Connect();

			BillingConnection.OnConnected += async () =>
			{
				Console.WriteLine("Connected!!");
				IsConnected = true;
				BillingConnection.BillingHandler.OnGetProductsError += (int responseCode, Android.OS.Bundle ownedItems) =>
				{
					ErrorMessage = Resources.GetText(Resources.GetIdentifier("alert_iap_getproducterror", "string", PackageName));
					IsError = true;
				};
				BillingConnection.BillingHandler.OnInvalidOwnedItemsBundleReturned += (ownedItems) =>
				{
					ErrorMessage = Resources.GetText(Resources.GetIdentifier("alert_iap_returned", "string", PackageName));
					IsError = true;
				};
				BillingConnection.BillingHandler.OnProductPurchasedError += (responseCode, sku) =>
				{
					string purchaseerror = Resources.GetText(Resources.GetIdentifier("alert_iap_purchaseerror", "string", PackageName));
					ErrorMessage = string.Format("{0} {1}", purchaseerror, sku);
					IsError = true;
				};
				BillingConnection.BillingHandler.OnPurchaseConsumedError += (responseCode, token) =>
				{
					ErrorMessage = Resources.GetText(Resources.GetIdentifier("alert_iap_consumeerror", "string", PackageName));
					IsError = true;
				};
				BillingConnection.BillingHandler.InAppBillingProcesingError += (message) =>
				{
					string processingerror = Resources.GetText(Resources.GetIdentifier("alert_iap_processingerror", "string", PackageName));
					ErrorMessage = string.Format("{0} {1}", processingerror, message);
					IsError = true;
				};
				await getInventory();
			};
		}

		/// <summary>
		/// Only an open connection is closed, and the connection and error state are reset with it.
		/// </summary>
		public void Disconnect()
		{
			if (BillingConnection != null)
			{
				if (BillingConnection.Connected)
				{
					BillingConnection.Disconnect();
					IsConnected = false;
					ErrorMessage = "";
					IsError = false;
					System.Console.WriteLine("Disconnect()");
				}
			}
		}

		/// <summary>
		/// Consumes every owned in-app item; when none are owned, it alerts that the restore
		/// failed.
		/// </summary>
		public void UpdatePurchasedItems()
		{
			if (!IsConnected)
				return;
			System.Console.WriteLine("UpdatePurchasedItems ()");
			var items = BillingConnection.BillingHandler.GetPurchases("inapp");
			if (items.Count > 0)
			{
				foreach (var purchase in items)
				{					
					System.Console.WriteLine ("consumePurchase (purchase)");
					consumePurchase (purchase);
				}
			}else{				
				string title = "dialogtitle_purchase_restorefail";	
				string message = "dialogmessage_purchase_restorefail";
				Mvx.Resolve<IUserInteraction>().Alert(message, null, title, "OK");
			}
		}

		public string ProductId { get; set; }
		public bool IsConnected { get; set; }
		public bool IsError { get; set; }
		public string ErrorMessage { get; set; }

		/// <summary>
		/// Same flow as HandleOnProductPurchased without recording the product id on inAppPurchase.
		/// </summary>
		void handleOnProductPurchased(int response, Purchase purchase, string purchaseData, string purchaseSignature)
		{
			BillingConnection.BillingHandler.OnProductPurchased -= handleOnProductPurchased;
			System.Console.WriteLine ("handleOnProductPurchased PurchaseState: " + purchase.PurchaseState.ToString());
			if (purchase.PurchaseState == PurchaseState.Purchased)
			{
				System.Console.WriteLine ("consumePurchase (purchase) from handleOnProductPurchased");
				consumePurchase (purchase);
			}
		}

		/// <summary>
		/// After a successful consume, the pack size for the product id is added to PurchasedCoins
		/// and ads are turned off. An id not listed is consumed with nothing credited. A failed
		/// consume sets ErrorMessage and IsError.
		/// </summary>
		void consumePurchase(Purchase purchase)
		{
			if (BillingConnection.BillingHandler.ConsumePurchase(purchase))
			{
				System.Console.WriteLine ("consumePurchase: " + purchase.ProductId);
				switch (purchase.ProductId) {
				case "onewordquiz.coinsforsale1":
					ViewModel.PurchasedCoins += ViewModel.CoinsForSale1;
					settings.IsAdsVisibleSetting = false;
					break;
				case "onewordquiz.coinsforsale2":
					ViewModel.PurchasedCoins += ViewModel.CoinsForSale2;
					settings.IsAdsVisibleSetting = false;
					break;
				case "onewordquiz.coinsforsale3":
					ViewModel.PurchasedCoins += ViewModel.CoinsForSale3;
					settings.IsAdsVisibleSetting = false;
					break;
				case "onewordquiz.coinsforsale4":
					ViewModel.PurchasedCoins += ViewModel.CoinsForSale4;
					settings.IsAdsVisibleSetting = false;
					break;
				case "onewordquiz.coinsforsale5":
					ViewModel.PurchasedCoins += ViewModel.CoinsForSale5;
					settings.IsAdsVisibleSetting = false;
					break;
				case "onewordquiz.coinsforsale6":
					ViewModel.PurchasedCoins += ViewModel.CoinsForSale6;
					settings.IsAdsVisibleSetting = false;
					break;
				}
				System.Console.WriteLine ("ConsumePurchase() successful");
				ProductId = purchase.ProductId;
				return;
			}
			else
				ErrorMessage = string.Format(string.Format("There was an error while consuming {0}. Please restart the app and return to this page again.", purchase.ProductId));
			IsError = true;
		}

		/// <summary>
		/// Queries the six coin packs. The list replaces products, and each pack's price is written
		/// onto its buy button.
		/// </summary>
		async Task getInventory()
		{
			var _products = await BillingConnection.BillingHandler.QueryInventoryAsync(new List<string>
				{
					"onewordquiz.coinsforsale1",
					"onewordquiz.coinsforsale2",
					"onewordquiz.coinsforsale3",
					"onewordquiz.coinsforsale4",
					"onewordquiz.coinsforsale5",
					"onewordquiz.coinsforsale6",
				}, ItemType.Product);

			products = _products;

			if (products.Count == 0)
			{
				System.Console.WriteLine("No products available.");
				return;
			}

			foreach (var _product in products)
			{
				if (_product.ProductId == "onewordquiz.coinsforsale1") {
					btnCoins1.Text = _product.Price;
				} else if (_product.ProductId == "onewordquiz.coinsforsale2") {
					btnCoins2.Text = _product.Price;
				} else if (_product.ProductId == "onewordquiz.coinsforsale3") {
					btnCoins3.Text = _product.Price;
				} else if (_product.ProductId == "onewordquiz.coinsforsale4") {
					btnCoins4.Text = _product.Price;
				} else if (_product.ProductId == "onewordquiz.coinsforsale5") {
					btnCoins5.Text = _product.Price;
				} else if (_product.ProductId == "onewordquiz.coinsforsale6") {
					btnCoins6.Text = _product.Price;
				}
			}
			System.Console.WriteLine("Products Available ( " + products.Count + " ) : ");
		}

		public InAppBillingServiceConnection BillingConnection { get; private set; }

		#endregion

		/// <summary>
		/// Typed access to the bound view model.
		/// </summary>
		public new GameViewModel ViewModel
		{
			get { return (GameViewModel) base.ViewModel; }
		}
	}
}
