// Working replacement for MvvmCross (binding part): the binding context of a view, MvxBind layout
// bindings (Target Path[, Converter=Name][, CommandParameter=value]; ...), fluent binding sets, and
// the Visibility plugin's converters.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Input;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Platform;
using MvvmCross.Platform.Converters;
using MvvmCross.Platform.Plugins;

namespace MvvmCross.Binding.BindingContext
{
	public interface IMvxBindingContext
	{
		object DataContext { get; set; }
		void ClearAllBindings();
	}

	public interface IMvxBindingContextOwner
	{
		IMvxBindingContext BindingContext { get; set; }
	}

	/// <summary>Holds a view's bindings to its view model, and binds the MvxBind attributes of the layouts it inflates.</summary>
	public class MvxBindingContext : IMvxBindingContext, LayoutInflater.IFactory
	{
		const string ResAuto = "http://schemas.android.com/apk/res-auto";
		readonly List<MvxBinding> bindings = new List<MvxBinding>();

		public MvxBindingContext(object dataContext) { DataContext = dataContext; }

		public object DataContext { get; set; }

		internal void Add(MvxBinding binding)
		{
			bindings.Add(binding);
			binding.Bind();
		}

		public void ClearAllBindings()
		{
			foreach (var binding in bindings)
				binding.Dispose();
			bindings.Clear();
		}

		public void OnViewCreated(View view, IAttributeSet attrs)
		{
			var description = attrs.GetAttributeValue(ResAuto, "MvxBind");
			if (description == null)
				return;
			foreach (var part in description.Split(';').Select(p => p.Trim()).Where(p => p.Length > 0))
			{
				var pieces = part.Split(',').Select(p => p.Trim()).ToList();
				var head = pieces[0].Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
				// Only Converter and CommandParameter are read; other MvvmCross options such as
				// ConverterParameter, FallbackValue or Mode are dropped, and the converter
				// receives the CommandParameter text as its parameter.
				var options = pieces.Skip(1).Select(o => o.Split('=', 2)).ToDictionary(o => o[0].Trim(), o => o[1].Trim());
				Add(new MvxBinding(view, head[0], DataContext, head.Length > 1 ? head[1] : "")
				{
					Converter = options.TryGetValue("Converter", out var converter) ? Mvx.Resolve<IMvxValueConverterRegistry>().Find(converter) : null,
					Parameter = options.TryGetValue("CommandParameter", out var parameter) ? parameter : null,
				});
			}
		}
	}

	/// <summary>One target property of a view bound to a path on the view model; Click binds a command.</summary>
	class MvxBinding : IDisposable
	{
		readonly object target;
		readonly string targetName, path, sourceName;
		readonly object source;
		bool updating;

		public MvxBinding(object target, string targetName, object source, string path)
		{
			this.target = target;
			this.targetName = targetName;
			this.source = source;
			this.path = path;
			sourceName = Regex.Match(path, @"^\w+").Value;
		}

		public IMvxValueConverter Converter { get; set; }
		public object Parameter { get; set; }

		PropertyInfo targetProperty => target.GetType().GetProperty(targetName);

		public void Bind()
		{
			if (targetName == "Click")
			{
				((View)target).Click += click;
				return;
			}
			if (source is INotifyPropertyChanged notify)
				notify.PropertyChanged += sourceChanged;
			// Target-to-source updates exist only for SeekBar.Progress and EditText.Text, while
			// MvvmCross has two-way bindings for more targets, such as CompoundButton.Checked.
			if (target is SeekBar bar && targetName == "Progress")
				bar.ProgressChanged += targetChanged;
			if (target is EditText text && targetName == "Text")
				text.TextChanged += targetChanged;
			update();
		}

		public void Dispose()
		{
			if (target is View view)
				view.Click -= click;
			if (source is INotifyPropertyChanged notify)
				notify.PropertyChanged -= sourceChanged;
			if (target is SeekBar bar)
				bar.ProgressChanged -= targetChanged;
			if (target is EditText text)
				text.TextChanged -= targetChanged;
		}

		void click(object sender, EventArgs e)
		{
			if (evaluate() is ICommand command && command.CanExecute(Parameter))
				command.Execute(Parameter);
		}

