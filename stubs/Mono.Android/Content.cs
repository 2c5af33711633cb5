// Stand-in for Android (Mono.Android): contexts, intents, preferences, packages and resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using Android.Runtime;
using Android.Views;

namespace Android.Content
{
	public enum FileCreationMode { Private = 0 }

	public abstract class Context : Java.Lang.Object
	{
		public const string TelephonyService = "phone";
		public const string ConnectivityService = "connectivity";

		internal static Device Device => Device.Current;

		internal LayoutInflater Inflater;

		public virtual Context ApplicationContext => Device.Application;
		public Android.Content.Res.AssetManager Assets => new Android.Content.Res.AssetManager();
		public Android.Content.Res.Resources Resources { get; } = new Android.Content.Res.Resources();
		public Android.Content.PM.PackageManager PackageManager => new Android.Content.PM.PackageManager();
		public string PackageName => Device.PackageName;
		public ContentResolver ContentResolver { get; } = new ContentResolver();

		public virtual void StartActivity(Intent intent)
		{
			if (!(this is Android.App.Activity) && !intent.Flags.HasFlag(ActivityFlags.NewTask))
				throw new Android.Util.AndroidRuntimeException("Calling startActivity() from outside of an Activity context requires the FLAG_ACTIVITY_NEW_TASK flag.");
			if (intent.ComponentType != null)
				Android.App.Activity.Start(intent);
			else
				Device.Open(intent);
		}

		public Java.Lang.Object GetSystemService(string name)
		{
			switch (name)
			{
				case TelephonyService: return new Android.Telephony.TelephonyManager();
				case ConnectivityService: return new Android.Net.ConnectivityManager();
				default: return null;
			}
		}

		public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
		{
			if (!Device.Preferences.TryGetValue(name, out var prefs))
				Device.Preferences[name] = prefs = new SharedPreferences(Path.Combine(Device.DataFolder, "shared_prefs", name + ".json"));
			return prefs;
		}
	}

	public class ContextWrapper : Context
	{
		/// <summary>
		/// In this stub this is always the application, unlike on Android, where an activity's base
		/// context is its own context object, not the application.
		/// </summary>
		public Context BaseContext => Device.Application;
	}

	public class ContentResolver : Java.Lang.Object { }

	public class ActivityNotFoundException : Exception
	{
		public ActivityNotFoundException(string message) : base(message) { }
	}

	[Flags]
	public enum ActivityFlags { NewTask = 0x10000000 }

	public class DialogClickEventArgs : EventArgs
	{
		public DialogClickEventArgs(int which) { Which = which; }
		public int Which { get; }
	}

	public class Intent : Java.Lang.Object
	{
		public const string ActionView = "android.intent.action.VIEW";
		public const string ActionSend = "android.intent.action.SEND";
		public const string ActionChooser = "android.intent.action.CHOOSER";
		public const string ExtraText = "android.intent.extra.TEXT";
		public const string ExtraEmail = "android.intent.extra.EMAIL";
		public const string ExtraStream = "android.intent.extra.STREAM";
		public const string ExtraIntent = "android.intent.extra.INTENT";
		public const string ExtraTitle = "android.intent.extra.TITLE";

		internal readonly Dictionary<string, object> Extras = new Dictionary<string, object>();

		public Intent() { }
		public Intent(string action) { Action = action; }
		public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
		public Intent(Context context, Type type) { ComponentType = type; }

		public string Action { get; set; }
		public Android.Net.Uri Data { get; set; }
		public string Type { get; private set; }
		public ActivityFlags Flags { get; private set; }
		public Type ComponentType { get; }

		public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
		public Intent SetType(string type) { Type = type; return this; }
		public Intent PutExtra(string name, string value) { Extras[name] = value; return this; }
		public Intent PutExtra(string name, string[] value) { Extras[name] = value; return this; }
		public Intent PutExtra(string name, Android.OS.IParcelable value) { Extras[name] = value; return this; }

