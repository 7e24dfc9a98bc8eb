// Plain stand-in of the Android host (Mono.Android etc.) for running the app here, not the real library.
using System;
using System.Collections.Generic;

namespace Android.Runtime
{
	public interface IJavaObject : IDisposable
	{
	}

	public static class Extensions
	{
		// Hands back the same object when it already has the asked type, as the real JavaCast does.
		public static TResult JavaCast<TResult> (this IJavaObject instance) where TResult : class, IJavaObject
		{
			if (instance == null)
				return null;
			if (instance is TResult result)
				return result;
			// Any other type throws here, whereas the real JavaCast checks the Java-side type and
			// can wrap the same Java object in a new peer of TResult.
			throw new InvalidCastException ("Unable to convert instance of type '" + instance.GetType ().FullName + "' to type '" + typeof (TResult).FullName + "'.");
		}
	}
}

namespace Java.Lang
{
	public class Object : Android.Runtime.IJavaObject
	{
		public Object ()
		{
		}

		public Class Class => Class.FromType (GetType ());

		public void Dispose ()
		{
			Dispose (true);
		}

		protected virtual void Dispose (bool disposing)
		{
		}

		public static explicit operator int (Object value)
		{
			if (value is Integer i)
				return i.IntValue ();
			throw new InvalidCastException ("Cannot convert " + (value == null ? "null" : value.GetType ().FullName) + " to int.");
		}
	}

	public interface IRunnable : Android.Runtime.IJavaObject
	{
		void Run ();
	}

	public interface ICharSequence : Android.Runtime.IJavaObject
	{
		int Length ();
	}

	public sealed class String : Object, ICharSequence
	{
		readonly string value;
		public String (string value) { this.value = value ?? ""; }
		public int Length () => value.Length;
		public override string ToString () => value;
	}

	public class Integer : Object
	{
		readonly int value;
		public Integer (int value) { this.value = value; }
		public int IntValue () => value;
		public override string ToString () => value.ToString ();
		public override bool Equals (object obj) => obj is Integer i && i.value == value;
		public override int GetHashCode () => value;
	}

	public class Runnable : Object, IRunnable
	{
		readonly Action action;
		public Runnable (Action handler) { action = handler; }
		public void Run () => action?.Invoke ();
	}

	public sealed class Class : Object
	{
		static readonly Dictionary<Type, Class> types = new Dictionary<Type, Class> ();
		internal readonly Type Type;
		readonly string name;

		Class (Type type, string name)
		{
			Type = type;
			this.name = name;
		}

		public static Class FromType (Type type)
		{
			lock (types) {
				if (!types.TryGetValue (type, out var c))
					types [type] = c = new Class (type, type.FullName);
				return c;
			}
		}

		// Only the library R classes are known by name (e.g. "android.support.v7.appcompat.R$id").
		public static Class ForName (string className)
		{
			if (className != null && className.Contains (".R$"))
				return new Class (null, className);
			throw new ClassNotFoundException (className);
		}

		public string Name => name;

		public string SimpleName => Type != null ? Type.Name : name.Substring (Math.Max (name.LastIndexOf ('.'), name.LastIndexOf ('$')) + 1);

		public Reflect.Field GetField (string fieldName)
		{
			// Only classes from ForName resolve fields, and an id of 0 counts as missing; a class
			// made from a .NET type always throws NoSuchFieldException, unlike the real getField,
			// which finds any public field.
			if (Type == null) {
				var kind = name.Substring (name.LastIndexOf ('$') + 1);
				var id = Android.Runtime.Host.LibraryId (kind, fieldName);
				if (id != 0)
					return new Reflect.Field (fieldName, new Integer (id));
			}
			throw new NoSuchFieldException (fieldName);
		}

		public override string ToString () => "class " + name;
	}

	public class Throwable : System.Exception
	{
		public Throwable () { }
		public Throwable (string message) : base (message) { }
		public Throwable (string message, System.Exception inner) : base (message, inner) { }
	}

	public class Exception : Throwable
	{
		public Exception () { }
		public Exception (string message) : base (message) { }
	}

	public class RuntimeException : Exception
	{
		public RuntimeException () { }
		public RuntimeException (string message) : base (message) { }
	}

	public class IllegalStateException : RuntimeException
	{
		public IllegalStateException (string message) : base (message) { }
	}

	public class IllegalArgumentException : RuntimeException
	{
		public IllegalArgumentException (string message) : base (message) { }
	}

	public class ClassNotFoundException : Exception
	{
		public ClassNotFoundException (string message) : base (message) { }
	}

	public class NoSuchFieldException : Exception
	{
		public NoSuchFieldException (string message) : base (message) { }
	}
}

namespace Java.Lang.Reflect
{
	public sealed class Field : Java.Lang.Object
	{
		readonly Java.Lang.Object value;
		internal Field (string name, Java.Lang.Object value) { Name = name; this.value = value; }
		public string Name { get; }
		public Java.Lang.Object Get (Java.Lang.Object obj) => value;
	}
}

namespace Java.IO
{
	public class IOException : Java.Lang.Exception
	{
		public IOException (string message) : base (message) { }
	}

	public class FileNotFoundException : IOException
	{
		public FileNotFoundException (string message) : base (message) { }
	}
}
