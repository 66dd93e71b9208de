// Stand-in for the iGUI asset: the containers (iGUIContainer, iGUIRoot, iGUIPanel, iGUIWindow,
// iGUIScrollView, iGUICustomContainer and the container types the scenes only declare).
// A container's items are the elements on its child objects.
using System.Collections.Generic;
using UnityEngine;

namespace iGUI
{
	public class iGUIContainer : iGUIElement
	{
		public RectOffset padding = new RectOffset();

		public int itemCount
		{
			get { return childElements().Count; }
		}

		public T addElement<T>() where T : iGUIElement
		{
			return addElement<T>(typeof(T).Name);
		}

		// Makes a child object with a T on it (Awake etc. run at once), laid out in this container.
		// Its initAction runs at once when the root has already started (see iGUIElement.cs).
		public T addElement<T>(string name) where T : iGUIElement
		{
			GameObject g = new GameObject(name);
			g.SetParent(gameObject);
			T e = g.AddComponent<T>();
			e.refreshRect();
			iGUIRoot r = e.root();
			if(r == null || r.started)
				e.initOnce();
			return e;
		}

		// The items are gone at once (itemCount, Show, Tap); their objects are destroyed.
		public void removeAll()
		{
			foreach(iGUIElement e in childElements())
			{
				e.removed = true;
				Object.Destroy(e.gameObject);
			}
		}
	}

	public class iGUIRoot : iGUIContainer
	{
		internal static List<iGUIRoot> all = new List<iGUIRoot>();
		internal bool started;

		protected void Awake()
		{
			all.RemoveAll(r => r == null);
			if(!all.Contains(this))
				all.Add(this);
		}

		// Lays out the tree, then inits every element once, in tree order.
		protected void Start()
		{
			started = true;
			refreshRect();
			initTree(gameObject);
		}

		static void initTree(GameObject g)
		{
			iGUICustomContainer cc = g.GetComponent<iGUICustomContainer>();
			foreach(iGUIElement e in g.GetComponents<iGUIElement>())
				e.initOnce();
			if(cc != null)
				cc.initItems(true);
			foreach(GameObject c in g.children.ToArray())
				initTree(c);
			if(cc != null)
				cc.initItems(false);
		}

		// A frame: the hides set off before it have completed.
		protected void Update()
		{
			if(iGUIElement.hiding.Count == 0)
				return;
			iGUIElement[] done = iGUIElement.hiding.ToArray();
			iGUIElement.hiding.Clear();
			foreach(iGUIElement e in done)
				if(e != null)
					run(e.completeAction, e);
		}

		// Drawing is text (iGUIInput.Show); custom containers still get their draw hooks.
		protected void OnGUI()
		{
			if(visible())
				draw(this);
		}

		static void draw(iGUIElement e)
		{
			iGUICustomContainer cc = e as iGUICustomContainer;
			if(cc != null)
				cc.drawItems(true);
			foreach(iGUIElement c in e.childElements())
				if(c.enabled && c.gameObject.activeInHierarchy)
					draw(c);
			if(cc != null)
				cc.drawItems(false);
		}
	}

	public class iGUIPanel : iGUIContainer
	{
	}

	public class iGUIWindow : iGUIContainer
	{
	}

	public class iGUIScrollView : iGUIContainer
	{
		public float areaHeight = 1f;
		public Vector2 scrollPosition = new Vector2(0f, 0f);
		public bool isLocked;
	}

	public class iGUITabPanel : iGUIContainer
	{
	}

	public class iGUISlidePanel : iGUIContainer
	{
	}

	// Base of the game's own containers: onCreate when the component is made, the init hooks around
	// the root's init of its items, the draw hooks around each frame's drawing of its items.
	public class iGUICustomContainer : iGUIContainer
	{
		protected void Awake()
		{
			onCreate();
		}

		public virtual void onCreate()
		{
		}

		protected virtual void beforeInitItems()
		{
		}

		protected virtual void afterInitItems()
		{
		}

		protected virtual void beforeDrawItems()
		{
		}

		protected virtual void afterDrawItems()
		{
		}

		internal void initItems(bool before)
		{
			if(before)
				beforeInitItems();
			else
				afterInitItems();
		}

		internal void drawItems(bool before)
		{
			if(before)
				beforeDrawItems();
			else
				afterDrawItems();
		}
	}
}