		void sourceChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only changes on the view model itself refresh the binding, matched against the first
			// path step; MvvmCross also listens along each later step of a path.
			if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == sourceName)
				update();
		}

		/// <summary>Two-way: what the user changes goes back to the view model.</summary>
		void targetChanged(object sender, EventArgs e)
		{
			if (updating)
				return;
			var property = source.GetType().GetProperty(path);
			var value = targetProperty.GetValue(target);
			property.SetValue(source, System.Convert.ChangeType(value, property.PropertyType, CultureInfo.InvariantCulture));
		}

		void update()
		{
			var value = evaluate();
			var type = targetProperty.PropertyType;
			if (Converter != null)
				value = Converter.Convert(value, type, Parameter, CultureInfo.CurrentUICulture);
			if (type == typeof(string))
				value = System.Convert.ToString(value, CultureInfo.CurrentCulture);
			else if (value == null)
				value = type.IsValueType ? Activator.CreateInstance(type) : null;
			else if (!type.IsInstanceOfType(value))
				value = System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
			updating = true;
			try
			{
				targetProperty.SetValue(target, value);
			}
			finally
			{
				updating = false;
			}
		}

		/// <summary>Follows a path such as Name, Name.Inner or ScrambledAnswer[3] from the view model.</summary>
		object evaluate()
		{
			object value = source;
			foreach (Match step in Regex.Matches(path, @"(\w+)(?:\[(\d+)\])?"))
			{
				if (value == null)
					return null;
				value = value.GetType().GetProperty(step.Groups[1].Value).GetValue(value);
				if (step.Groups[2].Success)
				{
					int index = int.Parse(step.Groups[2].Value);
					value = value is System.Collections.IList list && index < list.Count ? list[index] : null;
				}
			}
			return value;
		}
	}

	public static class MvxBindingContextOwnerExtensions
	{
		public static MvxFluentBindingDescriptionSet<TOwner, TSource> CreateBindingSet<TOwner, TSource>(this TOwner owner)
			where TOwner : class, IMvxBindingContextOwner
			=> new MvxFluentBindingDescriptionSet<TOwner, TSource>(owner);
	}

	public class MvxFluentBindingDescriptionSet<TOwner, TSource> where TOwner : class, IMvxBindingContextOwner
	{
		readonly TOwner owner;
		readonly List<Func<object, MvxBinding>> descriptions = new List<Func<object, MvxBinding>>();

		public MvxFluentBindingDescriptionSet(TOwner owner) { this.owner = owner; }

		public MvxFluentBindingDescription<TTarget, TSource> Bind<TTarget>(TTarget target) where TTarget : class
		{
			var description = new MvxFluentBindingDescription<TTarget, TSource>(target);
			descriptions.Add(description.Create);
			return description;
		}

		public void Apply()
		{
			var context = (MvxBindingContext)owner.BindingContext;
			foreach (var description in descriptions)
				context.Add(description(context.DataContext));
			descriptions.Clear();
		}
	}

	public class MvxFluentBindingDescription<TTarget, TSource> where TTarget : class
	{
		readonly TTarget target;
		/// <summary>
		/// Text is the default target for every view, where MvvmCross picks a default per view
		/// type.
		/// </summary>
		string targetName = "Text", sourcePath;

		internal MvxFluentBindingDescription(TTarget target) { this.target = target; }

		static string name(LambdaExpression expression)
		{
			var body = expression.Body is UnaryExpression unary ? unary.Operand : expression.Body;
			// Only the last member name of the lambda is kept, so To(vm => vm.A.B) binds the path
			// B on the view model itself.
			return ((MemberExpression)body).Member.Name;
		}

		public MvxFluentBindingDescription<TTarget, TSource> For(Expression<Func<TTarget, object>> targetPropertyPath)
		{
			targetName = name(targetPropertyPath);
			return this;
		}

		public MvxFluentBindingDescription<TTarget, TSource> To(Expression<Func<TSource, object>> sourcePropertyPath)
		{
			sourcePath = name(sourcePropertyPath);
			return this;
		}

		internal MvxBinding Create(object dataContext) => new MvxBinding(target, targetName, dataContext, sourcePath);
	}
}

namespace MvvmCross.Plugins.Visibility
{
	/// <summary>Registers the Visibility and InvertedVisibility converters.</summary>
	public class PluginLoader : IMvxPluginLoader
	{
		public void EnsureLoaded()
		{
			var registry = Mvx.Resolve<IMvxValueConverterRegistry>();
			registry.AddOrOverwrite("Visibility", new MvxVisibilityValueConverter());
			registry.AddOrOverwrite("InvertedVisibility", new MvxInvertedVisibilityValueConverter());
		}
	}

	/// <summary>true (or a non-null, non-zero value) shows the view, anything else hides it (Gone).</summary>
	public class MvxVisibilityValueConverter : IMvxValueConverter
	{
		protected virtual bool IsVisible(object value) => value is bool b ? b : value is int i ? i != 0 : value != null;

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
			=> IsVisible(value) ? ViewStates.Visible : ViewStates.Gone;
	}

	public class MvxInvertedVisibilityValueConverter : MvxVisibilityValueConverter
	{
		protected override bool IsVisible(object value) => !base.IsVisible(value);
	}
}
