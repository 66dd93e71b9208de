// Stand-in for the Unity engine: coroutines and what they yield (Coroutine, WaitForSeconds,
// WaitForEndOfFrame, AsyncOperation).
using System;
using System.Collections;

namespace UnityEngine
{
	/// <summary>A running coroutine; yielding it waits until it has finished.</summary>
	public sealed class Coroutine
	{
		internal readonly MonoBehaviour owner;
		internal readonly string method;
		readonly IEnumerator routine;
		internal bool done;
		object waitFor;
		int readyFrame;
		float readyTime;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			this.owner = owner;
			this.routine = routine;
			this.method = method;
		}

		internal void Stop()
		{
			done = true;
		}

		internal bool Ready(bool atEndOfFrame)
		{
			if (waitFor is WaitForEndOfFrame)
				return atEndOfFrame && Engine.frame >= readyFrame;
			if (atEndOfFrame || Engine.frame < readyFrame)
				return false;
			if (waitFor is WaitForSeconds)
				return Engine.time >= readyTime;
			if (waitFor is AsyncOperation)
				return ((AsyncOperation)waitFor).isDone;
			if (waitFor is Coroutine)
				return ((Coroutine)waitFor).done;
			return true;
		}

		/// <summary>Runs the routine to its next yield and notes what it waits for.</summary>
		internal void Resume()
		{
			if (done)
				return;
			if (owner.destroyed || !owner.gameObject.activeInHierarchy)
			{
				done = true;
				return;
			}
			bool more;
			try
			{
				more = routine.MoveNext();
			}
			catch (Exception e)
			{
				Engine.Report(e);
				more = false;
			}
			if (!more || done)
			{
				done = true;
				return;
			}
			object y = routine.Current;
			waitFor = y;
			readyFrame = Engine.frame + 1;
			if (y is WaitForSeconds)
				readyTime = Engine.time + ((WaitForSeconds)y).seconds;
			else if (y is WaitForEndOfFrame)
				readyFrame = Engine.endOfFrame ? Engine.frame + 1 : Engine.frame;
			else if (y is IEnumerator)
				waitFor = Engine.StartRoutine(owner, (IEnumerator)y, null);
		}
	}

	/// <summary>Waits the given seconds of game time.</summary>
	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	/// <summary>Waits until the current frame has been drawn.</summary>
	public sealed class WaitForEndOfFrame
	{
	}

	/// <summary>A level load in progress; yielding it waits until the level is built.</summary>
	public class AsyncOperation
	{
		internal bool isDone;
	}
}
