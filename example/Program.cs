// The start. Unity would load the game's scripts from a scene; here the host's part is done in code:
// it builds what the scene holds, calls the scripts as the game does, steps frames and prints what comes back.
using System;
using ChartboostSDK;
using Tapdaq;
using UnityEngine;
using UnityEngine.UI;

// The scene: the main-thread dispatcher, the UI and audio managers with the music playing, and the effects
// manager with its timer prefab, an inactive canvas whose child holds a blank Text and an ObjectTimer.
new GameObject("Dispatcher").AddComponent<UnityMainThreadDispatcher>();
new GameObject("UI").AddComponent<UIManager>();
AudioManager audio = new GameObject("Audio").AddComponent<AudioManager>();
audio.Music = audio.gameObject.AddComponent<AudioSource>();
audio.Music.Play();
GameObject prefab = new GameObject("TimerCanvas");
prefab.SetActive(false);
GameObject label = new GameObject("Timer");
label.transform.SetParent(prefab.transform);
label.AddComponent<Text>();
label.AddComponent<ObjectTimer>();
new GameObject("Effects").AddComponent<EffectsManager>().TimerPrefab = prefab;
Action<AdResult> report = result => Console.WriteLine("  ad result: " + result);
void Frames(int count)
{
    for (int i = 0; i < count; i++)
    {
        Engine.Step(0.5f);
        Console.WriteLine("  frame: music playing " + audio.Music.isPlaying);
    }
}

Console.WriteLine("== Timer effect: 3 s, red after 2 s, frames of 0.5 s");
ObjectTimer timer = EffectsManager.Instance.ShowTimer(new Vector3(1f, 2f, 0f), 2f, Quaternion.identity, 3f, 2f,
    () => Console.WriteLine("  timer action: time is up"));
GameObject canvas = timer.transform.parent.gameObject;
Text text = timer.GetComponent<Text>();
Console.WriteLine("  canvas at " + canvas.transform.position + ", scale " + canvas.transform.localScale);
for (int frame = 1; frame <= 6; frame++)
{
    Engine.Step(0.5f);
    Console.WriteLine("  frame " + frame + ": text " + text.text + ", red " + (text.color == Color.red) + ", canvas gone " + (canvas == null));
}
Vector3 origin = new Vector3(0f, 0f, 0f);
ObjectTimer cleared = EffectsManager.Instance.ShowTimer(origin, 1f, Quaternion.identity, 9f, 5f);
Engine.Step(0.5f);
EffectsManager.Instance.Clear(cleared);
EffectsManager.Instance.Clear(cleared);
Engine.Step(0.5f);
Console.WriteLine("  Clear: timer gone " + (cleared == null));
ObjectTimer first = EffectsManager.Instance.ShowTimer(origin, 1f, Quaternion.identity, 9f, 5f);
ObjectTimer second = EffectsManager.Instance.ShowTimer(origin, 1f, Quaternion.identity, 9f, 5f);
EffectsManager.Instance.ClearAll();
Engine.Step(0.5f);
Console.WriteLine("  ClearAll: timers gone " + (first == null && second == null));

Console.WriteLine("== Tapdaq: an unpaid game, with the test tags");
TapdaqSupport tapdaq = new TapdaqSupport(false, false, true);
Console.WriteLine("  interstitial shown: " + tapdaq.ShowStaticInterstitial(report));
Console.WriteLine("  rewarded video available: " + tapdaq.IsRewardedVideoAvailable());
Console.WriteLine("  rewarded video, watched, shown: " + tapdaq.ShowRewardedVideo(report));
Frames(2);
AdManager.VideoWatched = false;
Console.WriteLine("  rewarded video, skipped, shown: " + tapdaq.ShowRewardedVideo(report));
Frames(2);

Console.WriteLine("== Chartboost");
ChartboostSupport chartboost = new ChartboostSupport();
Console.WriteLine("  rewarded video shown: " + chartboost.ShowRewardedVideo(report));
Frames(2);
Chartboost.NetworkHasAd = false;
Console.WriteLine("  rewarded video shown, with no ad to give: " + chartboost.ShowRewardedVideo(report));
