// Stand-in for Unity's Java bridge (AndroidJavaObject, AndroidJavaClass): instead of JNI, a Java class
// name picks a plain C# class in stubs/Android that plays the Java side (AndroidSide.classes), and
// a method or field name picks its member by reflection. Unknown classes and members are printed and
// give default(T), as if the Java side had answered nothing.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		internal readonly string className;
		internal readonly Type type;		// the class playing the Java class (null: unknown class)
		internal readonly object target;	// the instance playing the Java object (null for a class)

		internal AndroidJavaObject(string className, Type type, object target)
		{
			this.className = className;
			this.type = type;
			this.target = target;
		}

		public void Call(string methodName, params object[] args)
		{
			Invoke(methodName, args, false);
		}

		public T Call<T>(string methodName, params object[] args)
		{
			return AndroidSide.Convert<T>(Invoke(methodName, args, false));
		}

		public void Dispose()
		{
		}

		internal object Invoke(string methodName, object[] args, bool isStatic)
		{
			if(type == null)
				return null;
			if(args == null)
				args = new object[0];
			BindingFlags flags = BindingFlags.Public | BindingFlags.DeclaredOnly | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
			foreach(MethodInfo m in type.GetMethods(flags))
			{
				if(m.Name != methodName || m.GetParameters().Length != args.Length)
					continue;
				try
				{
					return m.Invoke(isStatic ? null : target, args);
				}
				catch(ArgumentException)
				{
					continue;	// argument types differ: another overload may fit
				}
				catch(TargetInvocationException e)
				{
					ExceptionDispatchInfo.Capture(e.InnerException).Throw();	// as a Java exception would reach the caller
				}
			}
			AndroidSide.Print("no method " + className + "." + methodName + "(" + args.Length + " args)");
			return null;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, AndroidSide.FindClass(className), null)
		{
		}

		public T GetStatic<T>(string fieldName)
		{
			if(type == null)
				return default(T);
			FieldInfo f = type.GetField(fieldName, BindingFlags.Public | BindingFlags.Static);
			if(f != null)
				return AndroidSide.Convert<T>(f.GetValue(null));
			PropertyInfo p = type.GetProperty(fieldName, BindingFlags.Public | BindingFlags.Static);
			if(p != null)
				return AndroidSide.Convert<T>(p.GetValue(null));
			AndroidSide.Print("no static field " + className + "." + fieldName);
			return default(T);
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			return AndroidSide.Convert<T>(Invoke(methodName, args, true));
		}
	}

	// The Java side's settings and plumbing. The host sets the settings before the game starts.
	public static class AndroidSide
	{
		public static string LiveId = "live-0001";		// what the live sign-in answers once logged in
		public static string PhoneNumber = "01000000001";
		public static string Model = "Stand-in Android";
		public static string Locale = null;			// Java's Locale.toString(); null: from Application.systemLanguage

		static readonly Dictionary<string, Type> classes = new Dictionary<string, Type>
		{
			{ "com.unity3d.player.UnityPlayer", typeof(com.unity3d.player.UnityPlayer) },
			{ "com.selvivia.FMPlugin", typeof(com.selvivia.FMPlugin) },
		};

		internal static Type FindClass(string className)
		{
			Type t;
			if(className != null && classes.TryGetValue(className, out t))
				return t;
			Print("no class " + className);
			return null;
		}

		internal static T Convert<T>(object value)
		{
			if(value == null)
				return default(T);
			if(value is T)
				return (T)value;
			if(typeof(T) == typeof(AndroidJavaObject))
				return (T)(object)new AndroidJavaObject(value.GetType().FullName, value.GetType(), value);
			return (T)System.Convert.ChangeType(value, typeof(T));
		}

		// What the Java side asked to show or do, as one log line.
		internal static void Print(string what)
		{
			Debug.Log("[Android] " + what);
		}

		// UnitySendMessage(objName, method, arg): delivered at once, on the game's thread. With no
		// listener registered yet (objName null) the Java side has nobody to tell.
		internal static void SendMessage(string objName, string method, string arg)
		{
			if(objName == null)
				return;
			GameObject go = GameObject.Find(objName);
			if(go == null)
			{
				Print("UnitySendMessage: no object " + objName + " for " + method);
				return;
			}
			go.SendMessage(method, arg);
		}

		// What the Java side sends on its own (a dialog's answer, a gift that arrived): the host
		// delivers it to the registered listener as UnitySendMessage would.
		public static void Send(string method, string arg)
		{
			SendMessage(com.unity3d.player.UnityPlayer.currentActivity.listener, method, arg);
		}

		internal static string GetLocale()
		{
			if(Locale != null)
				return Locale;
			switch(Application.systemLanguage.ToString())
			{
			case "Korean":		return "ko_KR";
			case "Japanese":	return "ja_JP";
			case "Chinese":		return "zh_CN";
			default:			return "en_US";
			}
		}
	}
}
