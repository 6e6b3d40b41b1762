using UnityEngine;

// Plays the game's music.
public class AudioManager : MonoBehaviour
{
    // The first audio manager.
    public static AudioManager Instance;

    // The music.
    public AudioSource Music;

    // Keeps the first audio manager, as EffectsManager keeps its own.
    public void Awake()
    {
        if (Instance != null)
        {
            Destroy(this.gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(this);
        }
    }   // Awake()

    public void PauseMusic()
    {
        Music.Pause();
    }   // PauseMusic()

    public void ResumeMusic()
    {
        Music.UnPause();
    }   // ResumeMusic()
}   // AudioManager
