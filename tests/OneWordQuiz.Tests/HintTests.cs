using System.IO;
using System.Linq;
using Android.Views;
using OneWordQuiz.Droid;
using Xunit;

namespace OneWordQuiz.Tests
{
	public class HintTests
	{
		[Fact]
		public void ExposeRemoveAndSolveCostTheirCoins()
		{
			using (var phone = new Phone())
			{
				phone.PlayLevel();
				phone.Spell("A");
				phone.Tap("btnHint");
				Assert.Equal("40", phone.Text("textViewCoinsExposeALetter"));
				phone.Tap("layoutExposeALetter");
				Assert.Equal(360, phone.Settings.UserCoinsSetting);
				var exposed = phone.Slots.Where(s => s.Tag != null).ToList();
				Assert.Single(exposed);
				int index = phone.Slots.ToList().IndexOf(exposed[0]);
				Assert.Equal(phone.Answer[index].ToString(), exposed[0].Text);
				Assert.Equal(1, phone.Slots.Count(s => s.Text != ""));

				phone.Tap("btnHint");
				phone.Tap("layoutRemoveLetters");
				Assert.Equal(280, phone.Settings.UserCoinsSetting);
				Assert.Equal(4, phone.Tiles.Length);
				Assert.Equal(phone.Answer.Remove(index, 1).OrderBy(c => c), phone.Tiles.Select(t => t.Text[0]).OrderBy(c => c));
				phone.Tap("btnHint");
				Assert.Null(phone.Device.Find("layoutRemoveLetters"));

				phone.Tap("layoutSolveQuestion");
				Assert.Equal("WATER", phone.Text("textViewAnswer"));
				Assert.Equal(280 - 160 + 5, phone.Settings.UserCoinsSetting);
			}
		}

		[Fact]
		public void PurchasedCoinsGoFirstAndTooFewCoinsOpenGetCoins()
		{
			using (var phone = new Phone())
			{
				phone.Settings.PurchasedCoinsSetting = 50;
				phone.Settings.UserCoinsSetting = 50;
				phone.PlayLevel();
				phone.Tap("btnHint");
				phone.Tap("layoutExposeALetter");
				Assert.Equal(10, phone.Settings.PurchasedCoinsSetting);
				Assert.Equal(50, phone.Settings.UserCoinsSetting);

				phone.Tap("btnHint");
				phone.Tap("layoutExposeALetter");
				Assert.Equal(0, phone.Settings.PurchasedCoinsSetting);
				Assert.Equal(20, phone.Settings.UserCoinsSetting);

				phone.Tap("btnHint");
				phone.Tap("layoutRemoveLetters");
				Assert.Equal(20, phone.Settings.UserCoinsSetting);
				Assert.NotNull(phone.Device.Find("btnFreeCoins"));
				phone.Tap("textViewOK");
				Assert.Equal(16 - 2, phone.Tiles.Length);
			}
		}

		[Fact]
		public void AskAFriendSavesAScreenshotAndSharesIt()
		{
			using (var phone = new Phone())
			{
				phone.PlayLevel();
				phone.Tap("btnHint");
				phone.Tap("layoutAskFacebook");
				Assert.Equal("level1_1 720x1280", File.ReadAllText(Path.Combine(phone.Data, "gallery", "1.txt")));
				Assert.Contains("open: chooser \"Share via\": android.intent.action.SEND type=image/* STREAM=content://media/external/images/media/1", phone.Device.Log);
				Assert.Equal(ViewStates.Visible, phone.View<Android.Widget.LinearLayout>("admobLayout").Visibility);
			}
		}
	}
}
