// Stand-in helper for the Facebook and Ultimate Mobile stand-ins: the real services answer later,
// so their answers are queued here and delivered on the game's thread in the next frame's Update,
// by a runner object kept across scenes.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class ServiceCallbacks : MonoBehaviour
{
	static ServiceCallbacks runner;
	static readonly List<Action> queue = new List<Action>();

	public static void Post(Action answer)
	{
		if (runner == null)
		{
			GameObject go = new GameObject("ServiceCallbacks");
			DontDestroyOnLoad(go);
			runner = go.AddComponent<ServiceCallbacks>();
		}
		queue.Add(answer);
	}

	void Update()
	{
		Action[] due = queue.ToArray();
		queue.Clear();
		foreach (Action answer in due)
			answer();
	}
}
