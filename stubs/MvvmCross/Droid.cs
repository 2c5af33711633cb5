// Working replacement for MvvmCross (Android part): activities with their view model and binding
// context, the splash screen that runs the app's setup, the setup itself, and navigation by name
// (XViewModel <-> XView).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Converters;
using MvvmCross.Platform.Droid.Platform;
using MvvmCross.Platform.Platform;

namespace MvvmCross.Platform.Droid.Platform
{
	public interface IMvxAndroidCurrentTopActivity
	{
		Activity Activity { get; }
	}
}

namespace MvvmCross.Droid.Platform
{
	/// <summary>What the app's Setup overrides; Initialize registers MvvmCross's own parts, then the app's.</summary>
	public abstract class MvxAndroidSetup
	{
		static Context initializedFor;

		protected MvxAndroidSetup(Context applicationContext)
		{
			ApplicationContext = applicationContext;
		}

		protected Context ApplicationContext { get; }

		protected abstract IMvxApplication CreateApp();

		/// <summary>
		/// Returns null by default, so no IMvxTrace is registered and Mvx.Trace writes nothing;
		/// MvvmCross's default returns a debug trace.
		/// </summary>
		protected virtual IMvxTrace CreateDebugTrace() => null;

		protected virtual void InitializeFirstChance() { }

		protected virtual void InitializeLastChance() { }

		/// <summary>Runs the Setup found in the app's assembly, once for the running app.</summary>
		public static void EnsureInitialized(Assembly app, Context applicationContext)
		{
			if (initializedFor == applicationContext)
				return;
			initializedFor = applicationContext;
			var setup = app.GetTypes().First(t => typeof(MvxAndroidSetup).IsAssignableFrom(t) && !t.IsAbstract);
			((MvxAndroidSetup)Activator.CreateInstance(setup, applicationContext)).Initialize();
		}

		public virtual void Initialize()
		{
			Mvx.Reset();
			var trace = CreateDebugTrace();
			if (trace != null)
				Mvx.RegisterSingleton(trace);
			Mvx.RegisterSingleton<IMvxAndroidCurrentTopActivity>(new MvxAndroidCurrentTopActivity());
			Mvx.RegisterSingleton<IMvxViewDispatcher>(new MvxAndroidViewDispatcher(GetType().Assembly));
			Mvx.RegisterSingleton<IMvxValueConverterRegistry>(new MvxValueConverterRegistry());
			InitializeFirstChance();
			foreach (var action in GetType().Assembly.GetTypes().Where(t => typeof(IMvxBootstrapAction).IsAssignableFrom(t) && !t.IsAbstract))
				((IMvxBootstrapAction)Activator.CreateInstance(action)).Run();
			var app = CreateApp();
			Mvx.RegisterSingleton(app);
			app.Initialize();
			InitializeLastChance();
		}
	}

	/// <summary>Kept current by the activities as they are created and resumed.</summary>
	class MvxAndroidCurrentTopActivity : IMvxAndroidCurrentTopActivity
	{
		public Activity Activity { get; set; }
	}

	class MvxAndroidViewDispatcher : IMvxViewDispatcher
	{
		readonly Assembly app;
		internal readonly List<MvvmCross.Droid.Views.MvxActivity> Activities = new List<MvvmCross.Droid.Views.MvxActivity>();

		public MvxAndroidViewDispatcher(Assembly app) { this.app = app; }

		public bool ShowViewModel(Type viewModelType)
		{
			var name = viewModelType.Name.Substring(0, viewModelType.Name.Length - "Model".Length);
			var view = app.GetTypes().First(t => t.Name == name);
			Application.Context.StartActivity(new Intent(Application.Context, view).AddFlags(ActivityFlags.NewTask));
			return true;
		}

		public bool Close(IMvxViewModel viewModel)
		{
			var activity = Activities.LastOrDefault(a => a.ViewModel == viewModel);
			activity?.Finish();
			return activity != null;
		}
	}
}

namespace MvvmCross.Droid.Views
{
	using MvvmCross.Droid.Platform;

	public abstract class MvxActivity : Activity, IMvxBindingContextOwner
	{
		public IMvxViewModel ViewModel { get; set; }

		public IMvxBindingContext BindingContext { get; set; }

		/// <summary>Makes the view model named after this view (GameView -> GameViewModel) and binds the layouts it inflates.</summary>
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			makeTop();
			if (Mvx.Resolve<IMvxViewDispatcher>() is MvxAndroidViewDispatcher dispatcher)
				dispatcher.Activities.Add(this);
			var viewModelType = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
				.FirstOrDefault(t => t.Name == GetType().Name + "Model" && typeof(IMvxViewModel).IsAssignableFrom(t));
			if (ViewModel == null && viewModelType != null)
				ViewModel = (IMvxViewModel)Mvx.IocConstruct(viewModelType);
			var context = new MvxBindingContext(ViewModel);
			BindingContext = context;
			LayoutInflater.From(this).Factory = context;
		}

		protected override void OnResume()
		{
			base.OnResume();
			makeTop();
		}

		protected override void OnDestroy()
		{
			BindingContext.ClearAllBindings();
			if (Mvx.Resolve<IMvxViewDispatcher>() is MvxAndroidViewDispatcher dispatcher)
				dispatcher.Activities.Remove(this);
			base.OnDestroy();
		}

		void makeTop()
		{
			if (Mvx.Resolve<IMvxAndroidCurrentTopActivity>() is MvxAndroidCurrentTopActivity top)
				top.Activity = this;
		}
	}

	/// <summary>Runs the app's Setup, shows its layout, then starts the app's first view model.</summary>
	public abstract class MvxSplashScreenActivity : MvxActivity
	{
		readonly int resourceId;

		protected MvxSplashScreenActivity(int resourceId)
		{
			this.resourceId = resourceId;
		}

		protected override void OnCreate(Bundle bundle)
		{
			// Setup runs synchronously on the UI thread before the activity is created, while
			// MvvmCross runs it in the background as the splash layout shows.
			MvxAndroidSetup.EnsureInitialized(GetType().Assembly, ApplicationContext);
			base.OnCreate(bundle);
			SetContentView(resourceId);
		}

		protected override void OnResume()
		{
			base.OnResume();
			Mvx.Resolve<IMvxAppStart>().Start();
		}
	}
}
