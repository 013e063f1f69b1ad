using System;
using UnityEngine;

/// <summary>
/// The device's back key. The panel on top sets currentAction (usually its OnClose) when it opens;
/// a back press runs it once. On the device the key is read by the player, which calls DoBack.
/// </summary>
public class AndroidBack : MonoBehaviour
{
	public Action currentAction;

	public static AndroidBack instance;

	/// <summary>
	/// Reuses an object named "AndroidBack" when there is one, like the other managers.
	/// </summary>
	static AndroidBack()
	{
		GameObject go = GameObject.Find("AndroidBack");
		if (go == null)
		{
			go = new GameObject("AndroidBack", typeof(AndroidBack));
		}
		instance = go.GetComponent<AndroidBack>();
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Runs the current action and clears it first, so the action may set the next one.
	/// </summary>
	public void DoBack()
	{
		Action action = currentAction;
		currentAction = null;
		if (action != null)
		{
			action();
		}
	}
}
