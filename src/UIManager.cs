using System;
using UnityEngine;

// Runs UI work on the main thread, since ad callbacks may come from other threads.
public class UIManager : MonoBehaviour
{
    // The first UI manager.
    public static UIManager Instance;

    // Keeps the first UI manager, as EffectsManager keeps its own.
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

    // Runs the action on the main thread in a later frame.
    public void PerformAction(Action action)
    {
        UnityMainThreadDispatcher.Instance().Enqueue(action);
    }   // PerformAction()
}   // UIManager
