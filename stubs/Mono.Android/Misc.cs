// Stand-in for Android (Mono.Android): graphics, sounds, network, telephony, settings, the media
// store and the framework's own resource ids.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using Android.Content;
using Android.Runtime;

namespace Android
{
	/// <summary>The framework's resource ids.</summary>
	public static class Resource
	{
		public static class Animation
		{
			public const int AnticipateOvershootInterpolator = 0x010a0009;
		}
	}
}

namespace Android.Graphics
{
	public enum TypefaceStyle { Normal = 0, Bold = 1 }

	public struct Color
	{
		public Color(int r, int g, int b, int a = 255) { R = (byte)r; G = (byte)g; B = (byte)b; A = (byte)a; }

		public byte R { get; }
		public byte G { get; }
		public byte B { get; }
		public byte A { get; }

		public static Color Black => new Color(0, 0, 0);
		public static Color White => new Color(255, 255, 255);
		public static Color Transparent => new Color(0, 0, 0, 0);

		public static Color Rgb(int red, int green, int blue) => new Color(red, green, blue);

		/// <summary>#RRGGBB or #AARRGGBB.</summary>
		public static Color ParseColor(string colorString)
		{
			// Only hex forms are read; Android's ParseColor also takes names such as "red", which
			// this stub cannot parse.
			uint v = uint.Parse(colorString.TrimStart('#'), NumberStyles.HexNumber);
			return new Color((int)(v >> 16) & 255, (int)(v >> 8) & 255, (int)v & 255, colorString.Length > 7 ? (int)(v >> 24) : 255);
		}
	}

	public class Typeface : Java.Lang.Object
	{
		Typeface(string path) { Path = path; }

		/// <summary>The asset the font came from.</summary>
		public string Path { get; }

		public static Typeface CreateFromAsset(Android.Content.Res.AssetManager mgr, string path)
		{
			// The asset is only opened, and no font is read from it, unlike Android.
			mgr.Open(path);
			return new Typeface(path);
		}
	}

	public class Bitmap : Java.Lang.Object
	{
		public enum Config { Argb8888 }

		internal Bitmap(int width, int height)
		{
			Width = width;
			Height = height;
		}

		public int Width { get; }
		public int Height { get; }

		public static Bitmap CreateBitmap(int width, int height, Config config)
		{
			if (width <= 0 || height <= 0)
				throw new ArgumentException("width and height must be > 0");
			return new Bitmap(width, height);
		}
	}

	public class Canvas : Java.Lang.Object
	{
		/// <summary>
		/// The bitmap is ignored, so nothing drawn on this canvas reaches it, unlike Android.
		/// </summary>
		public Canvas(Bitmap bitmap) { }
	}

	public static class BitmapFactory
	{
		public class Options : Java.Lang.Object
		{
			public bool InJustDecodeBounds { get; set; }
			public int InSampleSize { get; set; }
			public int OutWidth { get; set; }
			public int OutHeight { get; set; }
		}

		/// <summary>Reads the size of a PNG resource; with InJustDecodeBounds only the size is given, else a bitmap of the sampled size.</summary>
		public static Task<Bitmap> DecodeResourceAsync(Android.Content.Res.Resources res, int id, Options opts)
		{
			return Task.Run(() =>
			{
				var header = new byte[24];
				using (var file = File.OpenRead(Device.Current.ResourceFile(id)))
					file.ReadExactly(header, 0, header.Length);
				int sample = Math.Max(1, opts.InSampleSize);
				// Width and height are read as big-endian ints from bytes 16 to 23, where a PNG
				// header keeps them, so only PNG resources give real sizes, unlike Android's
				// decoder.
				opts.OutWidth = (header[16] << 24 | header[17] << 16 | header[18] << 8 | header[19]) / sample;
				opts.OutHeight = (header[20] << 24 | header[21] << 16 | header[22] << 8 | header[23]) / sample;
				return opts.InJustDecodeBounds ? null : new Bitmap(opts.OutWidth, opts.OutHeight);
			});
		}
	}
}

namespace Android.Graphics.Drawables
{
	public class Drawable : Java.Lang.Object { }

	public class ColorDrawable : Drawable
	{
		public ColorDrawable(Android.Graphics.Color color) { }
	}
}

namespace Android.Media
{
	public enum Stream { Music = 3 }

	/// <summary>Short sounds: loading checks the raw resource, playing writes its name and volume to the device's log.</summary>
	public class SoundPool : Java.Lang.Object
	{
		readonly Dictionary<int, string> loaded = new Dictionary<int, string>();
		int lastID;

