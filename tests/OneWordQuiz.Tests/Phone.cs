using System;
using System.IO;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using KpopQuiz.Core.Services;
using KpopQuiz.Core.ViewModels;
using MvvmCross.Platform;
using OneWordQuiz.Droid;
using Xamarin.InAppBilling;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace OneWordQuiz.Tests
{
	/// <summary>The app on the stand-in device, as it starts itself, with a data folder of its own.</summary>
	public sealed class Phone : IDisposable
	{
		readonly SynchronizationContext context = SynchronizationContext.Current;
		public readonly string Data;
		public Device Device;

		public Phone(bool launch = true, string data = null)
		{
			Data = data ?? Path.Combine(Path.GetTempPath(), "phone-" + Guid.NewGuid());
			Device = new Device(typeof(SplashScreen).Assembly, Data);
			if (launch)
				Device.Launch();
		}

		/// <summary>Closes the app and starts it again on a new device process with the same data.</summary>
		public void Restart()
		{
			var online = Device.Online;
			Device.Close();
			Device = new Device(typeof(SplashScreen).Assembly, Data) { Online = online };
			Device.Launch();
		}

		public IGameSettings Settings => Mvx.Resolve<IGameSettings>();
		public GameView Game => (GameView)Device.TopActivity;
		public GameViewModel Model => Game.ViewModel;

		public T View<T>(string id) where T : View => (T)Device.Find(id);
		public string Text(string id) => View<TextView>(id).Text;

		public void Tap(string target) => Assert.True(Device.Tap(target), "tap " + target);

		/// <summary>From the start screen to the game at the allowed level.</summary>
		public void PlayLevel(int level = 1)
		{
			Tap("btnPlay");
			Tap("btnLevel" + level);
			Assert.IsType<GameView>(Device.TopActivity);
		}

		public TextView[] Tiles => Device.VisibleViews().OfType<TextView>().Where(v => v.Tag?.ToString() == "textview").ToArray();
		public EditText[] Slots => Device.VisibleViews().OfType<EditText>().ToArray();

		/// <summary>Taps the tiles of the given letters, in order.</summary>
		public void Spell(string word)
		{
			foreach (var letter in word)
			{
				var tile = Tiles.First(t => t.Text == letter.ToString());
				Tap(Device.TopActivity.Resources.GetResourceEntryName(tile.Id));
			}
		}

		public string Answer => string.Join("", Model.CurrentAnswer);

		public ISharedPreferences Preferences => Application.Context.GetSharedPreferences(Device.PackageName + "_preferences", FileCreationMode.Private);

		public bool Logged(string line) => Device.Log.Contains(line);

		public void Dispose()
		{
			Device.Close();
			BillingStore.Paid = false;
			BillingStore.Owned.Clear();
			SynchronizationContext.SetSynchronizationContext(context);
			Directory.Delete(Data, true);
		}
	}
}
