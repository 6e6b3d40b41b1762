// Stand-in for UnityMainThreadDispatcher, outside code that no registry serves: Instance() and Enqueue()
// only, a locked queue whose Update runs, once a frame, the actions queued before that frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UnityMainThreadDispatcher : MonoBehaviour
{
    static UnityMainThreadDispatcher s_instance;
    readonly Queue<Action> m_queue = new Queue<Action>();

    public static UnityMainThreadDispatcher Instance() { return s_instance; }

    public void Enqueue(Action action)
    {
        lock (m_queue) m_queue.Enqueue(action);
    }

    void Awake() { s_instance = this; }

    void Update()
    {
        Action[] actions;
        lock (m_queue)
        {
            actions = m_queue.ToArray();
            m_queue.Clear();
        }
        foreach (Action action in actions) action();
    }
}
