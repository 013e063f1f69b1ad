// Stand-in for the Unity engine: AudioSource, AudioClip and AudioListener. No sound is made: a
// source holds its clip and settings; clips are blank (no length), so only a looping one is still
// playing after Play, until Stop or Pause.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioListener : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        bool playing;

        public bool isPlaying => playing && loop && clip != null;

        public void Play() => playing = true;
        public void Stop() => playing = false;
        public void Pause() => playing = false;
    }
}
