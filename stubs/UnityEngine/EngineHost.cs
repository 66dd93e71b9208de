// Stand-in for the Unity engine: the player loop (Awake/OnEnable/Start/Update/OnGUI, coroutines,
// level loads, exception logging) and EngineHost, the one entry a host uses to set up and step frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	/// <summary>What the host sets and calls: scene building, the loading bracket, frames, and device settings.</summary>
	public static class EngineHost
	{
		/// <summary>Builds the scene of the given name (Application.LoadLevelAsync asks for it).</summary>
		public static Action<string> SceneBuilder;
		public static int ScreenWidth = 640;
		public static int ScreenHeight = 960;
		public static SystemLanguage Language = SystemLanguage.English;
		/// <summary>Folder that Resources.Load reads text assets from.</summary>
		public static string ResourcesPath;
		/// <summary>PlayerPrefs file; null keeps the prefs in memory.</summary>
		public static string PrefsPath;
		/// <summary>Keys pressed this frame (Input.GetKeyDown); cleared after each Step.</summary>
		public static HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested;
		/// <summary>SystemInfo.deviceUniqueIdentifier.</summary>
		public static string DeviceId = Engine.MachineId();

		/// <summary>Opens a loading bracket: Awake/OnEnable of components added inside it wait for EndLoad.</summary>
		public static void BeginLoad()
		{
			Engine.loading++;
		}

		/// <summary>Closes the bracket: all Awakes of the components added during it, then their OnEnables.</summary>
		public static void EndLoad()
		{
			if (Engine.loading == 0 || --Engine.loading > 0)
				return;
			MonoBehaviour[] added = Engine.loaded.ToArray();
			Engine.loaded.Clear();
			foreach (MonoBehaviour mb in added)
				mb.pendingLoad = false;
			foreach (MonoBehaviour mb in added)
				Engine.TryAwake(mb);
			foreach (MonoBehaviour mb in added)
				Engine.Refresh(mb);
		}

		/// <summary>
		/// One frame: pending level loads, Start for the not yet started, Update, coroutines, OnGUI,
		/// then coroutines waiting for the end of the frame.
		/// </summary>
		public static void Step(float deltaTime)
		{
			Engine.frame++;
			Engine.deltaTime = deltaTime;
			Engine.time += deltaTime;

			Engine.LoadPendingLevels();

			foreach (MonoBehaviour mb in Engine.behaviours.ToArray())
			{
				if (!mb.live || mb.started)
					continue;
				mb.started = true;
				IEnumerator routine = Engine.Call(mb, "Start") as IEnumerator;
				if (routine != null && mb.live)
					Engine.StartRoutine(mb, routine, "Start");
			}
			foreach (MonoBehaviour mb in Engine.behaviours.ToArray())
				if (mb.live && mb.started)
					Engine.Call(mb, "Update");

			Engine.StepCoroutines(false);

			Engine.drawn.Clear();
			foreach (MonoBehaviour mb in Engine.behaviours.ToArray())
				if (mb.live && mb.started)
				{
					Engine.drawing = mb.gameObject;
					Engine.Call(mb, "OnGUI");
				}
			Engine.drawing = null;
			Engine.click = null;

			Engine.endOfFrame = true;
			try
			{
				Engine.StepCoroutines(true);
			}
			finally
			{
				Engine.endOfFrame = false;
			}
			if (KeysDown != null)
				KeysDown.Clear();
		}

		/// <summary>
		/// What the engine draws of the object besides iGUI: the GUILayout items its OnGUI drew in the
		/// last frame, then its place once it has a Transform (only what moves it makes one).
		/// </summary>
		public static List<string> Drawn(GameObject go)
		{
			List<string> lines = new List<string>();
			List<string> items;
			if (Engine.drawn.TryGetValue(go, out items))
				lines.AddRange(items);
			if ((object)go.place != null)
				lines.Add("Transform position=" + go.place.position + " rotation=" + go.place.eulerAngles);
			return lines;
		}

		/// <summary>A tap on a GUILayout button drawn in the last frame: its Button returns true on the next OnGUI. Returns whether one was drawn.</summary>
		public static bool Click(string text)
		{
			foreach (List<string> items in Engine.drawn.Values)
				if (items.Contains(Engine.Item("Button", text)))
				{
					Engine.click = text;
					return true;
				}
			return false;
		}
	}

	/// <summary>The engine's own state: the object and behaviour registries, the coroutines, time.</summary>
	internal static class Engine
	{
		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<MonoBehaviour> loaded = new List<MonoBehaviour>();
		internal static readonly List<KeyValuePair<string, AsyncOperation>> levels = new List<KeyValuePair<string, AsyncOperation>>();
		internal static GameObject constructing;
		internal static int loading;
		internal static int frame;
		internal static float time;
		internal static float deltaTime;
		internal static bool endOfFrame;
		internal static readonly Stopwatch clock = Stopwatch.StartNew();
		// GUILayout: the items each object drew in the last frame, the object whose OnGUI runs, and the button text tapped since.
		internal static readonly Dictionary<GameObject, List<string>> drawn = new Dictionary<GameObject, List<string>>();
		internal static GameObject drawing;
		internal static string click;

		static readonly Dictionary<string, MethodInfo[]> methods = new Dictionary<string, MethodInfo[]>();

		internal static string Item(string kind, string text)
		{
			return "GUILayout." + kind + " \"" + (text ?? "").Replace("\r", "").Replace("\n", "\\n") + "\"";
		}

		/// <summary>A GUILayout item drawn by the object whose OnGUI runs.</summary>
		internal static void Draw(string kind, string text)
		{
			List<string> items;
			if ((object)drawing == null)
				return;
			if (!drawn.TryGetValue(drawing, out items))
				drawn[drawing] = items = new List<string>();
			items.Add(Item(kind, text));
		}

		/// <summary>Awake once, when the object is first active in the hierarchy (not inside a loading bracket).</summary>
		internal static void TryAwake(MonoBehaviour mb)
		{
			if (mb.awoken || mb.pendingLoad || mb.destroyed || !mb.gameObject.activeInHierarchy)
				return;
			mb.awoken = true;
			Call(mb, "Awake");
		}

		/// <summary>Sends OnEnable/OnDisable when the behaviour's enabled-and-active state changed.</summary>
		internal static void Refresh(MonoBehaviour mb)
		{
			bool should = !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy;
			if (should == mb.live)
				return;
			mb.live = should;
			Call(mb, should ? "OnEnable" : "OnDisable");
		}

		/// <summary>After an activation change in the tree under go: Awake, OnEnable/OnDisable, coroutines stopped.</summary>
		internal static void Sync(GameObject go)
		{
			if (go.destroyed)
				return;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb == null || mb.destroyed)
					continue;
				TryAwake(mb);
				Refresh(mb);
				if (!go.activeInHierarchy)
					StopAll(mb);
			}
			foreach (GameObject child in go.children.ToArray())
				Sync(child);
		}

		internal static void LoadPendingLevels()
		{
			if (levels.Count == 0)
				return;
			KeyValuePair<string, AsyncOperation>[] due = levels.ToArray();
			levels.Clear();
			foreach (KeyValuePair<string, AsyncOperation> level in due)
			{
				foreach (GameObject root in roots.ToArray())
					if (!root.keepOnLoad)
						Object.Destroy(root);
				EngineHost.BeginLoad();
				try
				{
					if (EngineHost.SceneBuilder != null)
						EngineHost.SceneBuilder(level.Key);
				}
				catch (Exception e)
				{
					Report(e);
				}
				finally
				{
					EngineHost.EndLoad();
				}
				level.Value.isDone = true;
			}
		}

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (routine == null || owner.destroyed)
				return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.Log("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(owner, routine, method);
			coroutines.Add(co);
			co.Resume();
			return co;
		}

		internal static void StepCoroutines(bool atEndOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (!co.done && co.Ready(atEndOfFrame))
					co.Resume();
			coroutines.RemoveAll(co => co.done);
		}

		internal static void StopAll(MonoBehaviour mb)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if ((object)co.owner == (object)mb)
					co.Stop();
		}

		/// <summary>Unity's SendMessage on one object: every MonoBehaviour, even disabled ones; nothing on inactive objects.</summary>
		internal static void Send(GameObject go, string name, object value, bool hasValue)
		{
			if ((object)go == null || go.destroyed || !go.activeInHierarchy)
				return;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb == null || mb.destroyed)
					continue;
				MethodInfo m = null;
				if (hasValue)
					m = Lookup(mb.GetType(), name, 1, value);
				if (m == null)
					m = Lookup(mb.GetType(), name, 0);
				if (m == null && !hasValue)
					m = Lookup(mb.GetType(), name, 1, null);
				if (m == null)
					continue;
				Invoke(mb, m, m.GetParameters().Length == 1 ? new object[] { Argument(m, value) } : null);
			}
		}

		static object Argument(MethodInfo m, object value)
		{
			Type t = m.GetParameters()[0].ParameterType;
			if (value == null && t.IsValueType)
				return Activator.CreateInstance(t);
			return value;
		}

		/// <summary>Calls an engine message (no parameters) if the behaviour has it; returns what it returned.</summary>
		internal static object Call(MonoBehaviour mb, string name)
		{
			MethodInfo m = Lookup(mb.GetType(), name, 0);
			return m == null ? null : Invoke(mb, m, null);
		}

		static object Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(mb, args);
			}
			catch (Exception e)
			{
				Report(e);
				return null;
			}
		}

		/// <summary>The instance method of that name and parameter count, public or not, most derived first.</summary>
		internal static MethodInfo Lookup(Type type, string name, int parameterCount)
		{
			foreach (MethodInfo m in Candidates(type, name))
				if (m.GetParameters().Length == parameterCount)
					return m;
			return null;
		}

		static MethodInfo Lookup(Type type, string name, int parameterCount, object value)
		{
			foreach (MethodInfo m in Candidates(type, name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length != parameterCount)
					continue;
				Type t = ps[0].ParameterType;
				if (value == null ? !t.IsValueType || Nullable.GetUnderlyingType(t) != null : t.IsInstanceOfType(value))
					return m;
			}
			return null;
		}

		static MethodInfo[] Candidates(Type type, string name)
		{
			string key = type.AssemblyQualifiedName + ":" + name;
			MethodInfo[] found;
			lock (methods)
			{
				if (methods.TryGetValue(key, out found))
					return found;
			}
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
						list.Add(m);
			found = list.ToArray();
			lock (methods)
				methods[key] = found;
			return found;
		}

		/// <summary>Prints an exception from game code as Unity's console would, on one line.</summary>
		internal static void Report(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null)
				e = e.InnerException;
			string message = (e.Message ?? "").Replace("\r", " ").Replace("\n", " ");
			string where = TopFrame(e);
			Console.WriteLine("Exception: " + e.GetType().Name + ": " + message + (where != null ? " at " + where : ""));
		}

		static string TopFrame(Exception e)
		{
			StackFrame[] frames = new StackTrace(e, true).GetFrames();
			if (frames == null || frames.Length == 0)
				return null;
			StackFrame pick = frames[0];
			foreach (StackFrame f in frames)
			{
				MethodBase m = f.GetMethod();
				Assembly a = m != null && m.DeclaringType != null ? m.DeclaringType.Assembly : null;
				if (a != null && a != typeof(Engine).Assembly && a != typeof(object).Assembly)
				{
					pick = f;
					break;
				}
			}
			MethodBase method = pick.GetMethod();
			if (method == null)
				return null;
			Type type = method.DeclaringType;
			string methodName = method.Name;
			// An iterator's MoveNext is shown as the method that wrote it (Outer.Method).
			if (type != null && type.Name.StartsWith("<") && type.DeclaringType != null)
			{
				int close = type.Name.IndexOf('>');
				methodName = close > 1 ? type.Name.Substring(1, close - 1) : methodName;
				type = type.DeclaringType;
			}
			string text = (type != null ? type.FullName + "." : "") + methodName + "()";
			string file = pick.GetFileName();
			if (file != null)
				text += " (at " + System.IO.Path.GetFileName(file) + ":" + pick.GetFileLineNumber() + ")";
			return text;
		}

		internal static string MachineId()
		{
			byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName));
			return Convert.ToHexString(hash).ToLowerInvariant();
		}
	}
}
