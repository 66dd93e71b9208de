// Stand-in for the iGUI asset: iGUIElement, the base of every element, with its actions.
//
// The host wires the actions the asset's inspector held; iGUI runs them (act(element)):
// - initAction: once per element. When the iGUIRoot starts (its Start), for every element under it in
//   tree order (depth first, child order), enabled or not, active or not; elements made later by
//   addElement get it at once when made (after their root started; before that the root's Start does
//   it). The callers need this: popups and banners (MsgPopup, ResourceBuyPopup, APChargePopup,
//   BattleNotify ...) are disabled elements whose OnInit sets the fields Open() uses, so it must run
//   before anyone opens them; screens get OnInit from StateChange instead, so they carry no initAction.
//   Before it, init(element) runs on each action the element holds.
// - enableAction: when setEnabled turns the element from disabled to enabled (DeleteConfirm clears
//   its field on each opening).
// - completeAction: the banners (BattleNotify, ScheduleNotify) hide themselves with setEnabled(false)
//   after their display time or a click and wait for OnComplete to pull the next message; it must
//   come after the hide (running it while shown would drop the message on screen). So it runs once
//   the hide has finished: on the next frame (the next iGUIRoot Update) after setEnabled turned the
//   element from enabled to disabled. The asset's own animations are not modelled.
// - valueChangeAction: after iGUIInput.Type changed a field's value; enterKeyAction: iGUIInput.Enter.
// - onClick: iGUIInput.Tap.
// An exception thrown by an action is written as Unity's console would ("Exception: ...") and the
// caller goes on.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

namespace iGUI
{
	public class iGUIElement : MonoBehaviour
	{
		public GUIStyle style = new GUIStyle();
		public GUIContent label = new GUIContent("");
		public Rect positionAndSize = new Rect(0f, 0f, 1f, 1f);
		public Rect rect = new Rect();
		public Color labelColor = new Color(1f, 1f, 1f);
		public Color backgroundColor = new Color(1f, 1f, 1f);
		public int layer;
		public float opacity = 1f;
		public bool passive;
		public bool ignoreClicks;
		public iGUIAction onClick;

		// Stand-in fields: what the asset's inspector held, wired by the host.
		public iGUIAction initAction;
		public iGUIAction enableAction;
		public iGUIAction completeAction;
		public iGUIAction valueChangeAction;
		public iGUIAction enterKeyAction;

		internal bool initDone;
		internal bool removed;
		internal float rotation;

		// Elements whose hide has to complete; the next iGUIRoot Update runs their completeAction.
		internal static List<iGUIElement> hiding = new List<iGUIElement>();

		public void setEnabled(bool value)
		{
			if(enabled == value)
				return;
			enabled = value;
			if(value)
				run(enableAction, this);
			else if(completeAction != null)
				hiding.Add(this);
		}

		public void setPositionAndSize(Rect r)
		{
			positionAndSize = r;
			refreshRect();
		}

		public void setPosition(Vector2 p)
		{
			positionAndSize.x = p.x;
			positionAndSize.y = p.y;
			refreshRect();
		}

		public void setRotation(float angle)
		{
			rotation = angle;
		}

		// rect is positionAndSize made absolute: values up to 1 are fractions of the parent's rect
		// (x, y place the element in the space the parent leaves), larger values are pixels.
		public void refreshRect()
		{
			iGUIElement p = parentElement();
			Rect pr = p != null ? p.rect : new Rect(0f, 0f, Screen.width, Screen.height);
			Rect ps = positionAndSize;
			float w = ps.width <= 1f ? ps.width * pr.width : ps.width;
			float h = ps.height <= 1f ? ps.height * pr.height : ps.height;
			float x = ps.x <= 1f ? (pr.width - w) * ps.x : ps.x;
			float y = ps.y <= 1f ? (pr.height - h) * ps.y : ps.y;
			rect = new Rect(pr.x + x, pr.y + y, w, h);
			foreach(iGUIElement c in childElements())
				c.refreshRect();
		}

		public static GUIStyle getCopyStyle(string styleName, string skinName)
		{
			return new GUIStyle();
		}

		internal iGUIElement parentElement()
		{
			for(GameObject g = gameObject.parent; g != null; g = g.parent)
			{
				iGUIElement e = g.GetComponent<iGUIElement>();
				if(e != null)
					return e;
			}
			return null;
		}

		// The nearest elements below this one (through plain objects), not removed, in child order.
		internal List<iGUIElement> childElements()
		{
			List<iGUIElement> list = new List<iGUIElement>();
			collect(gameObject, list);
			return list;
		}

		static void collect(GameObject g, List<iGUIElement> list)
		{
			foreach(GameObject c in g.children.ToArray())
			{
				iGUIElement e = c.GetComponent<iGUIElement>();
				if(e == null)
					collect(c, list);
				else if(!e.removed)
					list.Add(e);
			}
		}

		internal iGUIRoot root()
		{
			for(GameObject g = gameObject; g != null; g = g.parent)
			{
				iGUIRoot r = g.GetComponent<iGUIRoot>();
				if(r != null)
					return r;
			}
			return null;
		}

		// Visible: this element and every element above it enabled, and its object active.
		internal bool visible()
		{
			if(removed || !gameObject.activeInHierarchy)
				return false;
			for(iGUIElement e = this; e != null; e = e.parentElement())
				if(!e.enabled || e.removed)
					return false;
			return true;
		}

		internal bool blocked(bool clicks)
		{
			for(iGUIElement e = this; e != null; e = e.parentElement())
				if(e.passive || (clicks && e.ignoreClicks))
					return true;
			return false;
		}

		internal void initOnce()
		{
			if(initDone)
				return;
			initDone = true;
			List<iGUIAction> seen = new List<iGUIAction>();
			foreach(iGUIAction a in new iGUIAction[] { onClick, initAction, enableAction, completeAction, valueChangeAction, enterKeyAction })
			{
				if(a == null || seen.Contains(a))
					continue;
				seen.Add(a);
				try
				{
					a.init(this);
				}
				catch(Exception ex)
				{
					log(ex);
				}
			}
			run(initAction, this);
		}

		// Runs an action on the caller; false when there is none.
		internal static bool run(iGUIAction a, iGUIElement caller)
		{
			if(a == null)
				return false;
			try
			{
				a.act(caller);
			}
			catch(Exception ex)
			{
				log(ex);
			}
			return true;
		}

		// As the engine's console line: the first frame outside the engine and the runtime.
		internal static void log(Exception ex)
		{
			string at = "";
			foreach(StackFrame f in new StackTrace(ex).GetFrames())
			{
				Type t = f.GetMethod() != null ? f.GetMethod().DeclaringType : null;
				if(t != null && t.Assembly != typeof(MonoBehaviour).Assembly && t.Assembly != typeof(object).Assembly)
				{
					at = " at " + t.FullName + "." + f.GetMethod().Name + "()";
					break;
				}
			}
			string msg = (ex.Message ?? "").Replace("\r", " ").Replace("\n", " ");
			UnityEngine.Debug.Log("Exception: " + ex.GetType().Name + ": " + msg + at);
		}
	}
}
