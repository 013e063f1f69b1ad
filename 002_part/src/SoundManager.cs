using UnityEngine;

/// <summary>
/// This class manages all sound in game.
/// </summary>
public class SoundManager : MonoBehaviour {
	private static SoundManager _instance;
	
	/// <summary>
	/// Gets the singleton instance of this class.
	/// </summary>
	/// <value>The instance.</value>
	public static SoundManager instance {
		get { return _instance; }
	}
	
	/// <summary>
	/// Creates the singleton state variable to use in script. 
	/// </summary>
	static SoundManager() {
		GameObject go = GameObject.Find("SoundManager");
		if (go == null) {
			go = new GameObject("SoundManager", typeof(SoundManager));
			go.AddComponent(typeof(AudioListener));
		}
		
		_instance = go.GetComponent<SoundManager>();
	}
	
	private AudioSource[] sources;
	float[] oldVolume;
	float[] newVolume;
	float[] transitionStart;
	float[] transitionTime;

	void Awake() {
		// The object is kept across scene loads, so channels and fades carry on through scene
		// changes.
		DontDestroyOnLoad(gameObject);
		
		// There are sixteen channels, and the mask in PlayClip uses bits 0 to 15 to match them.
		sources = new AudioSource[16];
		for (int i=0;i<sources.Length;i++) {
			sources[i] = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
		}
		oldVolume = new float[sources.Length];
		newVolume = new float[sources.Length];
		transitionStart = new float[sources.Length];
		transitionTime = new float[sources.Length];
		for (int i=0;i<sources.Length;i++) {
			oldVolume[i] = 1.0f;
			newVolume[i] = 1.0f;
			transitionStart[i] = 0f;
			// This is tiny but not zero, so the ratio in DoUpdate never divides by zero. For
			// example, 5 / 0.00001 clamps to 1, so the target volume applies at once.
			transitionTime[i] = 0.00001f;
		}
	}


	// Register the relevant events at the right times.
	// OnEnable is called immediately whenever a new game object is instantiated (or at load time for objects
	// placed in-game during the editor session) and is the recommended time to subscribe listeners to events.
	void OnEnable() {
		// Volumes change only while subscribed here, so disabling the object freezes any fade in
		// progress.
		EventsManager.OnUpdate      += new EventsManager.ActionEvent( DoUpdate );
	}
	
	// OnDisable is the counterpart to OnEnable, and is called just before a gameobject is destroyed.
	// It's the recommended method to unsubscribe any event listeners.
	void OnDisable() {
		EventsManager.OnUpdate      -= new EventsManager.ActionEvent( DoUpdate );
	}

	void DoUpdate() {
		// audio source volume update
		for (int i=0;i<sources.Length;i++) {
			// For a fade from 1 to 0 over 2 s that starts at t=10, the volume is 0.5 at t=11 and
			// stays 0 from t=12.
			this.sources[i].volume = Mathf.Lerp(oldVolume[i], newVolume[i], 
				Mathf.Min(1, (Time.time - transitionStart[i]) / transitionTime[i]));
			// A channel that has faded out is stopped so that PlayClip can reuse it.
			if (newVolume[i] <= 0 && this.sources[i].volume <= 0 && this.sources[i].isPlaying) {
				this.sources[i].Stop();
			}
		}
	}

	public void SetVolume(int i, float newVol) {
		// With both ends equal, DoUpdate holds this volume whatever the fade timing.
		oldVolume[i] = newVol;
		newVolume[i] = newVol;
		sources[i].volume = newVol;
	}
	public void SetVolume(int i, float newVol, float time) {
		// The fade starts from the current volume, which may itself be partway through an earlier
		// fade.
		oldVolume[i] = sources[i].volume;
		newVolume[i] = newVol;
		transitionStart[i] = Time.time;
		transitionTime[i] = time;
	}
	public void SetVolumeAll(float newVol) {
		for (int i=0;i<sources.Length;i++) {
			AudioSource s = sources[i];
			oldVolume[i] = newVol;
			newVolume[i] = newVol;
			s.volume = newVol;
		}
	}
	/// <summary>
	/// Changes the volume of all audio sources playing a specific audio clip.
	/// </summary>
	/// <param name="c"></param>
	/// <param name="newVol"></param>
	public void SetVolume(AudioClip c, float newVol) {
		for (int i=0;i<sources.Length;i++) {
			AudioSource s = sources[i];
			if (s.clip == c) {
				oldVolume[i] = newVol;
				newVolume[i] = newVol;
				s.volume = newVol;
			}
		}
	}
	public void SetVolume(AudioClip c, float newVol, float time) {
		for (int i=0;i<sources.Length;i++) {
			AudioSource s = sources[i];
			if (s.clip == c) {
				oldVolume[i] = s.volume;
				newVolume[i] = newVol;
				transitionStart[i] = Time.time;
				transitionTime[i] = time;
			}
		}
	}

	/// <summary>
	/// Plays the clip.
	/// </summary>
	/// <param name="c"></param>
	/// <param name="loop"></param>
	/// <param name="volume"></param>
	/// <returns>The number of the sources which play clip. -1 if there are not free channels</returns>
	public int PlayClip(AudioClip c, bool loop, float volume) {
		// The first channel that is not playing is taken, lowest index first. A paused channel
		// also reports not playing, so its clip can be replaced here.
		for (int i=0;i<sources.Length;i++) {
			AudioSource s = sources[i];
			if (!s.isPlaying) {
				s.clip = c;
				s.loop = loop;
				s.Play();
				SetVolume(i, volume);
				return i;
			}
		}
		return  -1;
	}
	public int PlayClip(AudioClip c, bool loop) {
		return PlayClip(c, loop, 1.0f);
	}

	public int PlayClip(AudioClip c, int mask, bool loop) {
		for (int i=0;i<sources.Length;i++) {
			// Bit i of mask allows channel i, and higher bits are never checked.
			if (((mask & (1 << i)) > 0) && !sources[i].isPlaying) {
				sources[i].clip = c;
				sources[i].loop = loop;
				sources[i].Play();
				SetVolume(i, 1.0f);
				return i;
			}
		}
		return  -1;
	}

	public int PlaySound(AudioClip c, bool loop, float volume) {
		// When sound is off this returns -1, the same value as when no channel is free.
		if (GameManager.Instance.isSoundOn) {
			return PlayClip (c, loop, volume);
		}
		return -1;
	}
	public void PauseClip(AudioClip c) {
		foreach (AudioSource s in this.sources) {
			if (s.clip == c) {
				if (s.isPlaying) {
					s.Pause();
				}
			}
		}
	}
	public void StopClip(AudioClip c) {
		foreach (AudioSource s in this.sources) {
			if (s.clip == c) {
				s.Stop();
				// Clearing the clip stops clip-based calls from matching this channel later.
				s.clip = null;
			}
		}
	}
	public void StopChannel(int i) {
		// A negative channel, such as the -1 returned by PlayClip, is ignored.
		if (i >= 0) {
			sources[i].Stop();
		}
	}

	public void StopAll() {
		foreach (AudioSource s in this.sources) {
			if (s != null) {
				s.Stop();
			}
		}
	}

	public bool IsClipSounding(AudioClip clip)
	{
		bool bIsSounding = false;
		
		foreach (AudioSource s in this.sources) 
		{
			if (((s.clip != null) && s.clip.Equals(clip)) && (s.isPlaying == true))
			{
				bIsSounding = true;
			}
		}
		
		return bIsSounding;
	}

	public void ShuffleMusic() {
	}
}
