using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Manages the effects
/// </summary>
public class EffectsManager : MonoBehaviour
{
    /// <summary>
    /// The instance of the effects manager
    /// </summary>
    public static EffectsManager Instance;

    /// <summary>
    /// The timer prefab
    /// </summary>
    public GameObject TimerPrefab;

    /// <summary>
    /// The list of effects
    /// </summary>
    private Dictionary<ObjectTimer, GameObject> m_effectsList = new Dictionary<ObjectTimer, GameObject>();

    /// <summary>
    /// Performs actions on awake
    /// </summary>
    public void Awake()
    {
        // A second manager, for example after reloading a scene, destroys its whole game object so
        // only the first instance survives.
        if (Instance != null)
        {
            Destroy(this.gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(this);
        }
    }
    
    /// <summary>
    /// Use this for initialization
    /// </summary>
    public void Start()
    {
    }

    /// <summary>
    /// Shows a time on screen
    /// </summary>
    /// <param name="position">the position</param>
    /// <param name="scale">the scale</param>
    /// <param name="rotation">the ratation</param>
    /// <param name="timeLimit">time to show the timer</param>
    /// <param name="timeMax">the time afterwhich to show it as red</param>
    public ObjectTimer ShowTimer(Vector3 position, float scale, Quaternion rotation, float timeLimit, float timeMax, Action performAction = null)
    {
        // The rotation argument is not used; the prefab's own local rotation is applied instead.
        GameObject canvas = Instantiate(TimerPrefab, position, TimerPrefab.transform.localRotation);
        canvas.transform.localScale = new Vector3(scale, scale, scale);
        canvas.gameObject.SetActive(true);
        ObjectTimer timer = canvas.GetComponentInChildren<ObjectTimer>();
        timer.TimeLimit = timeLimit;
        timer.TimeMax = timeMax;

        // The caller's action comes first and may be null; the second entry always removes and
        // destroys this timer's canvas.
        timer.PerformActions = new List<Action>() {
            performAction,
            () =>
            {
                // Runs from inside the timer's action list, so removing here keeps the dictionary
                // from holding a destroyed canvas; Clear and ClearAll remove the entry themselves
                // instead.
                this.m_effectsList.Remove(timer);
                Destroy(canvas);
            }
        };
        
        m_effectsList.Add(timer, canvas);

        return timer;
    }

    /// <summary>
    /// Clears the object timer
    /// </summary>
    /// <param name="timer"></param>
    public void Clear(ObjectTimer timer)
    {
        // Unknown or already cleared timers are ignored.
        if (this.m_effectsList.ContainsKey(timer))
        {
            GameObject canvas = m_effectsList[timer];
            Destroy(canvas);

            m_effectsList.Remove(timer);
        }
    }

    /// <summary>
    /// Clears all timers
    /// </summary>
    public void ClearAll()
    {
        // Destroy is deferred to the end of the frame, so the dictionary is not modified during
        // this loop and is emptied only afterwards.
        foreach (GameObject canvas in m_effectsList.Values)
        {
            Destroy(canvas);
        }

        m_effectsList.Clear();
    }            
}
