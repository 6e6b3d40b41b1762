using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's scene is static, as Unity's is: the tests share it and run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class TestScene
{
    // Builds, once, the objects of the scene that the ad backends use, and starts the music.
    public static AudioSource Music()
    {
        if (AudioManager.Instance == null)
        {
            new GameObject("Dispatcher").AddComponent<UnityMainThreadDispatcher>();
            new GameObject("UI").AddComponent<UIManager>();
            AudioManager audio = new GameObject("Audio").AddComponent<AudioManager>();
            audio.Music = audio.gameObject.AddComponent<AudioSource>();
        }
        AudioManager.Instance.Music.Play();
        return AudioManager.Instance.Music;
    }

    // A timer prefab as the scene holds it: an inactive canvas whose child has a Text and an ObjectTimer.
    public static GameObject TimerPrefab()
    {
        GameObject prefab = new GameObject("TimerCanvas");
        prefab.SetActive(false);
        GameObject label = new GameObject("Timer");
        label.transform.SetParent(prefab.transform);
        label.AddComponent<Text>();
        label.AddComponent<ObjectTimer>();
        return prefab;
    }
}
