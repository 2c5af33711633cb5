// Stand-in for Android (Mono.Android): activities with their lifecycle and back stack, the
// application, and dialogs over an activity.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
	public enum Result { Canceled = 0, Ok = -1 }

	[AttributeUsage(AttributeTargets.Class)]
	public class ActivityAttribute : Attribute
	{
		public bool MainLauncher { get; set; }
		public bool NoHistory { get; set; }
		public string Label { get; set; }
		public string Icon { get; set; }
		public string Theme { get; set; }
		public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
		public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
	}

	public class Application : ContextWrapper
	{
		/// <summary>The running app's application context.</summary>
		public static Context Context => Device.Current.Application;
	}

	public class Activity : ContextWrapper
	{
		internal readonly List<Dialog> Dialogs = new List<Dialog>();
		bool started, resumed, focused, finishing;

		public Activity()
		{
			Window = new Window(this);
		}

		public Intent Intent { get; private set; }
		public Window Window { get; }
		public IWindowManager WindowManager { get; } = new WindowManagerImpl();
		public string Title { get; set; }

		protected virtual void OnCreate(Bundle savedInstanceState) { }
		protected virtual void OnStart() { }
		protected virtual void OnResume() { }
		protected virtual void OnPause() { }
		protected virtual void OnStop() { }
		protected virtual void OnDestroy() { }
		protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
		public virtual void OnWindowFocusChanged(bool hasFocus) { }
		public virtual void OnBackPressed() => Finish();

		public void SetContentView(int layoutResID) => Window.SetContentView(LayoutInflater.From(this).Inflate(layoutResID, null));

		public T FindViewById<T>(int id) where T : View => Window.DecorView.FindViewById<T>(id);

		public View FindViewById(int id) => Window.DecorView.FindViewById(id);

		public void RunOnUiThread(Action action)
		{
			if (Device.OnUiThread)
				action();
			else
				Device.Post(action);
		}

		/// <summary>Hands the intent to the other side and brings its answer back to OnActivityResult.</summary>
		public void StartIntentSenderForResult(IntentSender intent, int requestCode, Intent fillInIntent, ActivityFlags flagsMask, ActivityFlags flagsValues, int extraFlags)
		{
			Device.Post(() =>
			{
				var data = intent.Send();
				// In this stub the result code comes only from whether the answer is null, while
				// on Android the other side sets it.
				OnActivityResult(requestCode, data == null ? Result.Canceled : Result.Ok, data);
			});
		}

		/// <summary>Window focus: the resumed top activity has it while no dialog is over it.</summary>
		internal void UpdateFocus()
		{
			bool focus = resumed && Device.TopActivity == this && Dialogs.Count == 0;
			if (focus != focused)
			{
				focused = focus;
				OnWindowFocusChanged(focus);
			}
		}

		void resume()
		{
			if (!started)
				OnStart();
			started = resumed = true;
			OnResume();
			Device.Post(UpdateFocus);
		}

		void pause()
		{
			resumed = false;
			UpdateFocus();
			OnPause();
		}

		void stop()
		{
			if (started)
			{
				started = false;
				OnStop();
			}
		}

		/// <summary>Starts an activity of the app over the current one, as Android does after the caller returns.</summary>
		internal static void Start(Intent intent)
		{
			var device = Device;
			device.Post(() =>
			{
				var previous = device.TopActivity;
				if (previous != null)
					previous.pause();
				var activity = (Activity)Activator.CreateInstance(intent.ComponentType);
				activity.Intent = intent;
				device.Activities.Add(activity);
				activity.OnCreate(null);
				if (!activity.finishing)
					activity.resume();
				if (previous != null)
				{
					previous.stop();
					if (previous.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
						previous.destroy();
				}
			});
		}

		void destroy()
		{
			finishing = true;
			Dialogs.Clear();
			Device.Activities.Remove(this);
			OnDestroy();
		}

		public void Finish()
		{
			if (finishing)
				return;
			finishing = true;
			Device.Post(() =>
			{
				bool top = Device.TopActivity == this;
				if (resumed)
					pause();
				Device.Activities.Remove(this);
				var next = Device.TopActivity;
				if (top && next != null)
					next.resume();
				stop();
				destroy();
				if (Device.TopActivity == null)
					Device.Write("app closed");
			});
		}
	}

	public class Dialog : Java.Lang.Object
	{
		readonly Activity owner;

		public Dialog(Context context) : this(context, 0) { }

		/// <summary>
		/// In this stub themeResId is ignored, unlike on Android, which styles the dialog with it.
		/// A context that is not an activity falls back here to the top activity, whereas on
		/// Android showing such a dialog fails with a bad-token error.
		/// </summary>
		public Dialog(Context context, int themeResId)
		{
			Context = context;
			owner = context as Activity ?? Device.Current.TopActivity;
			Window = new Window(context);
		}

		public Context Context { get; }
		public Window Window { get; }
		public bool IsShowing => owner.Dialogs.Contains(this);

		public event EventHandler CancelEvent;

		public void SetContentView(int layoutResID) => Window.SetContentView(LayoutInflater.From(Context).Inflate(layoutResID, null));

		public void SetContentView(View view) => Window.SetContentView(view);

		public T FindViewById<T>(int id) where T : View => Window.DecorView.FindViewById<T>(id);

		public void Show()
		{
			if (IsShowing)
				return;
			owner.Dialogs.Add(this);
			owner.UpdateFocus();
		}

		public void Dismiss()
		{
			if (!IsShowing)
				return;
			owner.Dialogs.Remove(this);
			Device.Current.Post(owner.UpdateFocus);
		}

		public void Cancel()
		{
			CancelEvent?.Invoke(this, EventArgs.Empty);
			Dismiss();
		}
	}

	/// <summary>A dialog of a title, a message and up to three buttons; a button dismisses it, then calls its handler.</summary>
	public class AlertDialog : Dialog
	{
		AlertDialog(Context context) : base(context) { }

		public class Builder
		{
			readonly Context context;
			string title, message;
			readonly List<(string text, int which, EventHandler<DialogClickEventArgs> handler)> buttons = new List<(string, int, EventHandler<DialogClickEventArgs>)>();

			public Builder(Context context) { this.context = context; }

			public Builder SetTitle(string title) { this.title = title; return this; }
			public Builder SetMessage(string message) { this.message = message; return this; }
			public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { buttons.Add((text, -1, handler)); return this; }
			public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { buttons.Add((text, -2, handler)); return this; }
			public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { buttons.Add((text, -3, handler)); return this; }

			public AlertDialog Create()
			{
				var dialog = new AlertDialog(context);
				var content = new LinearLayout(context);
				foreach (var text in new[] { title, message }.Where(t => !string.IsNullOrEmpty(t)))
					content.AddView(new TextView(context) { Text = text });
				foreach (var (text, which, handler) in buttons)
				{
					var button = new Button(context) { Text = text };
					button.Click += (s, e) =>
					{
						dialog.Dismiss();
						handler?.Invoke(dialog, new DialogClickEventArgs(which));
					};
					content.AddView(button);
				}
				dialog.SetContentView(content);
				return dialog;
			}

			public AlertDialog Show()
			{
				var dialog = Create();
				dialog.Show();
				return dialog;
			}
		}
	}
}

namespace Android.OS
{
	public class Bundle : Java.Lang.Object { }

	public interface IParcelable { }

	public class Looper : Java.Lang.Object
	{
		public static Looper MainLooper { get; } = new Looper();
	}

	/// <summary>Posts work to the UI thread's queue, to run after what is running now.</summary>
	public class Handler : Java.Lang.Object
	{
		/// <summary>
		/// In this stub the looper is ignored and every post goes to the device's UI queue, unlike
		/// on Android, which runs the work on the given looper's thread.
		/// </summary>
		public Handler(Looper looper) { }

		public bool Post(Action action)
		{
			Device.Current.Post(action);
			return true;
		}
	}

	public static class Build
	{
		/// <summary>The device's model name.</summary>
		public static string Model => Device.Current.Model;
	}
}
