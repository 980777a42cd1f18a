// Part of the stand-in for the Unity engine: audio sources and clips that keep their state and play no sound.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    // Clips have no length here, so a played clip keeps playing until Stop or Pause.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public AudioClip lastOneShot;
        bool playing, paused;

        public bool isPlaying => playing;

        // As in Unity, a source without a clip, or disabled, does not start.
        public void Play()
        {
            if (clip == null) return;
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            playing = true;
            paused = false;
        }
        public void Stop() { playing = false; paused = false; }
        public void Pause() { if (playing) { playing = false; paused = true; } }
        public void UnPause() { if (paused) { playing = true; paused = false; } }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) { Debug.LogError("PlayOneShot was called with a null AudioClip."); return; }
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            lastOneShot = clip;
        }
    }
}
