using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Values are stored under the given key as floats, with 1 for true and 0 for false.
/// </summary>
public static class PlayerPrefsX {
	/**
	 * Sets the bool.
	 *
	 * @param string Name name.
	 * @param bool booleanValue boolean value.
	 */
	public static void SetBool(string name, bool booleanValue) {
		PlayerPrefs.SetFloat (name, booleanValue ? 1 : 0);
	}

	/**
	 * Gets the bool.
	 *
	 * @return bool.
	 * @param string Name name.
	 */
	public static bool GetBool(string name) {
		// Any stored value other than exactly 1 reads as false, including a missing key, which
		// reads back as 0.
		return PlayerPrefs.GetFloat (name) == 1 ? true : false;
	}

	public static bool GetBool(string name, bool defaultValue) {
		if (PlayerPrefs.HasKey (name)) {
			return PlayerPrefsX.GetBool (name);
		}
		return defaultValue;
	}
}
