// Stand-in for Android (Mono.Android): views, windows, the layout inflater and animations.
// Nothing is drawn; views keep their state in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Android.Views
{
	public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

	public enum WindowFeatures { NoTitle = 1 }

	public class View : Java.Lang.Object
	{
		internal int width, height;

		public View(Context context) { Context = context; }

		public Context Context { get; }
		public int Id { get; set; }
		public Java.Lang.Object Tag { get; set; }
		public ViewStates Visibility { get; set; }
		public bool Enabled { get; set; } = true;
		public string ContentDescription { get; set; }
		public ViewGroup Parent { get; internal set; }
		public ViewGroup.LayoutParams LayoutParameters { get; set; }
		public Android.Views.Animations.Animation Animation { get; private set; }
		public Android.Graphics.Color BackgroundColor { get; private set; }
		/// <summary>
		/// Width and Height come from the parent chain, ending at the decor view's screen size,
		/// where Android gives the view's own laid-out size; MeasuredHeight repeats Height.
		/// </summary>
		public int Width => Parent?.Width ?? width;
		public int Height => Parent?.Height ?? height;
		public int MeasuredHeight => Height;

		public event EventHandler Click;

		public bool PerformClick()
		{
			if (Click == null)
				return false;
			Click(this, EventArgs.Empty);
			return true;
		}

		public void StartAnimation(Android.Views.Animations.Animation animation)
		{
			Animation = animation;
			// The animation only raises its start and end events through Device.Current.Post,
			// while Android starts it on the next draw and moves or fades the view.
			animation.Run();
		}

		public void SetBackgroundColor(Android.Graphics.Color color) => BackgroundColor = color;

		/// <summary>
		/// Invalidate and Draw do nothing here, unlike Android, which redraws the view.
		/// </summary>
		public void Invalidate() { }

		public void Draw(Android.Graphics.Canvas canvas) { }

		public void GetLocationOnScreen(int[] location)
		{
			// Always reports 0,0, where Android gives the view's real position on screen.
			location[0] = 0;
			location[1] = 0;
		}

		public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

		public View FindViewById(int id)
		{
			if (Id == id)
				return this;
			if (this is ViewGroup group)
				foreach (var child in group.Children)
				{
					var found = child.FindViewById(id);
					if (found != null)
						return found;
				}
			return null;
		}
	}

	public class ViewGroup : View
	{
		internal readonly List<View> Children = new List<View>();

		public ViewGroup(Context context) : base(context) { }

		public int ChildCount => Children.Count;

		public View GetChildAt(int index) => Children[index];

		public void AddView(View child)
		{
			child.Parent = this;
			Children.Add(child);
		}

		public void AddView(View child, LayoutParams layoutParams)
		{
			child.LayoutParameters = layoutParams;
			AddView(child);
		}

		public void RemoveAllViews()
		{
			foreach (var child in Children)
				child.Parent = null;
			Children.Clear();
		}

		public class LayoutParams : Java.Lang.Object
		{
			public const int MatchParent = -1;
			public const int WrapContent = -2;

			public LayoutParams(int width, int height)
			{
				Width = width;
				Height = height;
			}

			public int Width { get; set; }
			public int Height { get; set; }
		}

		public class MarginLayoutParams : LayoutParams
		{
			public MarginLayoutParams(int width, int height) : base(width, height) { }

			public int LeftMargin { get; set; }
			public int TopMargin { get; set; }
		}
	}

	public class LayoutInflater : Java.Lang.Object
	{
		/// <summary>Told of every view a layout makes, with the layout's attributes (MvvmCross binds through it).</summary>
		public interface IFactory
		{
			void OnViewCreated(View view, IAttributeSet attrs);
		}

		static readonly XNamespace android = "http://schemas.android.com/apk/res/android";
		readonly Context context;

		LayoutInflater(Context context) { this.context = context; }

		public IFactory Factory { get; set; }

		public static LayoutInflater From(Context context) => context.Inflater ?? (context.Inflater = new LayoutInflater(context));

		/// <summary>Builds the views of a layout file of the app: @+id/x gives Resource.Id.x, tags, texts and visibility are set.</summary>
		public View Inflate(int resource, ViewGroup root)
		{
			var view = create(XDocument.Load(Device.Current.ResourceFile(resource)).Root);
			if (root == null)
				return view;
			root.AddView(view);
			return root;
		}

		View create(XElement element)
		{
			// Only bare tag names found in Android.Widget or Android.Views of this assembly can be
			// built; Android also loads tags written as full class names.
			var type = typeof(View).Assembly.GetType("Android.Widget." + element.Name.LocalName)
				?? typeof(View).Assembly.GetType("Android.Views." + element.Name.LocalName)
				?? throw new InvalidOperationException("Error inflating class " + element.Name.LocalName);
			var view = (View)Activator.CreateInstance(type, context);
			var device = Device.Current;
			string attr(string name) => (string)element.Attribute(android + name);
			if (attr("id") is string id)
				view.Id = device.Identifier(id.Substring(id.IndexOf('/') + 1), "id");
			if (attr("tag") is string tag)
				view.Tag = tag;
			if (attr("visibility") is string visibility)
				view.Visibility = (ViewStates)Enum.Parse(typeof(ViewStates), visibility, true);
			if (attr("enabled") is string enabled)
				view.Enabled = bool.Parse(enabled);
			if (view is TextView textView && attr("text") is string text)
				textView.Text = device.Text(text);
			if (view is ProgressBar bar && attr("max") is string max)
				bar.Max = int.Parse(max);
			if (view is ViewGroup group)
				foreach (var child in element.Elements())
					group.AddView(create(child));
			// The factory is told after each view is made and its children added, whereas
			// Android's LayoutInflater.Factory is asked before and may return the view itself.
			Factory?.OnViewCreated(view, new XmlAttributeSet(element));
			return view;
		}

		class XmlAttributeSet : IAttributeSet
		{
			readonly XElement element;

			public XmlAttributeSet(XElement element) { this.element = element; }

			public string GetAttributeValue(string namespaceUri, string name) => (string)element.Attribute(XName.Get(name, namespaceUri ?? ""));
		}
	}

	public class WindowManagerLayoutParams : Java.Lang.Object
	{
		public int WindowAnimations { get; set; }
	}

	public class Window : Java.Lang.Object
	{
		readonly FrameLayout decor;

		internal Window(Context context)
		{
			decor = new FrameLayout(context) { width = Device.Current.ScreenWidth, height = Device.Current.ScreenHeight };
		}

		public View DecorView => decor;
		public WindowManagerLayoutParams Attributes { get; } = new WindowManagerLayoutParams();

		/// <summary>
		/// Returns true for any feature and changes nothing.
		/// </summary>
		public bool RequestFeature(WindowFeatures featureId) => true;

		public void SetBackgroundDrawable(Android.Graphics.Drawables.Drawable drawable) { }

		internal void SetContentView(View view)
		{
			decor.RemoveAllViews();
			decor.AddView(view);
		}
	}

	public interface IWindowManager
	{
		Display DefaultDisplay { get; }
	}

	class WindowManagerImpl : IWindowManager
	{
		public Display DefaultDisplay { get; } = new Display();
	}

	public class Display : Java.Lang.Object
	{
		public void GetMetrics(DisplayMetrics outMetrics)
		{
			outMetrics.WidthPixels = Device.Current.ScreenWidth;
			outMetrics.HeightPixels = Device.Current.ScreenHeight;
		}
	}
}

