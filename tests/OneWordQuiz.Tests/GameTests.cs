using System.Linq;
using Android.Views;
using Android.Widget;
using KpopQuiz.Core.Services;
using MvvmCross.Platform;
using OneWordQuiz.Droid;
using Xunit;

namespace OneWordQuiz.Tests
{
	public class GameTests
	{
		[Fact]
		public void OnlyTheAllowedLevelOpensAndItOpensAtThatLevel()
		{
			using (var phone = new Phone())
			{
				phone.Tap("btnPlay");
				Assert.IsType<LevelsView>(phone.Device.TopActivity);
				Assert.False(phone.Device.Tap("btnLevel2"));
				Assert.IsType<LevelsView>(phone.Device.TopActivity);

				phone.Settings.AllowedLevelSetting = 2;
				phone.Device.Back();
				phone.Tap("btnPlay");
				Assert.False(phone.View<Button>("btnLevel1").Enabled);
				phone.Tap("btnLevel2");
				Assert.Equal(2, phone.Settings.SelectedLevelSetting);
				Assert.Equal(Mvx.Resolve<IQuestions>().AllQuestions[50], phone.Text("textViewQuestion"));
			}
		}

		[Fact]
		public void QuestionShowsItsFirstLetterAndTilesThatMoveToSlotsAndBack()
		{
			using (var phone = new Phone())
			{
				phone.PlayLevel();
				Assert.Equal("Liquid", phone.Text("textViewQuestion"));
				Assert.Equal("W", phone.Text("textViewFirstLetter"));
				Assert.Equal(16, phone.Tiles.Length);
				Assert.Equal(5, phone.Slots.Length);
				Assert.All("WATER", c => Assert.Contains(phone.Tiles, t => t.Text == c.ToString()));

				var tile = phone.Tiles.First(t => t.Text == "T");
				phone.Spell("T");
				Assert.Equal(ViewStates.Invisible, tile.Visibility);
				Assert.Equal("T", phone.Slots[0].Text);
				Assert.Equal("T    ", phone.Model.UserAnswer);

				phone.Spell("A");
				phone.Tap(phone.Device.VisibleViews().IndexOf(phone.Slots[0]) + 1 + "");
				Assert.Equal("", phone.Slots[0].Text);
				Assert.Equal("A", phone.Slots[1].Text);
				Assert.Equal(" A   ", phone.Model.UserAnswer);
				Assert.Equal(ViewStates.Visible, tile.Visibility);
				Assert.Equal(15, phone.Tiles.Length);
			}
		}

		[Fact]
		public void RightAnswerAwardsCoinsAndMovesOnWhileAWrongOneShakes()
		{
			using (var phone = new Phone())
			{
				phone.PlayLevel();
				phone.Spell("RETAW");
				Assert.True(phone.Logged("sound: wrong volume 1"));
				Assert.True(phone.Model.IsWrongAnswer);
				Assert.Equal(ViewStates.Visible, phone.View<Button>("buttonWrong").Visibility);
				Assert.All(phone.Slots, s => Assert.NotNull(s.Animation));

				foreach (var slot in phone.Slots.ToList())
					phone.Tap(phone.Device.VisibleViews().IndexOf(slot) + 1 + "");
				Assert.False(phone.Model.IsWrongAnswer);
				phone.Spell("WATER");
				Assert.Equal("WATER", phone.Text("textViewAnswer"));
				Assert.Equal("+ 5", phone.Text("textViewAwardedCoins"));
				Assert.Equal("Correct!", phone.Text("textViewTitle"));
				Assert.Equal(405, phone.Settings.UserCoinsSetting);
				Assert.Equal(1, phone.Settings.QuestionNoSetting);

				phone.Tap("buttonOk");
				Assert.Equal("Adult male", phone.Text("textViewQuestion"));
				Assert.Equal(3, phone.Slots.Length);
				Assert.Equal("405", phone.Text("textView"));
			}
		}

		[Fact]
		public void LastQuestionCompletesTheLevelAndAllowsTheNext()
		{
			using (var phone = new Phone())
			{
				phone.Settings.QuestionNoSetting = 49;
				phone.PlayLevel();
				phone.Spell(phone.Answer);
				Assert.Equal("Level complete!", phone.Text("textViewTitle"));
				phone.Tap("buttonOk");

				Assert.IsType<LevelsView>(phone.Device.TopActivity);
				Assert.Equal(2, phone.Settings.AllowedLevelSetting);
				Assert.Equal(0, phone.Settings.QuestionNoSetting);
				Assert.True(phone.View<Button>("btnLevel2").Enabled);
				Assert.False(phone.View<Button>("btnLevel1").Enabled);
			}
		}

		[Fact]
		public void BackAsksBeforeLeavingTheGame()
		{
			using (var phone = new Phone())
			{
				phone.PlayLevel();
				phone.Device.Back();
				Assert.NotNull(phone.Device.Find("Leave the game?"));
				phone.Tap("Cancel");
				Assert.IsType<GameView>(phone.Device.TopActivity);

				// a countdown left running is saved on the way out
				phone.Tap("getCoins");
				phone.Tap("btnFreeCoins");
				phone.Device.Wait(1.5);
				phone.Tap("btnShareFreeCoins");
				phone.Device.Back();
				Assert.InRange(phone.Settings.CountdownSetting, 86390, 86399);
				phone.Tap("OK");
				Assert.IsType<LevelsView>(phone.Device.TopActivity);
			}
		}
	}
}
