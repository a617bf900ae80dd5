// Part of a plain stand-in of the Unity engine: coroutines and the yield instructions they wait on.
using System;
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	// Runs to its first yield when started; then resumed by the frame loop: null or any other value next
	// frame, WaitForSeconds by Time.time, WaitForEndOfFrame after the OnGUI passes, a Coroutine when it
	// ends, a WWW when it is done. It stops with an exception, StopAllCoroutines, or when its object
	// is destroyed or deactivated.
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		object wait;
		float until;
		int frame;
		Coroutine waiter;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			Engine.coroutines.Add(c);
			c.Step();
			return c;
		}

		void Step()
		{
			bool more = false;
			try { more = routine.MoveNext(); }
			catch (Exception e) { Engine.Report(e); }
			if (done) return;
			if (!more)
			{
				done = true;
				Coroutine w = waiter;
				waiter = null;
				if (w != null && !w.done && w.owner != null && w.owner.go.activeInHierarchy) w.Step();
				return;
			}
			wait = routine.Current;
			frame = Engine.FrameCount;
			if (wait is WaitForSeconds) until = Time.time + ((WaitForSeconds)wait).seconds;
			Coroutine c = wait as Coroutine;
			if (c != null) { if (c.done) wait = null; else c.waiter = this; }
		}

		bool Ready(bool endOfFrame)
		{
			if (wait is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame || Engine.FrameCount <= frame) return false;
			if (wait is Coroutine) return ((Coroutine)wait).done;
			if (wait is WWW) return ((WWW)wait).isDone;
			if (wait is WaitForSeconds) return Time.time >= until;
			return true;
		}

		internal static void Pass(bool endOfFrame)
		{
			foreach (Coroutine c in Engine.coroutines.ToArray())
			{
				if (c.done) continue;
				if (c.owner == null || !c.owner.go.activeInHierarchy) { c.done = true; continue; }
				if (c.Ready(endOfFrame)) c.Step();
			}
			Engine.coroutines.RemoveAll(c => c.done);
		}
	}
}
