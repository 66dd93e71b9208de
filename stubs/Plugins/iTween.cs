// Stand-in for the iTween animation library (Hash, MoveBy, RotateBy, ShakePosition). A tween waits
// "delay" then runs "time" seconds (default 1) of game time, then sends "oncomplete" to
// "oncompletetarget" (or its own object) with "oncompleteparams"; "looptype" loop or pingPong starts
// it over, pingPong running it backwards every other time. MoveBy moves the object's transform by
// "x", "y", "z" units, RotateBy turns it by "x", "y", "z" full turns, along the "easetype" named
// (easeInOutExpo, easeInOutBack; any other runs linear). ShakePosition moves nothing: nothing is
// drawn here, it only keeps its timing. Keys are case-insensitive.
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
	Vector3 amount;	// MoveBy: units; RotateBy: degrees; ShakePosition: none
	bool rotate;
	string ease;
	bool pingPong, back;
	float at;	// the eased part of the amount gone so far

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
		Launch(target, args, 1f);
	}

	public static void RotateBy(GameObject target, Hashtable args)
	{
		Launch(target, args, 360f).rotate = true;
	}

	public static void ShakePosition(GameObject target, Hashtable args)
	{
		Launch(target, args, 0f);
	}

	// scale: what one of "x", "y", "z" is worth (0: the tween moves nothing).
	static iTween Launch(GameObject target, Hashtable args, float scale)
	{
		Hashtable a = new Hashtable(StringComparer.OrdinalIgnoreCase);
		if(args != null)
			foreach(DictionaryEntry e in args)
				a[e.Key.ToString()] = e.Value;

		iTween t = target.AddComponent<iTween>();
		if(a["time"] != null)
			t.time = Convert.ToSingle(a["time"]);
		Func<string, float> number = key => a[key] == null ? 0f : Convert.ToSingle(a[key]);
		t.delay = number("delay");
		t.amount = new Vector3(number("x") * scale, number("y") * scale, number("z") * scale);
		t.ease = a["easetype"] as string;
		string loop = a["looptype"] == null ? "none" : a["looptype"].ToString();
		t.pingPong = loop.Equals("pingPong", StringComparison.OrdinalIgnoreCase);
		t.looping = t.pingPong || loop.Equals("loop", StringComparison.OrdinalIgnoreCase);
		t.onComplete = a["oncomplete"] as string;
		t.onCompleteTarget = a["oncompletetarget"] as GameObject;
		t.onCompleteParams = a["oncompleteparams"];
		return t;
	}

	// The part of the amount gone at fraction t of the time.
	static float Ease(string name, float t)
	{
		if(t <= 0f || t >= 1f)
			return t <= 0f ? 0f : 1f;
		if(name == "easeInOutExpo")	// exponential: slow from the start, fast in the middle, slow to the end
			return t < .5f ? .5f * (float)Math.Pow(2, 20 * t - 10) : 1f - .5f * (float)Math.Pow(2, 10 - 20 * t);
		if(name == "easeInOutBack")	// cubic that backs off a tenth of the amount before it starts and goes a tenth past the end
		{
			const float s = 2.5949f;
			t *= 2;
			if(t < 1f)
				return .5f * t * t * ((s + 1) * t - s);
			t -= 2;
			return .5f * (t * t * ((s + 1) * t + s) + 2);
		}
		return t;
	}

	// Moves or turns the object by what the eased part gone adds since the last frame.
	void Go(float part)
	{
		if(amount.x == 0f && amount.y == 0f && amount.z == 0f)
			return;
		ref Vector3 v = ref (rotate ? ref transform.eulerAngles : ref transform.position);
		v.x += amount.x * (part - at);
		v.y += amount.y * (part - at);
		v.z += amount.z * (part - at);
		at = part;
	}

	void Update()
	{
		if(done)
			return;
		elapsed += Time.deltaTime;
		if(elapsed < delay)
			return;
		float run = Math.Min(elapsed - delay, time);
		Go(Ease(ease, (back ? time - run : run) / time));
		if(run < time)
			return;

		if(looping)
		{
			elapsed -= time;	// the delay is only waited once
			back = pingPong && !back;
		}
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
