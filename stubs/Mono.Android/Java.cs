// Stand-in for Android (Mono.Android): the Java.Lang and Java.Util types the app calls.
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Java.Lang
{
	/// <summary>Base of every Java peer; also boxes the plain values the app hands to Java (tags, format arguments).</summary>
	public class Object : Android.Runtime.IJavaObject
	{
		readonly object value;

		public Object() { }

		Object(object value) { this.value = value; }

		public Class Class => new Class(GetType());

		public static implicit operator Object(string value) => value == null ? null : new Object(value);
		public static implicit operator Object(int value) => new Object(value);

		public override string ToString() => value != null ? Convert.ToString(value, CultureInfo.InvariantCulture) : Class.Name;
	}

	public class Class
	{
		readonly Type type;

		internal Class(Type type) { this.type = type; }

		/// <summary>Android's own types answer with their Java names (android.widget.TextView), the app's with their namespace.</summary>
		public string Name => (type.Namespace ?? "").ToLowerInvariant() + "." + type.Name;

		public string SimpleName => type.Name;
	}

	public static class String
	{
		/// <summary>Java's format: %d, %s and positional %1$d.</summary>
		public static string Format(string format, params Object[] args)
		{
			int next = 0;
			var net = Regex.Replace(format.Replace("{", "{{").Replace("}", "}}"), @"%(?:(\d+)\$)?([dsf%])", m =>
			{
				if (m.Groups[2].Value == "%")
					return "%";
				int index = m.Groups[1].Success ? int.Parse(m.Groups[1].Value) - 1 : next++;
				return "{" + index + "}";
			});
			return string.Format(CultureInfo.InvariantCulture, net, Array.ConvertAll(args, a => (object)a?.ToString()));
		}
	}
}

namespace Java.Util
{
	public class UUID : Java.Lang.Object
	{
		readonly long mostSigBits, leastSigBits;

		public UUID(long mostSigBits, long leastSigBits)
		{
			this.mostSigBits = mostSigBits;
			this.leastSigBits = leastSigBits;
		}

		static string digits(long value, int count) => ((ulong)value).ToString("x16").Substring(16 - count);

		/// <summary>Java's text form: 8-4-4-4-12 hex digits.</summary>
		public override string ToString()
		{
			return digits(mostSigBits >> 32, 8) + "-" + digits(mostSigBits >> 16, 4) + "-" + digits(mostSigBits, 4) + "-"
				+ digits(leastSigBits >> 48, 4) + "-" + digits(leastSigBits, 12);
		}
	}

	public class Locale : Java.Lang.Object
	{
		public Locale(string language) { Language = language; }

		public string Language { get; }

		public static Locale Default { get; set; } = new Locale("en-US");

		public override string ToString() => Language;
	}
}