		public string GetStringExtra(string name) => Extras.TryGetValue(name, out var v) ? v as string : null;
		public Java.Lang.Object GetParcelableExtra(string name) => Extras.TryGetValue(name, out var v) ? v as Java.Lang.Object : null;

		public static Intent CreateChooser(Intent target, string title)
		{
			var chooser = new Intent(ActionChooser);
			chooser.Extras[ExtraIntent] = target;
			chooser.Extras[ExtraTitle] = title;
			return chooser;
		}
	}

	public class IntentSender : Java.Lang.Object
	{
		readonly Func<Intent> send;

		/// <param name="send">what the other side answers; null when it was cancelled</param>
		public IntentSender(Func<Intent> send) { this.send = send; }

		internal Intent Send() => send();
	}

	public interface ISharedPreferences
	{
		ISharedPreferencesEditor Edit();
		int GetInt(string key, int defValue);
		float GetFloat(string key, float defValue);
		string GetString(string key, string defValue);
		bool GetBoolean(string key, bool defValue);
		long GetLong(string key, long defValue);
		bool Contains(string key);
	}

	public interface ISharedPreferencesEditor
	{
		ISharedPreferencesEditor PutInt(string key, int value);
		ISharedPreferencesEditor PutFloat(string key, float value);
		ISharedPreferencesEditor PutString(string key, string value);
		ISharedPreferencesEditor PutBoolean(string key, bool value);
		ISharedPreferencesEditor PutLong(string key, long value);
		void Apply();
	}

	/// <summary>Typed values kept in memory and written to a file on every apply, so they survive a restart.</summary>
	class SharedPreferences : ISharedPreferences
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
		readonly string file;
		readonly Dictionary<string, JsonElement> values = new Dictionary<string, JsonElement>();

		public SharedPreferences(string file)
		{
			this.file = file;
			if (File.Exists(file))
				values = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file));
		}

		/// <summary>Values are stored as [type, value]; reading a key as another type throws, as on Android.</summary>
		T get<T>(string key, string type, T defValue)
		{
			lock (values)
			{
				if (!values.TryGetValue(key, out var stored) || stored[1].ValueKind == JsonValueKind.Null)
					return defValue;
				if (stored[0].GetString() != type)
					throw new InvalidCastException(stored[0].GetString() + " cannot be cast to " + type);
				return stored[1].Deserialize<T>();
			}
		}

		public int GetInt(string key, int defValue) => get(key, "int", defValue);
		public float GetFloat(string key, float defValue) => get(key, "float", defValue);
		public string GetString(string key, string defValue) => get(key, "string", defValue);
		public bool GetBoolean(string key, bool defValue) => get(key, "boolean", defValue);
		public long GetLong(string key, long defValue) => get(key, "long", defValue);
		public bool Contains(string key) { lock (values) return values.ContainsKey(key); }

		public ISharedPreferencesEditor Edit() => new Editor(this);

		class Editor : ISharedPreferencesEditor
		{
			readonly SharedPreferences prefs;
			readonly Dictionary<string, JsonElement> staged = new Dictionary<string, JsonElement>();

			public Editor(SharedPreferences prefs) { this.prefs = prefs; }

			ISharedPreferencesEditor put(string key, string type, object value)
			{
				lock (staged)
					staged[key] = JsonSerializer.SerializeToElement(new[] { type, value });
				return this;
			}

			public ISharedPreferencesEditor PutInt(string key, int value) => put(key, "int", value);
			public ISharedPreferencesEditor PutFloat(string key, float value) => put(key, "float", value);
			/// <summary>
			/// In this stub a null string is stored as a value and Contains stays true; on Android,
			/// putting null removes the key.
			/// </summary>
			public ISharedPreferencesEditor PutString(string key, string value) => put(key, "string", value);
			public ISharedPreferencesEditor PutBoolean(string key, bool value) => put(key, "boolean", value);
			public ISharedPreferencesEditor PutLong(string key, long value) => put(key, "long", value);

			public void Apply()
			{
				lock (prefs.values)
				{
					lock (staged)
					{
						foreach (var change in staged)
							prefs.values[change.Key] = change.Value;
						staged.Clear();
					}
					Directory.CreateDirectory(Path.GetDirectoryName(prefs.file));
					// In this stub the file is written before Apply returns; Android's apply
					// updates memory at once and writes to disk in the background.
					File.WriteAllText(prefs.file, JsonSerializer.Serialize(prefs.values, options));
				}
			}
		}
	}
}

