// Stand-in for the Unity engine: GameObject, a named node of the scene tree holding components,
// with Unity's active/activeInHierarchy rules, Find and SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		bool activeSelf = true;
		GameObject parentObject;
		readonly List<GameObject> childList = new List<GameObject>();
		readonly List<Component> componentList = new List<Component>();
		internal bool keepOnLoad;
		internal Transform place;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			Engine.roots.Add(this);
		}

		public GameObject parent { get { return parentObject; } }

		public List<GameObject> children { get { return childList; } }

		public List<Component> components { get { return componentList; } }

		/// <summary>Moves this object under p (null: a root), at the end of p's children.</summary>
		public void SetParent(GameObject p)
		{
			if (destroyed || (object)p == (object)parentObject)
				return;
			for (GameObject g = p; (object)g != null; g = g.parentObject)
				if ((object)g == (object)this)
					throw new ArgumentException("SetParent: " + name + " cannot go under its own child");
			if ((object)parentObject != null)
				parentObject.childList.Remove(this);
			else
				Engine.roots.Remove(this);
			parentObject = p;
			if ((object)p != null)
				p.childList.Add(this);
			else
				Engine.roots.Add(this);
			Engine.Sync(this);
		}

		/// <summary>The object's own flag; setting it works as Unity's SetActive.</summary>
		public bool active
		{
			get { return activeSelf; }
			set
			{
				activeSelf = value;
				Engine.Sync(this);
			}
		}

		public bool activeInHierarchy
		{
			get
			{
				for (GameObject g = this; (object)g != null; g = g.parentObject)
					if (!g.activeSelf || g.destroyed)
						return false;
				return true;
			}
		}

		public void SetActiveRecursively(bool state)
		{
			SetFlagTree(state);
			Engine.Sync(this);
		}

		void SetFlagTree(bool state)
		{
			activeSelf = state;
			foreach (GameObject c in childList)
				c.SetFlagTree(state);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			GameObject outer = Engine.constructing;
			Engine.constructing = this;
			Component c;
			try
			{
				c = (Component)Activator.CreateInstance(type, true);
			}
			finally
			{
				Engine.constructing = outer;
			}
			c.owner = this;
			componentList.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null)
			{
				Engine.behaviours.Add(mb);
				// While Engine.loading is above zero the behaviour is only queued in Engine.loaded
				// and not awoken here, whereas Unity runs Awake inside AddComponent on an active
				// object.
				if (Engine.loading > 0)
				{
					mb.pendingLoad = true;
					Engine.loaded.Add(mb);
				}
				else
				{
					Engine.TryAwake(mb);
					Engine.Refresh(mb);
				}
			}
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in componentList)
				if (c is T)
					return (T)(object)c;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in componentList)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in componentList)
				if (c is T)
					found.Add((T)(object)c);
			return found.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>(false);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		/// <summary>Self first, then depth first in child order; inactive objects only when asked.</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			Collect(found, includeInactive);
			return found.ToArray();
		}

		void Collect<T>(List<T> found, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
				return;
			foreach (Component c in componentList)
				if (c is T)
					found.Add((T)(object)c);
			foreach (GameObject g in childList)
				g.Collect(found, includeInactive);
		}

		public void SendMessage(string methodName)
		{
			Engine.Send(this, methodName, null, false);
		}

		public void SendMessage(string methodName, object value)
		{
			Engine.Send(this, methodName, value, true);
		}

		public void SendMessageUpwards(string methodName)
		{
			for (GameObject g = this; (object)g != null; g = g.parentObject)
				Engine.Send(g, methodName, null, false);
		}

		public void SendMessageUpwards(string methodName, object value)
		{
			for (GameObject g = this; (object)g != null; g = g.parentObject)
				Engine.Send(g, methodName, value, true);
		}

		/// <summary>First object with the name that is active in the hierarchy, roots in order, depth first.</summary>
		public static GameObject Find(string name)
		{
			// Only whole names are compared, so unlike Unity's Find a name with a slash is not
			// followed as a path down the hierarchy; it matches only an object whose own name
			// holds that slash.
			foreach (GameObject root in Engine.roots.ToArray())
			{
				GameObject hit = root.FindActive(name);
				if ((object)hit != null)
					return hit;
			}
			return null;
		}

		GameObject FindActive(string wanted)
		{
			if (!activeSelf || destroyed)
				return null;
			if (name == wanted)
				return this;
			foreach (GameObject c in childList)
			{
				GameObject hit = c.FindActive(wanted);
				if ((object)hit != null)
					return hit;
			}
			return null;
		}

		internal void DestroyTree()
		{
			foreach (GameObject c in childList.ToArray())
				c.DestroyTree();
			foreach (Component c in componentList.ToArray())
				c.DestroyComponent();
			destroyed = true;
			if ((object)parentObject != null)
				parentObject.childList.Remove(this);
			else
				Engine.roots.Remove(this);
		}

		internal void RemoveComponent(Component c)
		{
			componentList.Remove(c);
		}
	}
}
