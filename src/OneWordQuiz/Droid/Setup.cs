/*
 * Bootstraps MvvmCross on Android. It creates the core App and registers each platform service in
 * the IoC container before the framework's own first-chance setup runs, so that view models can
 * resolve them through their constructors.
 */
using Android.Content;
using Android.OS;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Platform;
using MvvmCross.Platform;
using MvvmCross.Platform.Platform;
using KpopQuiz.Core;
using KpopQuiz.Core.Services;
using KpopQuiz.Core.Services.UserInteraction;
using OneWordQuiz.Droid.Helpers;

namespace OneWordQuiz.Droid
{
	public class Setup : MvxAndroidSetup
	{
		public Setup(Context applicationContext) : base(applicationContext)
		{
		}

		protected override IMvxApplication CreateApp()
		{
			return new App();
		}

		protected override IMvxTrace CreateDebugTrace()
		{
			return new DebugTrace();
		}

		protected override void InitializeFirstChance()
		{
			Mvx.RegisterSingleton<IGameHelper>(new GameHelper());
			var answers = new Answers();
			// The same Answers object serves as both IAnswers and IQuestions, so both interfaces
			// resolve to one instance.
			Mvx.RegisterSingleton<IAnswers>(answers);
			Mvx.RegisterSingleton<IQuestions>(answers);
			Mvx.RegisterSingleton<IInAppPurchase>(new InAppPurchase());
			Mvx.RegisterSingleton<IAppInfo>(new AppInfo(ApplicationContext));
			Mvx.RegisterSingleton<IUserInteraction>(new UserInteraction());
			// GameSettings needs an activity on top and IGameHelper for its static fields
			Mvx.LazyConstructAndRegisterSingleton<IGameSettings, GameSettings>();
			// Built on the first resolve; Build.Model is read at that moment and handed to the
			// sound manager.
			Mvx.LazyConstructAndRegisterSingleton<ISoundManager>(() => new SoundManager(ApplicationContext) { DeviceModel = Build.Model });
			base.InitializeFirstChance();
		}
	}
}
