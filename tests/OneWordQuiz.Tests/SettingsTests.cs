using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Android.Gms.Ads;
using Android.Widget;
using KpopQuiz.Core.Services;
using MvvmCross.Platform;
using Xunit;

namespace OneWordQuiz.Tests
{
	public class SettingsTests
	{
		[Fact]
		public void SettingsSurviveARestartAndCoinsAndProgressAreEncrypted()
		{
			using (var phone = new Phone())
			{
				phone.PlayLevel();
				phone.Spell("WATER");
				phone.Tap("buttonOk");
				phone.Settings.SoundVolumeSetting = 0.5f;
				phone.Settings.AllowedLevelSetting = 2;
				phone.Settings.IsAdsVisibleSetting = false;
				var stop = new DateTimeOffset(2026, 12, 18, 14, 30, 5, TimeSpan.FromHours(1));
				CultureInfo.CurrentCulture = new CultureInfo("en-US");
				phone.Settings.StopTimerSetting = stop;
				phone.Restart();
				// the device's region changed while the app was away
				CultureInfo.CurrentCulture = new CultureInfo("de-DE");
				Assert.Equal(stop, phone.Settings.StopTimerSetting);

				Assert.Equal(405, phone.Settings.UserCoinsSetting);
				Assert.Equal(1, phone.Settings.QuestionNoSetting);
				Assert.False(phone.Settings.IsAdsVisibleSetting);
				Assert.Equal(0.5f, phone.Settings.SoundVolumeSetting);
				Assert.Equal(2, phone.Settings.AllowedLevelSetting);
				var stored = File.ReadAllText(Directory.GetFiles(Path.Combine(phone.Data, "shared_prefs"), "*_preferences.json").Single());
				foreach (var key in new[] { "UserCoinsSetting", "QuestionNoSetting", "AllowedLevelSetting", "IsAdsVisibleSetting" })
					Assert.Matches("\"" + key + "\":\\[\"string\",\"[A-Za-z0-9+/=]{40,}\"\\]", stored);
				Assert.DoesNotContain("405", stored);
				Assert.Contains("\"SoundVolumeSetting\":[\"float\",0.5]", stored);

				phone.PlayLevel(2);
				Assert.Equal(Mvx.Resolve<IQuestions>().AllQuestions[51], phone.Text("textViewQuestion"));
			}
		}

		[Fact]
		public void BannerAndInterstitialShowOnlyWithAdsOnAndOnline()
		{
			using (var phone = new Phone())
			{
				phone.Settings.QuestionNoSetting = 2;
				phone.PlayLevel();
				Assert.IsType<AdView>(phone.View<LinearLayout>("admobLayout").GetChildAt(0));
				phone.Spell(phone.Answer);
				Assert.True(phone.Logged("ad: interstitial YOUR_INTERSTITIAL_AD_UNIT_ID"), string.Join("\n", phone.Device.Log) + phone.Device.Screen());
			}
			using (var phone = new Phone(launch: false))
			{
				phone.Device.Online = false;
				phone.Device.Launch();
				phone.Settings.QuestionNoSetting = 2;
				phone.PlayLevel();
				Assert.Equal(0, phone.View<LinearLayout>("admobLayout").ChildCount);
				phone.Spell(phone.Answer);
				phone.Tap("buttonOk");
				phone.Tap("getCoins");
				Assert.DoesNotContain(phone.Device.Log, l => l.StartsWith("ad:") || l.StartsWith("billing:"));
			}
			using (var phone = new Phone())
			{
				phone.Settings.IsAdsVisibleSetting = false;
				phone.Settings.QuestionNoSetting = 2;
				phone.PlayLevel();
				Assert.Equal(0, phone.View<LinearLayout>("admobLayout").ChildCount);
				phone.Spell(phone.Answer);
				Assert.DoesNotContain(phone.Device.Log, l => l.StartsWith("ad:"));
			}
		}
	}
}
