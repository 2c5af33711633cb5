// Stand-in for Android (Mono.Android): the widgets the app's layouts and code use.
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Views;

namespace Android.Widget
{
	public class FrameLayout : ViewGroup
	{
		public FrameLayout(Context context) : base(context) { }
	}

	public class LinearLayout : ViewGroup
	{
		public LinearLayout(Context context) : base(context) { }
	}

	public class RelativeLayout : ViewGroup
	{
		public RelativeLayout(Context context) : base(context) { }

		public new class LayoutParams : MarginLayoutParams
		{
			public LayoutParams(int width, int height) : base(width, height) { }
		}
	}

	public class TextView : View
	{
		string text = "";

		public TextView(Context context) : base(context) { }

		public string Text
		{
			get { return text; }
			set
			{
				var before = text;
				text = value ?? "";
				// The event fires only when the text differs, whereas Android's text watchers are
				// also told when the same text is set again.
				if (before != text)
					TextChanged?.Invoke(this, new TextChangedEventArgs(text));
			}
		}

		public string Hint { get; set; }
		public Typeface Typeface { get; private set; }
		public Color TextColor { get; private set; }

		public event EventHandler<TextChangedEventArgs> TextChanged;

		public void SetTypeface(Typeface tf, TypefaceStyle style) => Typeface = tf;

		public void SetTextColor(Color color) => TextColor = color;
	}

	public class EditText : TextView
	{
		public EditText(Context context) : base(context) { }
	}

	public class CheckedTextView : TextView
	{
		public CheckedTextView(Context context) : base(context) { }
	}

	public class Button : TextView
	{
		public Button(Context context) : base(context) { }
	}

	public class CompoundButton : Button
	{
		bool isChecked;

		public CompoundButton(Context context) : base(context) { }

		public bool Checked
		{
			get { return isChecked; }
			set
			{
				if (isChecked == value)
					return;
				isChecked = value;
				CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
			}
		}

		public event EventHandler<CheckedChangeEventArgs> CheckedChange;

		public class CheckedChangeEventArgs : EventArgs
		{
			public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
			public bool IsChecked { get; }
		}
	}

	public class CheckBox : CompoundButton
	{
		public CheckBox(Context context) : base(context) { }
	}

	public class Switch : CompoundButton
	{
		public Switch(Context context) : base(context) { }
	}

	public class ImageView : View
	{
		public ImageView(Context context) : base(context) { }
	}

	public class ImageButton : ImageView
	{
		public ImageButton(Context context) : base(context) { }
	}

	public class ProgressBar : View
	{
		public ProgressBar(Context context) : base(context) { }

		public int Max { get; set; } = 100;
		/// <summary>
		/// No clamping here, unlike Android's ProgressBar, which keeps progress within 0..Max.
		/// </summary>
		public virtual int Progress { get; set; }
	}

	public class SeekBar : ProgressBar
	{
		int progress;

		public SeekBar(Context context) : base(context) { }

		public override int Progress
		{
			get { return progress; }
			set { setProgress(value, false); }
		}

		internal void SetProgressFromUser(int value) => setProgress(value, true);

		void setProgress(int value, bool fromUser)
		{
			value = Math.Max(0, Math.Min(Max, value));
			if (value == progress)
				return;
			progress = value;
			ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(value, fromUser));
		}

		public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

		public class ProgressChangedEventArgs : EventArgs
		{
			public ProgressChangedEventArgs(int progress, bool fromUser)
			{
				Progress = progress;
				FromUser = fromUser;
			}

			public int Progress { get; }
			public bool FromUser { get; }
		}
	}

	public enum ToastLength { Short = 0, Long = 1 }

	public class Toast : Java.Lang.Object
	{
		readonly string text;

		Toast(string text) { this.text = text; }

		public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);

		/// <summary>
		/// Nothing appears on screen; the text goes to Device.Current.Write, and the context and
		/// duration are ignored.
		/// </summary>
		public void Show() => Device.Current.Write("toast: " + text);
	}
}

namespace Android.Text
{
	public class TextChangedEventArgs : EventArgs
	{
		public TextChangedEventArgs(string text) { Text = text; }
		public string Text { get; }
	}
}
