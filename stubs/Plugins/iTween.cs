// Stand-in for the iTween animation library (Hash, MoveBy, RotateBy, ShakePosition). Nothing is
// drawn here, so a tween only keeps its timing: it waits "delay" then "time" seconds (default 1) of
// game time, then sends "oncomplete" to "oncompletetarget" (or its own object) with
// "oncompleteparams"; "looptype" loop or pingPong starts it over. Keys are case-insensitive.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	float time = 1f;
	float delay;
	float elapsed;
	bool looping;
	bool done;
	string onComplete;
	GameObject onCompleteTarget;
	object onCompleteParams;

	public static Hashtable Hash(params object[] args)
	{
		if(args.Length % 2 != 0)
		{
			Debug.Log("iTween.Hash: odd number of arguments");
			return null;
		}
		Hashtable hash = new Hashtable(args.Length / 2);
		for(int i = 0; i < args.Length; i += 2)
			hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void MoveBy(GameObject target, Hashtable args)
	{
		Launch(target, args);
	}

	public static void RotateBy(GameObject target, Hashtable args)
	{
		Launch(target, args);
	}

	public static void ShakePosition(GameObject target, Hashtable args)
	{
		Launch(target, args);
	}

	static void Launch(GameObject target, Hashtable args)
	{
		Hashtable a = new Hashtable(StringComparer.OrdinalIgnoreCase);
		if(args != null)
			foreach(DictionaryEntry e in args)
				a[e.Key.ToString()] = e.Value;

		iTween t = target.AddComponent<iTween>();
		if(a["time"] != null)
			t.time = Convert.ToSingle(a["time"]);
		if(a["delay"] != null)
			t.delay = Convert.ToSingle(a["delay"]);
		string loop = a["looptype"] == null ? "none" : a["looptype"].ToString();
		t.looping = loop.Equals("loop", StringComparison.OrdinalIgnoreCase) || loop.Equals("pingPong", StringComparison.OrdinalIgnoreCase);
		t.onComplete = a["oncomplete"] as string;
		t.onCompleteTarget = a["oncompletetarget"] as GameObject;
		t.onCompleteParams = a["oncompleteparams"];
	}

	void Update()
	{
		if(done)
			return;
		elapsed += Time.deltaTime;
		if(elapsed < delay + time)
			return;

		if(looping)
			elapsed -= time;	// the delay is only waited once
		else
		{
			done = true;
			Destroy(this);
		}

		if(onComplete != null)
		{
			GameObject receiver = onCompleteTarget != null ? onCompleteTarget : gameObject;
			if(onCompleteParams != null)
				receiver.SendMessage(onComplete, onCompleteParams);
			else
				receiver.SendMessage(onComplete);
		}
	}
}
