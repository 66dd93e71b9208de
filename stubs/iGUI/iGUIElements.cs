// Stand-in for the iGUI asset: the element types (buttons, labels, images, text and number fields,
// progress bar, slider, drop-down list, and the types the scenes only declare).
using UnityEngine;

namespace iGUI
{
	public class iGUIButton : iGUIElement
	{
	}

	public class iGUILabel : iGUIElement
	{
	}

	public class iGUIImage : iGUIElement
	{
		public Texture image;
		public ScaleMode scaleMode = ScaleMode.StretchToFill;
	}

	public class iGUITextarea : iGUIElement
	{
		public string value = "";
		public float labelWidth;
		public bool readOnly;
		public GUIStyle labelStyle = new GUIStyle();
	}

	public class iGUITextfield : iGUIElement
	{
		public string value = "";
		public float labelWidth;
	}

	public class iGUIPasswordField : iGUIElement
	{
	}

	public class iGUIProgressBar : iGUIElement
	{
		public float value;
		public float max = 1f;
		public GUIStyle fillStyle = new GUIStyle();
		public GUIStyle emptyStyle = new GUIStyle();
	}

	// value is kept within minValue..maxValue when it is set.
	public class iGUINumberField : iGUIElement
	{
		public float minValue = float.MinValue;
		public float maxValue = float.MaxValue;
		float current;

		public float value
		{
			get { return current; }
			set
			{
				float v = value;
				if(v > maxValue)
					v = maxValue;
				if(v < minValue)
					v = minValue;
				current = v;
			}
		}
	}

	public class iGUIIntHorizontalSlider : iGUIElement
	{
		public int min;
		public int max = 100;
		public GUIStyle thumbStyle = new GUIStyle();
		public GUIStyle tipStyle = new GUIStyle();
		int current;

		public int value
		{
			get { return current; }
		}

		// Kept within min..max.
		public void setValue(int v)
		{
			if(v > max)
				v = max;
			if(v < min)
				v = min;
			current = v;
		}
	}

	public class iGUIDropDownList : iGUIElement
	{
		public int selectedIndex;

		public void removeAll()
		{
			selectedIndex = 0;
		}
	}

	public class iGUILoadingIndicator : iGUIElement
	{
	}

	public class iGUISwitch : iGUIElement
	{
	}

	public class iGUICheckboxGroup : iGUIElement
	{
	}
}
