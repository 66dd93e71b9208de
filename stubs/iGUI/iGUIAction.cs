// Stand-in for the iGUI asset: iGUIAction, the behaviour an element runs for its events.
using UnityEngine;

namespace iGUI
{
	public class iGUIAction : MonoBehaviour
	{
		// Once, when the element holding the action is initialised (before its initAction runs).
		public virtual void init(iGUIElement caller)
		{
		}

		// The event: caller is the element it happened on.
		public virtual void act(iGUIElement caller)
		{
		}
	}
}
