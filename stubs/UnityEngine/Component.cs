// Stand-in for the Unity engine: Component, Transform, Behaviour and MonoBehaviour (the parts of a
// GameObject, its place, their enabled flag, messages and coroutines).
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject owner;

		public Component()
		{
			owner = Engine.constructing;
		}

		public GameObject gameObject { get { return owner; } }

		/// <summary>A component's name is its GameObject's name.</summary>
		public override string name
		{
			get { return (object)owner != null ? owner.name : base.name; }
			set
			{
				if ((object)owner != null)
					owner.name = value;
				else
					base.name = value;
			}
		}

		/// <summary>Made when first asked for: an object that has none was never moved.</summary>
		public Transform transform
		{
			get
			{
				if ((object)owner.place == null)
					owner.place = new Transform { owner = owner };
				return owner.place;
			}
		}

		public T GetComponent<T>()
		{
			return owner.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return owner.GetComponent(type);
		}

		public T GetComponentInChildren<T>()
		{
			return owner.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return owner.GetComponentsInChildren<T>();
		}

		public void SendMessage(string methodName)
		{
			if (!destroyed)
				owner.SendMessage(methodName);
		}

		public void SendMessage(string methodName, object value)
		{
			if (!destroyed)
				owner.SendMessage(methodName, value);
		}

		public void SendMessageUpwards(string methodName)
		{
			if (!destroyed)
				owner.SendMessageUpwards(methodName);
		}

		internal void DestroyComponent()
		{
			if (destroyed)
				return;
			destroyed = true;
			MonoBehaviour mb = this as MonoBehaviour;
			if ((object)mb != null)
			{
				Engine.Refresh(mb);
				Engine.StopAll(mb);
				Engine.behaviours.Remove(mb);
			}
			if ((object)owner != null)
				owner.RemoveComponent(this);
		}
	}

	/// <summary>The object's place. There are no parents' spaces here: both are the object's own.</summary>
	public class Transform : Component
	{
		public Vector3 position;
		public Vector3 eulerAngles;	// degrees
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				isEnabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if ((object)mb != null && (object)gameObject != null)
					Engine.Refresh(mb);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;		// Awake has run
		internal bool live;		// OnEnable sent and no OnDisable since
		internal bool started;		// Start has run
		internal bool pendingLoad;	// added inside a loading bracket, Awake waits for its end

		/// <summary>Runs the named method of this behaviour (returning IEnumerator) as a coroutine.</summary>
		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = Engine.Lookup(GetType(), methodName, 0);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.Log("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine;
			try
			{
				routine = (IEnumerator)m.Invoke(this, null);
			}
			catch (Exception e)
			{
				Engine.Report(e);
				return null;
			}
			return Engine.StartRoutine(this, routine, methodName);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartRoutine(this, routine, null);
		}

		/// <summary>Stops this behaviour's coroutines that were started by this method name.</summary>
		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in Engine.coroutines.ToArray())
				if ((object)c.owner == (object)this && c.method == methodName)
					c.Stop();
		}
	}
}
