// Working replacement for MvvmCross (platform part): the IoC container behind Mvx, trace, bootstrap
// actions and plugins, written from the members this project calls.
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Platform.IoC;
using MvvmCross.Platform.Platform;

namespace MvvmCross.Platform
{
	/// <summary>The container every screen and service resolves from, and trace through the registered IMvxTrace.</summary>
	public static class Mvx
	{
		static MvxSimpleIoCContainer container = new MvxSimpleIoCContainer();

		/// <summary>A new, empty container: done once when the app's setup runs.</summary>
		internal static void Reset() => container = new MvxSimpleIoCContainer();

		public static T Resolve<T>() where T : class => (T)container.Resolve(typeof(T));

		public static void RegisterSingleton<TInterface>(TInterface instance) where TInterface : class
			=> container.Register(typeof(TInterface), () => instance);

		public static void LazyConstructAndRegisterSingleton<TInterface>(Func<TInterface> constructor) where TInterface : class
			=> container.Register(typeof(TInterface), constructor);

		public static void LazyConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface
			=> container.Register(typeof(TInterface), () => container.Construct(typeof(TType)));

		/// <summary>Makes a type, resolving each of its constructor's parameters.</summary>
		public static object IocConstruct(Type type) => container.Construct(type);

		public static void Trace(string format, params object[] args)
		{
			if (container.CanResolve(typeof(IMvxTrace)))
				Resolve<IMvxTrace>().Trace(MvxTraceLevel.Diagnostic, "mvx", format, args);
		}
	}

	/// <summary>Run once when the app's setup runs (plugins load through one).</summary>
	public interface IMvxBootstrapAction
	{
		void Run();
	}
}

namespace MvvmCross.Platform.IoC
{
	public class MvxSimpleIoCContainer
	{
		readonly Dictionary<Type, Func<object>> resolvers = new Dictionary<Type, Func<object>>();

		/// <summary>A singleton, made by the constructor when it is first resolved.</summary>
		public void Register(Type type, Func<object> constructor)
		{
			var lazy = new Lazy<object>(constructor);
			lock (resolvers)
				resolvers[type] = () => lazy.Value;
		}

		public bool CanResolve(Type type)
		{
			lock (resolvers)
				return resolvers.ContainsKey(type);
		}

		public object Resolve(Type type)
		{
			Func<object> resolver;
			lock (resolvers)
				if (!resolvers.TryGetValue(type, out resolver))
					throw new InvalidOperationException("Failed to resolve type " + type.FullName);
			return resolver();
		}

		/// <summary>Uses the public constructor with the most parameters, each resolved from the container.</summary>
		public object Construct(Type type)
		{
			var constructor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
			return constructor.Invoke(constructor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray());
		}
	}

	/// <summary>Property injection; the container injects by constructor only, so this sets nothing.</summary>
	public class MvxPropertyInjector
	{
	}
}

namespace MvvmCross.Platform.Platform
{
	public enum MvxTraceLevel { Diagnostic, Warning, Error }

	public interface IMvxTrace
	{
		void Trace(MvxTraceLevel level, string tag, Func<string> message);
		void Trace(MvxTraceLevel level, string tag, string message);
		void Trace(MvxTraceLevel level, string tag, string message, params object[] args);
	}
}

namespace MvvmCross.Platform.Plugins
{
	public interface IMvxPluginLoader
	{
		void EnsureLoaded();
	}

	/// <summary>Loads a plugin through its loader when the app's setup runs its bootstrap actions.</summary>
	public class MvxPluginBootstrapAction<TPlugin> : IMvxBootstrapAction where TPlugin : IMvxPluginLoader, new()
	{
		public virtual void Run() => new TPlugin().EnsureLoaded();
	}
}

namespace MvvmCross.Platform.Converters
{
	using System.Globalization;

	public interface IMvxValueConverter
	{
		object Convert(object value, Type targetType, object parameter, CultureInfo culture);
	}

	/// <summary>Converters by name, as bindings write them (Converter=Visibility).</summary>
	public interface IMvxValueConverterRegistry
	{
		void AddOrOverwrite(string name, IMvxValueConverter converter);
		IMvxValueConverter Find(string name);
	}

	public class MvxValueConverterRegistry : IMvxValueConverterRegistry
	{
		readonly Dictionary<string, IMvxValueConverter> converters = new Dictionary<string, IMvxValueConverter>();

		public void AddOrOverwrite(string name, IMvxValueConverter converter) => converters[name] = converter;

		public IMvxValueConverter Find(string name) => converters.TryGetValue(name, out var converter) ? converter : throw new KeyNotFoundException("Converter " + name);
	}
}
