// Stand-in for Android (Mono.Android): the device itself. It plays the phone's part for one app:
// the UI thread's queue, the activity stack, the app's resources read from its Resources/ folder,
// files and preferences under a data folder, and a log of what the phone plays, opens and shows.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.Runtime
{
	/// <summary>Marks a peer of a Java object.</summary>
	public interface IJavaObject
	{
		Java.Lang.Class Class { get; }
	}

	public class Device
	{
		public static Device Current { get; private set; }

		readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
		readonly Thread uiThread;
		readonly List<string> log = new List<string>();
		internal readonly List<Activity> Activities = new List<Activity>();
		internal readonly Dictionary<string, SharedPreferences> Preferences = new Dictionary<string, SharedPreferences>();
		internal readonly Dictionary<int, string> Names = new Dictionary<int, string>();
		readonly Dictionary<string, int> ids = new Dictionary<string, int>();
		readonly Dictionary<string, string> strings = new Dictionary<string, string>();
		readonly Dictionary<string, string> colors = new Dictionary<string, string>();

		/// <summary>Device settings.</summary>
		public string Model { get; set; } = "Pixel";
		public bool Online { get; set; } = true;
		public bool StoreInstalled { get; set; }
		public string AndroidId { get; set; } = "9774d56d682e549c";
		public string DeviceId { get; set; } = "358240051111110";
		public string SimSerialNumber { get; set; } = "89014103211118510720";
		public int ScreenWidth { get; set; } = 720;
		public int ScreenHeight { get; set; } = 1280;

		public Assembly App { get; }
		public string AppFolder { get; }
		public string DataFolder { get; }
		public string PackageName { get; }
		public string VersionName { get; }
		internal string Label { get; }
		internal Application Application { get; }

		/// <param name="app">the app's assembly; its Resources/, Assets/ and Properties/ lie beside it</param>
		/// <param name="dataFolder">where the app's files and preferences are kept between starts</param>
		public Device(Assembly app, string dataFolder)
		{
			App = app;
			AppFolder = Path.GetDirectoryName(app.Location);
			DataFolder = dataFolder;
			Directory.CreateDirectory(dataFolder);
			uiThread = Thread.CurrentThread;
			Current = this;
			SynchronizationContext.SetSynchronizationContext(new UiContext(this));

			var resource = app.GetTypes().First(t => t.Name == "Resource" && t.GetNestedType("Id") != null);
			foreach (var kind in resource.GetNestedTypes())
				foreach (var field in kind.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
				{
					var type = kind.Name.ToLowerInvariant() == "animation" ? "anim" : kind.Name.ToLowerInvariant();
					int value = (int)field.GetValue(null);
					ids[type + "/" + field.Name] = value;
					Names[value] = type + "/" + field.Name;
				}
			foreach (var values in Directory.GetFiles(ResourcePath("values"), "*.xml"))
				foreach (var element in XDocument.Load(values).Root.Elements())
					if (element.Name == "string" || element.Name == "color")
						(element.Name == "color" ? colors : strings)[(string)element.Attribute("name")] = element.Value.Replace("\\'", "'");

			XNamespace android = "http://schemas.android.com/apk/res/android";
			var manifest = XDocument.Load(Path.Combine(AppFolder, "Properties", "AndroidManifest.xml")).Root;
			PackageName = (string)manifest.Attribute("package");
			VersionName = (string)manifest.Attribute(android + "versionName");
			Label = Text((string)manifest.Element("application").Attribute(android + "label"));
			Application = new Application();
		}

		internal string ResourcePath(string relative) => Path.Combine(AppFolder, "Resources", relative);

		/// <summary>The file of a resource id: layout/Start -> Resources/layout/Start.axml.</summary>
		internal string ResourceFile(int id)
		{
			var name = Name(id);
			var folder = ResourcePath(Path.GetDirectoryName(name));
			var file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(name) + ".*").FirstOrDefault() : null;
			return file ?? throw new Android.Content.Res.Resources.NotFoundException("Resource ID #0x" + id.ToString("x"));
		}

		internal string Name(int id) => Names.TryGetValue(id, out var name) ? name : throw new Android.Content.Res.Resources.NotFoundException("Resource ID #0x" + id.ToString("x"));

		internal int Identifier(string name, string type) => ids.TryGetValue(type + "/" + name, out var id) ? id : 0;

		internal string String(int id) => strings.TryGetValue(Name(id).Substring("string/".Length), out var text)
			? text : throw new Android.Content.Res.Resources.NotFoundException("String resource ID #0x" + id.ToString("x"));

		internal string Color(int id) => colors[Name(id).Substring("color/".Length)];

		/// <summary>A value from a layout or manifest: @string/x is looked up, other text is kept.</summary>
		internal string Text(string value) => value != null && value.StartsWith("@string/") ? strings[value.Substring(8)] : value;

		public Activity TopActivity => Activities.LastOrDefault();

		/// <summary>The window on top: the last dialog shown over the top activity, or the activity.</summary>
		public Window TopWindow => TopActivity == null ? null : TopActivity.Dialogs.Count > 0 ? TopActivity.Dialogs.Last().Window : TopActivity.Window;

		public IReadOnlyList<string> Log { get { lock (log) return log.ToList(); } }

		public void Write(string line)
		{
			lock (log)
				log.Add(line);
		}

		internal bool OnUiThread => Thread.CurrentThread == uiThread;

		internal void Post(Action action) => queue.Add(action);

		int pending;

		/// <summary>Runs the UI queue until nothing has come for a while (longer while async handlers are still running).</summary>
		public void Settle()
		{
			while (queue.TryTake(out var action, Volatile.Read(ref pending) > 0 ? 1000 : 150))
				action();
		}

		/// <summary>Runs the UI queue for a time, while timers and background work go on.</summary>
		public void Wait(double seconds)
		{
			var until = DateTime.UtcNow.AddSeconds(seconds);
			TimeSpan left;
			while ((left = until - DateTime.UtcNow) > TimeSpan.Zero)
				if (queue.TryTake(out var action, left))
					action();
			Settle();
		}

		/// <summary>Starts the activity the app's manifest marks as its launcher.</summary>
		public void Launch()
		{
			var launcher = App.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
			Application.StartActivity(new Intent(Application, launcher).AddFlags(ActivityFlags.NewTask));
			Settle();
		}

		/// <summary>Ends every activity, as when the app's process is closed.</summary>
		public void Close()
		{
			for (var top = TopActivity; top != null; top = TopActivity)
			{
				top.Finish();
				Settle();
			}
		}

		/// <summary>The top window's visible views, one a line, numbered.</summary>
		public List<View> VisibleViews()
		{
			var views = new List<View>();
			void walk(View view)
			{
				if (view.Visibility != ViewStates.Visible)
					return;
				views.Add(view);
				if (view is ViewGroup group)
					foreach (var child in group.Children.ToList())
						walk(child);
			}
			if (TopWindow != null)
				walk(TopWindow.DecorView);
			return views;
		}

		public string Screen()
		{
			var text = new StringBuilder();
			text.AppendLine("== " + TopActivity?.GetType().Name + (TopActivity?.Dialogs.Count > 0 ? " (dialog)" : ""));
			int n = 0;
			foreach (var view in VisibleViews())
			{
				n++;
				int depth = 0;
				for (var parent = view.Parent; parent != null; parent = parent.Parent)
					depth++;
				if (view is ViewGroup && view.Id == 0 && view.GetType().Namespace == "Android.Widget")
					continue;
				text.Append($"[{n}]{new string(' ', depth)}{view.GetType().Name}");
				if (view.Id != 0 && Names.TryGetValue(view.Id, out var name))
					text.Append(" #" + name.Substring(3));
				if (view is TextView textView)
					text.Append(" \"" + textView.Text + "\"");
				if (view is ProgressBar bar)
					text.Append(" " + bar.Progress);
				if (!view.Enabled)
					text.Append(" (disabled)");
				text.AppendLine();
			}
			return text.ToString();
		}

		/// <summary>
		/// Taps a visible view of the top window, by its number on the screen, its id name or its text.
		/// A view that takes no click passes it to its parent; a disabled one takes it and does nothing.
		/// </summary>
		public bool Tap(string target)
		{
			bool done = false;
			for (var view = Find(target); view != null && view.Enabled && !done; view = view.Parent)
				done = view.PerformClick();
			Settle();
			return done;
		}

		public View Find(string target)
		{
			var views = VisibleViews();
			if (int.TryParse(target, out int n) && n >= 1 && n <= views.Count)
				return views[n - 1];
			return views.FirstOrDefault(v => v.Id != 0 && Names.TryGetValue(v.Id, out var name) && name == "id/" + target)
				?? views.FirstOrDefault(v => v is TextView t && t.Text == target);
		}

		/// <summary>Moves a slider, as a finger does.</summary>
		public bool Slide(string target, int progress)
		{
			if (!(Find(target) is SeekBar bar))
				return false;
			bar.SetProgressFromUser(progress);
			Settle();
			return true;
		}

		/// <summary>The back key: cancels the top dialog, or goes to the top activity.</summary>
		public void Back()
		{
			var top = TopActivity;
			if (top == null)
				return;
			if (top.Dialogs.Count > 0)
				top.Dialogs.Last().Cancel();
			else
				top.OnBackPressed();
			Settle();
		}

		/// <summary>Android's answer to an implicit intent: the app on the device that takes it.</summary>
		internal void Open(Intent intent)
		{
			string scheme = intent.Data?.Scheme;
			string what = intent.Action + (intent.Data != null ? " " + intent.Data : "") + (intent.Type != null ? " type=" + intent.Type : "");
			if (intent.Action == Intent.ActionChooser)
			{
				var target = (Intent)intent.GetParcelableExtra(Intent.ExtraIntent);
				what = "chooser \"" + intent.GetStringExtra(Intent.ExtraTitle) + "\": " + target.Action + " type=" + target.Type;
				foreach (var extra in target.Extras)
					what += " " + extra.Key.Substring(extra.Key.LastIndexOf('.') + 1) + "=" + string.Join(",", extra.Value is string[] list ? list : new[] { extra.Value?.ToString() });
			}
			else if (intent.Action == Intent.ActionView && scheme != "http" && scheme != "https" && !(scheme == "market" && StoreInstalled))
				throw new ActivityNotFoundException("No Activity found to handle " + intent.Action + " " + intent.Data);
			Write("open: " + what);
		}

		class UiContext : SynchronizationContext
		{
			readonly Device device;

			public UiContext(Device device) { this.device = device; }

			public override void Post(SendOrPostCallback d, object state) => device.Post(() => d(state));

			public override void Send(SendOrPostCallback d, object state)
			{
				if (device.OnUiThread)
					d(state);
				else
					device.Post(() => d(state));
			}

			public override SynchronizationContext CreateCopy() => this;

			public override void OperationStarted() => Interlocked.Increment(ref device.pending);

			public override void OperationCompleted() => Interlocked.Decrement(ref device.pending);
		}
	}
}
