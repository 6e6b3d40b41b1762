using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the time of a timer effect and performs its actions when the time is up
/// </summary>
public class ObjectTimer : MonoBehaviour
{
    /// <summary>
    /// The time at which to perform the actions
    /// </summary>
    public float TimeLimit;

    /// <summary>
    /// The time afterwhich to show it as red
    /// </summary>
    public float TimeMax;

    /// <summary>
    /// The actions to perform when the time is up
    /// </summary>
    public List<Action> PerformActions;

    /// <summary>
    /// The time so far
    /// </summary>
    private float m_time;

    /// <summary>
    /// Whether the time is up
    /// </summary>
    private bool m_done;

    /// <summary>
    /// The text that shows the time
    /// </summary>
    private Text m_text;

    /// <summary>
    /// Use this for initialization
    /// </summary>
    public void Start()
    {
        // Looked up here so that a clone shows its own text and not the prefab's.
        m_text = GetComponent<Text>();
    }

    /// <summary>
    /// Counts the time, shows it and performs the actions once the time is up
    /// </summary>
    public void Update()
    {
        if (m_done)
        {
            return;
        }

        m_time += Time.deltaTime;
        m_text.text = m_time.ToString("0.0");
        if (m_time > TimeMax)
        {
            m_text.color = Color.red;
        }

        if (m_time >= TimeLimit)
        {
            m_done = true;
            foreach (Action action in PerformActions)
            {
                action?.Invoke();
            }
        }
    }
}
