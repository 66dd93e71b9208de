/*
 * Maps a 320 by 480 design space onto the screen with one uniform scale, the smaller of the width
 * and height ratios, centred horizontally and pinned to the bottom edge. Scale, x, width and
 * height are computed on first use and cached in statics, where a zero value counts as not yet
 * computed; y is recomputed on each call. The scaling overloads turn fractional rects into screen
 * pixels, and the control overloads write the result back and refresh the control's rect.
 */
using UnityEngine;
using iGUI;
using System;

public class LScr
{
	
	private static readonly float basew = 320.0f;
	private static readonly float baseh = 480.0f;
	private static float Width = 0, Height = 0;
	private static float scale = 0, baseX = 0, baseY = 0;

	public static float Scale()
	{
		if ( scale != 0 ) return scale;
				
		// Example: on 640 by 1136, scalew is 2 and scaleh about 2.37, so scale is 2, width 640,
		// height 960, x 0 and y 1136 - 960 = 176.
		float scalew = (float)Screen.width / basew;
		float scaleh = (float)Screen.height / baseh;

		scale = Math.Min( scalew, scaleh );
		return scale;
	}
	public static float x()
	{
		if ( baseX != 0 ) return baseX;
		
		Scale();
		baseX = (Screen.width-basew*scale)/2;
		return baseX;
	}
	
	public static float x(float v)
	{
		return x() + Get(v);
	}
	
	public static float y()
	{
		// Any leftover vertical space goes above the design area, so the area sits on the bottom
		// edge.
		baseY = Screen.height - height();
		return baseY;
	}
	
	public static float y(float v)
	{
		return y() + Get(v);		
	}
	
	public static float Get( float val )
	{
		Scale();
		return val * scale;
	}
	
	/// <summary>
	/// Scales every field of a design-space rect, e.g. (0, 40, 320, 40) at scale 2 gives (0, 80,
	/// 640, 80).
	/// </summary>
	public static Rect Get( Rect rt )
	{
		Scale();
		Rect r = rt;

		r.x *= scale;
		r.y *= scale;
		r.width *= scale;
		r.height *= scale;
		
		return r;
	}
	
	public static Rect Get()
	{
		Scale();
		Rect r = new Rect();
		
		r.x = x();
		r.y = y();
		r.width = width();
		r.height = height();
		return r;
	}
	
	public static float width()
	{
		if ( Width != 0 ) return Width;
		Scale();
		Width = basew*scale;
		return Width;
	}
	
	public static float height()
	{
		if ( Height != 0 ) return Height;
		Scale();
		Height = baseh*scale;
		return Height;
	}
	
    public static void scaling( ref Rect rt )
	{
		Scale();
		Rect r = rt;

		// Width and height are fractions of the scaled design area; x and y are fractions of the
		// space left over, so 0 means the left or top edge. An x or y of exactly 1 puts the rect
		// at x() or y() rather than the far edge. Example at scale 2: width 0.5 gives 320 pixels,
		// and x 0.5 gives 0 + (640 - 320) * 0.5 = 160.
		r.width = rt.width*basew*scale;
		r.height = rt.height*baseh*scale;

		if ( rt.x == 1 )
		{
			r.x = x();
		}
		else
		{
			r.x = x() + ((width()-r.width) * rt.x);
		}

		if ( rt.y == 1 )
		{
			r.y = y();
		}
		else
		{
			r.y = y() + ((height()-r.height) * rt.y);
		}
		
		rt = r;
	}
	
    /// <summary>
    /// The parent rect is first scaled as a relative rect; the child size is a fraction of it, and
    /// x and y place the child within the parent's free space as scaling(ref Rect) does.
    /// </summary>
    public static void scaling( Rect parentRt, ref Rect rt )
	{
		Scale();

		scaling( ref parentRt );
		Rect r = rt;

		r.width = rt.width*parentRt.width;
		r.height = rt.height*parentRt.height;

		if ( rt.x == 1 )
		{
			r.x = x();
		}
		else
		{
			r.x = parentRt.x + ((parentRt.width-r.width) * rt.x);
		}

		if ( rt.y == 1 )
		{
			r.y = y();
		}
		else
		{
			r.y = parentRt.y + ((parentRt.height-r.height) * rt.y);
		}
		
		rt = r;
	}

	public static void scaling(ref iGUIButton e)
	{
		scaling(ref e.positionAndSize);
		e.refreshRect();
	}
	
	public static void scaling(ref iGUIContainer e)
	{
		scaling(ref e.positionAndSize);
		e.refreshRect();
	}
		
	public static void scaling(ref iGUIImage e)
	{
		scaling(ref e.positionAndSize);
		e.refreshRect();
	}
	
	public static void scaling(ref iGUIPanel e)
	{
		scaling(ref e.positionAndSize);
		e.refreshRect();
	}
	
	public static void scaling(ref iGUIWindow e)
	{
		scaling(ref e.positionAndSize);
		e.refreshRect();
	}
	
	public static void scaling( ref iGUIScrollView e )
	{        
		scaling( ref e.positionAndSize );
		e.refreshRect();
	}
	
	public static float GetModifiedHeight( ref iGUIContainer con, ref iGUIScrollView sv )
	{
		// Returns the scroll view's top in the container's units: the container height not covered
		// by the view, times the view's y fraction, plus the container's y. Example: container y
		// 100 and height 400, view height 0.5 and y 0.5 give 200 * 0.5 + 100 = 200.
		float freeSpace = con.positionAndSize.height - (con.positionAndSize.height * sv.positionAndSize.height);
		float pos = freeSpace * sv.positionAndSize.y;
		float conY = con.positionAndSize.y;
		
		return pos + conY;
	}
}
