// Stand-in for the iGUI asset: the player's input and the screen, as text (the host's entry).
//
// Show() lists the visible elements (enabled, with every element above enabled, objects active),
// one line each, two spaces of indent per level: type without "iGUI", object name, the label text
// in quotes when not empty, "= value" for text/number fields, sliders, drop-down lists and progress
// bars (value/max), "image=name" for images, "(passive)" on an element set passive itself. After an
// element's items come, one level deeper, what the engine drew of its object: the GUILayout labels
// and buttons of its OnGUI, and its position and rotation once something moved it.
// Popups come first, each from a line "[popup] ...": a popup is a visible iGUIWindow or iGUIPanel,
// or a direct item of a root with a layer above 0 (drawn over the screens; a layer set on an
// element inside a screen only orders it among its neighbours). The one drawn on top comes first:
// higher layer first, then later in tree order first (drawn later; a popup inside another is
// drawn after it). A popup's lines leave out the popups inside it; then come the roots' trees
// without their popups.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

namespace iGUI
{
	public static class iGUIInput
	{
		// A tap runs the element's onClick; only on a visible element with nothing passive or
		// ignoring clicks on it or above it. Returns whether an action ran.
		public static bool Tap(iGUIElement e)
		{
			if(e == null || !e.visible() || e.blocked(true))
				return false;
			return iGUIElement.run(e.onClick, e);
		}

		// Typed text replaces the value of a text field, text area (not read-only), number field,
		// slider or drop-down list (index), then the valueChangeAction runs.
		public static bool Type(iGUIElement e, string text)
		{
			if(e == null || !e.visible() || e.blocked(false))
				return false;
			float f;
			int i;
			if(e is iGUITextfield)
				((iGUITextfield)e).value = text;
			else if(e is iGUITextarea && !((iGUITextarea)e).readOnly)
				((iGUITextarea)e).value = text;
			else if(e is iGUINumberField && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
				((iGUINumberField)e).value = f;
			else if(e is iGUIIntHorizontalSlider && int.TryParse(text, out i))
				((iGUIIntHorizontalSlider)e).setValue(i);
			else if(e is iGUIDropDownList && int.TryParse(text, out i) && i >= 0)
				((iGUIDropDownList)e).selectedIndex = i;
			else
				return false;
			iGUIElement.run(e.valueChangeAction, e);
			return true;
		}

		// The Enter key on a visible element not passive: runs its enterKeyAction.
		public static bool Enter(iGUIElement e)
		{
			if(e == null || !e.visible() || e.blocked(false))
				return false;
			return iGUIElement.run(e.enterKeyAction, e);
		}

		public static string Show()
		{
			List<iGUIElement> roots = new List<iGUIElement>();
			iGUIRoot.all.RemoveAll(r => r == null);
			foreach(iGUIRoot r in iGUIRoot.all)
				if(r.visible())
					roots.Add(r);
			List<iGUIElement> popups = new List<iGUIElement>();
			foreach(iGUIElement r in roots)
				findPopups(r, popups);
			popups.Reverse();
			StringBuilder sb = new StringBuilder();
			foreach(iGUIElement p in popups.OrderByDescending(p => p.layer))
				write(sb, p, 0, "[popup] ");
			foreach(iGUIElement r in roots)
				write(sb, r, 0, "");
			return sb.ToString();
		}

		static bool isPopup(iGUIElement e)
		{
			if(e is iGUIRoot)
				return false;
			return e is iGUIWindow || e is iGUIPanel || (e.layer > 0 && e.parentElement() is iGUIRoot);
		}

		static List<iGUIElement> shown(iGUIElement e)
		{
			return e.childElements().Where(c => c.enabled && c.gameObject.activeInHierarchy).ToList();
		}

		static void findPopups(iGUIElement e, List<iGUIElement> popups)
		{
			foreach(iGUIElement c in shown(e))
			{
				if(isPopup(c))
					popups.Add(c);
				findPopups(c, popups);
			}
		}

		static void write(StringBuilder sb, iGUIElement e, int depth, string mark)
		{
			sb.Append(' ', depth * 2).Append(mark).Append(line(e)).Append('\n');
			foreach(iGUIElement c in shown(e))
				if(!isPopup(c))
					write(sb, c, depth + 1, "");
			foreach(string l in EngineHost.Drawn(e.gameObject))
				sb.Append(' ', depth * 2 + 2).Append(l).Append('\n');
		}

		static string line(iGUIElement e)
		{
			string type = e.GetType().Name;
			if(type.StartsWith("iGUI"))
				type = type.Substring(4);
			string s = type + " " + e.name;
			if(e.label != null && !string.IsNullOrEmpty(e.label.text))
				s += " " + quote(e.label.text);
			if(e is iGUITextfield)
				s += " = " + quote(((iGUITextfield)e).value);
			else if(e is iGUITextarea)
				s += " = " + quote(((iGUITextarea)e).value);
			else if(e is iGUINumberField)
				s += " = " + num(((iGUINumberField)e).value);
			else if(e is iGUIProgressBar)
				s += " = " + num(((iGUIProgressBar)e).value) + "/" + num(((iGUIProgressBar)e).max);
			else if(e is iGUIIntHorizontalSlider)
			{
				iGUIIntHorizontalSlider sl = (iGUIIntHorizontalSlider)e;
				s += " = " + sl.value + " (" + sl.min + ".." + sl.max + ")";
			}
			else if(e is iGUIDropDownList)
				s += " = " + ((iGUIDropDownList)e).selectedIndex;
			else if(e is iGUIImage && ((iGUIImage)e).image != null)
				s += " image=" + ((iGUIImage)e).image.name;
			if(e.passive)
				s += " (passive)";
			return s;
		}

		static string quote(string t)
		{
			return "\"" + (t ?? "").Replace("\r", "").Replace("\n", "\\n") + "\"";
		}

		static string num(float f)
		{
			return f.ToString(CultureInfo.InvariantCulture);
		}
	}
}