namespace Android.Views.Animations
{
	/// <summary>An animation starts and ends through the UI thread's queue; nothing moves.</summary>
	public class Animation : Java.Lang.Object
	{
		public long Duration { get; set; }
		public long StartOffset { get; set; }
		public bool FillAfter { get; set; }
		public Android.Animation.ITimeInterpolator Interpolator { get; set; }

		public event EventHandler AnimationStart;
		public event EventHandler AnimationEnd;

		/// <summary>
		/// The resource id is ignored; every call sets an AccelerateDecelerateInterpolator.
		/// </summary>
		public void SetInterpolator(Context context, int resID) => Interpolator = new AccelerateDecelerateInterpolator();

		internal void Run()
		{
			var device = Device.Current;
			device.Post(() =>
			{
				AnimationStart?.Invoke(this, EventArgs.Empty);
				device.Post(() => AnimationEnd?.Invoke(this, EventArgs.Empty));
			});
		}
	}

	public class AccelerateDecelerateInterpolator : Java.Lang.Object, Android.Animation.ITimeInterpolator
	{
		public float GetInterpolation(float input) => (float)(Math.Cos((input + 1) * Math.PI) / 2 + 0.5);
	}

	public class TranslateAnimation : Animation
	{
		public TranslateAnimation(float fromXDelta, float toXDelta, float fromYDelta, float toYDelta) { }
	}

	public class AlphaAnimation : Animation
	{
		public AlphaAnimation(float fromAlpha, float toAlpha) { }
	}

	public class AnimationSet : Animation
	{
		public AnimationSet(bool shareInterpolator) { }

		/// <summary>The set lasts as long as its longest part.</summary>
		public void AddAnimation(Animation animation)
		{
			// Parts are not kept, so they never run or raise events; only the set's Duration
			// grows.
			Duration = Math.Max(Duration, animation.Duration);
		}
	}

	public static class AnimationUtils
	{
		/// <summary>Reads an animation resource: its root element and duration.</summary>
		public static Animation LoadAnimation(Context context, int id)
		{
			XNamespace android = "http://schemas.android.com/apk/res/android";
			var root = XDocument.Load(Device.Current.ResourceFile(id)).Root;
			var animation = root.Name.LocalName == "set" ? new AnimationSet(true) : new Animation();
			animation.Duration = root.DescendantsAndSelf().Select(e => (long?)e.Attribute(android + "duration") ?? 0).Max();
			return animation;
		}
	}
}

namespace Android.Animation
{
	public interface ITimeInterpolator
	{
		float GetInterpolation(float input);
	}
}
