using System;
using Android.Views;
using Android.Widget;
using Xamarin.InAppBilling;
using Xunit;

namespace OneWordQuiz.Tests
{
	public class CoinsTests
	{
		const string Share = "open: chooser \"Share via\": android.intent.action.SEND type=text/plain TEXT=http://play.google.com/store/apps/details?id=com.example.onewordquiz";

		[Fact]
		public void MenuSetsTheVolumeAndSharesRatesAndOpensGetCoins()
		{
			using (var phone = new Phone())
			{
				phone.PlayLevel();
				phone.Tap("btnMenu");
				Assert.Equal(100, phone.View<SeekBar>("volumeControl").Progress);
				phone.Device.Slide("volumeControl", 40);
				Assert.Equal("40", phone.Text("textViewVolume"));
				Assert.Equal(0.4f, phone.Settings.SoundVolumeSetting);
				phone.Tap("textViewOK");
				phone.Tap("btnHint");
				Assert.True(phone.Logged("sound: ting volume 0.4"));
				phone.Device.Back();

				phone.Tap("btnMenu");
				Assert.Equal(40, phone.View<SeekBar>("volumeControl").Progress);
				phone.Tap("share");
				Assert.True(phone.Logged(Share));
				phone.Tap("btnMenu");
				phone.Tap("appInfo");
				Assert.True(phone.Logged("open: android.intent.action.VIEW http://play.google.com/store/apps/details?id=com.example.onewordquiz"));
				phone.Tap("btnMenu");
				phone.Tap("getCoins");
				Assert.NotNull(phone.Device.Find("btnFreeCoins"));
			}
		}

		[Fact]
		public void CoinPacksArePricedByTheStoreAndGrantNothingUnpaid()
		{
			using (var phone = new Phone())
			{
				phone.PlayLevel();
				phone.Tap("getCoins");
				Assert.Equal("350", phone.Text("txtAmt1"));
				Assert.Equal("$0.99", phone.Text("btnCoins1"));
				Assert.Equal("$99.99", phone.Text("btnCoins6"));
				phone.Tap("btnCoins1");
				Assert.True(phone.Logged("billing: purchase cancelled"));
				Assert.Equal(0, phone.Settings.PurchasedCoinsSetting);
				Assert.True(phone.Settings.IsAdsVisibleSetting);
			}
		}

		[Fact]
		public void PaidPackAddsPurchasedCoinsAndSwitchesAdsOff()
		{
			using (var phone = new Phone())
			{
				BillingStore.Paid = true;
				phone.PlayLevel();
				phone.Tap("getCoins");
				phone.Tap("btnCoins2");
				Assert.Equal(750, phone.Settings.PurchasedCoinsSetting);
				Assert.False(phone.Settings.IsAdsVisibleSetting);
				Assert.Empty(BillingStore.Owned);
			}
		}

		[Fact]
		public void SharingForCoinsPaysFiveTimesThenGoes()
		{
			using (var phone = new Phone())
			{
				phone.PlayLevel();
				for (int left = 5; left > 0; left--)
				{
					phone.Tap("getCoins");
					Assert.Equal("350 x " + left, phone.Text("txtCoinsAmtShare"));
					phone.Tap("btnShareFreeCoins");
				}
				Assert.Equal(400 + 5 * 350, phone.Settings.UserCoinsSetting);
				Assert.Equal(0, phone.Settings.ShareCountSetting);
				phone.Tap("getCoins");
				Assert.Null(phone.Device.Find("btnShareFreeCoins"));
				Assert.Null(phone.Device.Find("textViewShareNoCoins"));
			}
		}

		[Fact]
		public void FreeCoinsCountdownTicksIsSavedAndPaysWhenItRanOutAway()
		{
			using (var phone = new Phone())
			{
				phone.PlayLevel();
				phone.Tap("getCoins");
				Assert.Equal("80 free coins every 24 hours", phone.Text("txtAmtFree"));
				Assert.Equal("1d:0h:0m:0s", phone.Text("txtCoinsAmtFreeTimer"));
				phone.Tap("btnFreeCoins");
				Assert.Null(phone.Device.Find("btnFreeCoins"));
				phone.Device.Wait(2.5);
				Assert.StartsWith("0d:23h:59m:5", phone.Text("txtCoinsAmtFreeTimer"));
				phone.Tap("textViewOK");
				Assert.InRange(phone.Settings.CountdownSetting, 86390, 86399);

				phone.Tap("getCoins");
				Assert.Null(phone.Device.Find("btnFreeCoins"));
				phone.Tap("textViewOK");

				// time away is taken off once, however often the game comes back
				phone.Settings.CountdownSetting = 1000;
				phone.Settings.StopTimerSetting = DateTimeOffset.Now.AddSeconds(-100);
				phone.Device.Back();
				phone.Tap("OK");
				phone.Tap("btnLevel1");
				phone.Device.Back();
				phone.Tap("OK");
				phone.Tap("btnLevel1");
				Assert.InRange(phone.Settings.CountdownSetting, 895, 900);

				phone.Settings.CountdownSetting = 5;
				phone.Settings.StopTimerSetting = DateTimeOffset.Now.AddSeconds(-10);
				phone.Tap("getCoins");
				Assert.Equal(480, phone.Settings.UserCoinsSetting);
				Assert.True(phone.Logged("sound: freecoins volume 1"));
				Assert.Equal(86400, phone.Settings.CountdownSetting);
				Assert.NotNull(phone.Device.Find("btnFreeCoins"));
			}
		}
	}
}