		public SoundPool(int maxStreams, Stream streamType, int srcQuality) { }

		public int Load(Context context, int resId, int priority)
		{
			Device.Current.ResourceFile(resId);
			loaded[++lastID] = Path.GetFileName(Device.Current.Name(resId));
			return lastID;
		}

		public bool Unload(int soundID) => loaded.Remove(soundID);

		public int Play(int soundID, float leftVolume, float rightVolume, int priority, int loop, float rate)
		{
			if (!loaded.TryGetValue(soundID, out var name))
				return 0;
			// Nothing is played; the sound is only logged, and the right volume, loop and rate are
			// ignored.
			Device.Current.Write(FormattableString.Invariant($"sound: {name} volume {leftVolume:0.##}"));
			return soundID;
		}
	}

	/// <summary>A track: starting, pausing and its volume are written to the device's log.</summary>
	public class MediaPlayer : Java.Lang.Object, IDisposable
	{
		readonly string name;
		float volume = 1;

		MediaPlayer(string name) { this.name = name; }

		public static MediaPlayer Create(Context context, int resid)
		{
			Device.Current.ResourceFile(resid);
			return new MediaPlayer(Path.GetFileName(Device.Current.Name(resid)));
		}

		bool playing, disposed;

		public bool IsPlaying => disposed ? throw new ObjectDisposedException(name) : playing;
		public bool Looping { get; set; }

		/// <summary>
		/// Only the left volume is kept; Android sets each channel.
		/// </summary>
		public void SetVolume(float leftVolume, float rightVolume) => volume = leftVolume;

		public void SeekTo(int msec) { }

		public void Start()
		{
			playing = true;
			Device.Current.Write(FormattableString.Invariant($"music: {name} volume {volume:0.##}{(Looping ? " looping" : "")}"));
		}

		public void Pause()
		{
			playing = false;
			Device.Current.Write("music paused: " + name);
		}

		public void Dispose() => disposed = true;
	}
}

namespace Android.Net
{
	public class Uri : Java.Lang.Object, Android.OS.IParcelable
	{
		readonly string text;

		Uri(string text) { this.text = text; }

		public static Uri Parse(string uriString) => uriString == null ? null : new Uri(uriString);

		public string Scheme => text.Contains(':') ? text.Substring(0, text.IndexOf(':')) : null;

		public override string ToString() => text;
	}

	public class NetworkInfo : Java.Lang.Object
	{
		public bool IsConnected { get; internal set; }
	}

	public class ConnectivityManager : Java.Lang.Object
	{
		/// <summary>None while the device is offline.</summary>
		public NetworkInfo ActiveNetworkInfo => Device.Current.Online ? new NetworkInfo { IsConnected = true } : null;
	}
}

namespace Android.Telephony
{
	public class TelephonyManager : Java.Lang.Object
	{
		public string DeviceId => Device.Current.DeviceId;
		public string SimSerialNumber => Device.Current.SimSerialNumber;
	}
}

namespace Android.Preferences
{
	public static class PreferenceManager
	{
		public static ISharedPreferences GetDefaultSharedPreferences(Context context)
		{
			return context.GetSharedPreferences(context.PackageName + "_preferences", FileCreationMode.Private);
		}
	}
}

namespace Android.Provider
{
	public static class Settings
	{
		public static class Secure
		{
			public const string AndroidId = "android_id";

			public static string GetString(ContentResolver resolver, string name) => name == AndroidId ? Device.Current.AndroidId : null;
		}
	}

	public static class MediaStore
	{
		public static class Images
		{
			public static class Media
			{
				/// <summary>Keeps the image in the gallery (the device's data folder) and gives its content URI.</summary>
				public static string InsertImage(ContentResolver cr, Android.Graphics.Bitmap source, string title, string description)
				{
					var gallery = Path.Combine(Device.Current.DataFolder, "gallery");
					Directory.CreateDirectory(gallery);
					int number = Directory.GetFiles(gallery).Length + 1;
					// Only the title and size are written as text, not the image's pixels as
					// Android stores them.
					File.WriteAllText(Path.Combine(gallery, number + ".txt"), $"{title} {source.Width}x{source.Height}");
					return "content://media/external/images/media/" + number;
				}
			}
		}
	}
}

namespace Android.Util
{
	public class DisplayMetrics : Java.Lang.Object
	{
		public int WidthPixels { get; set; }
		public int HeightPixels { get; set; }
	}

	public class AndroidRuntimeException : Exception
	{
		public AndroidRuntimeException(string message) : base(message) { }
	}

	public interface IAttributeSet
	{
		string GetAttributeValue(string namespaceUri, string name);
	}
}
