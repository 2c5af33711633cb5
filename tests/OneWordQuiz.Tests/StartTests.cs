/*
 * Drives a simulated phone through app launches to check the start screen and the rate-prompt
 * rules. The prompt's counters live in the "auditapp" shared preferences, which the tests edit
 * directly to shift time or use counts. Each Back followed by Launch restarts the activity, so the
 * prompt logic runs again.
 */
using Android.Widget;
using KpopQuiz.Core.Services;
using MvvmCross.Platform;
using OneWordQuiz.Droid;
using Xunit;

namespace OneWordQuiz.Tests
{
	public class StartTests
	{
		[Fact]
		public void LaunchShowsTheStartScreenWithSoundsFontsAndRows()
		{
			using (var phone = new Phone())
			{
				Assert.IsType<StartView>(phone.Device.TopActivity);
				var play = phone.View<Button>("btnPlay");
				Assert.NotNull(play);
				Assert.Equal("Fonts/KeepCalm-Medium.ttf", play.Typeface.Path);
				Assert.Equal(9, ((SoundManager)Mvx.Resolve<ISoundManager>()).Sounds.Count);
			}
		}

		[Fact]
		public void RatePromptComesAfterSixStartsAndTenSecondsAndOpensTheStore()
		{
			using (var phone = new Phone())
			{
				// The launch in the Phone constructor counts as start one, so this loop makes five
				// more starts, and none of them may show the prompt.
				for (int start = 2; start <= 6; start++)
				{
					Assert.Null(phone.Device.Find("Rate now"));
					phone.Device.Back();
					phone.Device.Launch();
				}
				// the sixth start came within 10 s of the first
				Assert.Null(phone.Device.Find("Rate now"));
				var audit = phone.Device.TopActivity.GetSharedPreferences("auditapp", Android.Content.FileCreationMode.Private);
				// Moving the first-use time back 11 seconds meets the ten-second rule, so the next
				// launch shows the dialog.
				audit.Edit().PutLong("audit_first_use", System.DateTime.UtcNow.AddSeconds(-11).Ticks).Apply();
				phone.Device.Back();
				phone.Device.Launch();

				Assert.NotNull(phone.Device.Find("Enjoying One Word Quiz? Please rate it."));
				phone.Tap("Rate now");
				// Without an installed store, tapping logs a toast instead of opening the store.
				Assert.True(phone.Logged("toast: Cannot find appstore"));

				phone.Device.StoreInstalled = true;
				phone.Device.Back();
				phone.Device.Launch();
				phone.Tap("Rate now");
				Assert.True(phone.Logged("open: android.intent.action.VIEW market://details?id=com.example.onewordquiz"));
				phone.Device.Back();
				phone.Device.Launch();
				// Once the store has been opened, later launches no longer show the prompt.
				Assert.Null(phone.Device.Find("Rate now"));
			}
		}

		[Fact]
		public void RemindLaterWaitsADayAndDontRemindStopsThePrompt()
		{
			using (var phone = new Phone())
			{
				var prefs = phone.Device.TopActivity.GetSharedPreferences("auditapp", Android.Content.FileCreationMode.Private);
				// Five prior uses and a first use a minute ago let the next launch meet both
				// conditions.
				prefs.Edit().PutInt("audit_uses", 5).PutLong("audit_first_use", System.DateTime.UtcNow.AddMinutes(-1).Ticks).Apply();
				phone.Device.Back();
				phone.Device.Launch();
				phone.Tap("Remind me later");
				phone.Device.Back();
				phone.Device.Launch();
				Assert.Null(phone.Device.Find("Rate now"));

				// A zero remind-after time ends the one-day wait, so the prompt returns and "Don't
				// remind me" can be tapped.
				prefs.Edit().PutLong("audit_remind_after", 0).Apply();
				phone.Device.Back();
				phone.Device.Launch();
				phone.Tap("Don't remind me");
				phone.Device.Back();
				phone.Device.Launch();
				Assert.Null(phone.Device.Find("Rate now"));
			}
		}
	}
}