namespace Android.Content.PM
{
	public enum ScreenOrientation { Unspecified = -1, Portrait = 1 }

	[Flags]
	public enum ConfigChanges { Keyboard = 0x10, KeyboardHidden = 0x20, Orientation = 0x80 }

	[Flags]
	public enum PackageInfoFlags { None = 0 }

	public class PackageInfo : Java.Lang.Object
	{
		public string PackageName { get; internal set; }
		public string VersionName { get; internal set; }
	}

	public class ApplicationInfo : Java.Lang.Object
	{
		internal string Label;
	}

	public class PackageManager : Java.Lang.Object
	{
		static Device Device => Device.Current;

		/// <summary>
		/// In this stub this never throws, whatever the package name; Android throws
		/// NameNotFoundException for a package that is not installed.
		/// </summary>
		public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
		{
			return new PackageInfo { PackageName = packageName, VersionName = Device.VersionName };
		}

		public ApplicationInfo GetApplicationInfo(string packageName, PackageInfoFlags flags) => new ApplicationInfo { Label = Device.Label };

		public string GetApplicationLabel(ApplicationInfo info) => info.Label;
	}
}

namespace Android.Content.Res
{
	public class AssetManager : Java.Lang.Object
	{
		/// <summary>The path of an asset; a missing one throws, as on a phone.</summary>
		internal string Open(string path)
		{
			// In this stub Open returns the file's path, whereas Android's AssetManager.Open
			// returns a stream.
			var file = Path.Combine(Device.Current.AppFolder, "Assets", path);
			return File.Exists(file) ? file : throw new Java.IO.FileNotFoundException(path);
		}
	}

	public class Configuration : Java.Lang.Object
	{
		public Java.Util.Locale Locale { get; set; }
	}

	public class Resources : Java.Lang.Object
	{
		static Device Device => Device.Current;

		public class NotFoundException : Exception
		{
			public NotFoundException(string message) : base(message) { }
		}

		public Android.Util.DisplayMetrics DisplayMetrics => new Android.Util.DisplayMetrics { WidthPixels = Device.ScreenWidth, HeightPixels = Device.ScreenHeight };

		public Configuration Configuration { get; private set; } = new Configuration();

		/// <summary>
		/// In this stub the metrics argument is ignored, unlike on Android, which applies it
		/// together with the configuration.
		/// </summary>
		public void UpdateConfiguration(Configuration config, Android.Util.DisplayMetrics metrics) => Configuration = config;

		/// <summary>
		/// In this stub the configuration's locale plays no part, unlike on Android, which picks
		/// the string for that locale.
		/// </summary>
		public string GetString(int id) => Device.String(id);

		public string GetText(int id) => Device.String(id);

		public Android.Graphics.Color GetColor(int id) => Android.Graphics.Color.ParseColor(Device.Color(id));

		/// <summary>
		/// In this stub defPackage is ignored; Android looks the name up in that package.
		/// </summary>
		public int GetIdentifier(string name, string defType, string defPackage) => Device.Identifier(name, defType);

		public string GetResourceEntryName(int id) => Path.GetFileName(Device.Name(id));
	}
}

namespace Java.IO
{
	public class FileNotFoundException : Exception
	{
		public FileNotFoundException(string message) : base(message) { }
	}
}
