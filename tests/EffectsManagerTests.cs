/*
 * Tests EffectsManager's timers on the shared stub scene. It follows ShowTimer's placement, count,
 * colour and end action frame by frame, then checks Clear and ClearAll, and that a second manager
 * removes itself. Each test gets a fresh manager with its own prefab.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EffectsManagerTests
{
    readonly EffectsManager m_effects;

    public EffectsManagerTests()
    {
        // Instance is cleared because the static scene outlives each test. Otherwise the new
        // manager would find the old one set and destroy itself, as the last test shows.
        EffectsManager.Instance = null;
        m_effects = new GameObject("Effects").AddComponent<EffectsManager>();
        m_effects.TimerPrefab = TestScene.TimerPrefab();
    }

    [Fact]
    public void ShowTimerShowsTheTimeTurnsRedAndEndsWithTheAction()
    {
        List<string> done = new List<string>();
        ObjectTimer timer = EffectsManager.Instance.ShowTimer(new Vector3(1f, 2f, 0f), 2f, Quaternion.identity, 3f, 2f, () => done.Add("action"));
        ObjectTimer silent = EffectsManager.Instance.ShowTimer(new Vector3(0f, 0f, 0f), 1f, Quaternion.identity, 1f, 1f);
        Transform canvas = timer.transform.parent;
        Text text = timer.GetComponent<Text>();
        Assert.Equal(new Vector3(1f, 2f, 0f), canvas.position);
        // The 2f argument appears as the canvas's uniform scale, and the timer sits on the
        // canvas's child.
        Assert.Equal(new Vector3(2f, 2f, 2f), canvas.localScale);

        Engine.Step(1f);
        // Two 1 s frames bring the time to 2.0, which is not above the red limit of 2. The silent
        // timer met its 1 s limit in the first frame and is gone.
        Engine.Step(1f);
        Assert.Equal("2.0", text.text);
        Assert.NotEqual(Color.red, text.color);
        Assert.True(silent == null);

        Engine.Step(0.5f);
        Assert.Equal(Color.red, text.color);
        Assert.Empty(done);

        // 2.5 + 0.5 reaches the 3 s limit exactly, so the action runs once and the canvas is
        // destroyed at the end of that same frame.
        Engine.Step(0.5f);
        Assert.Equal(new[] { "action" }, done);
        Assert.Equal("3.0", text.text);
        Assert.True(canvas == null);
    }

    [Fact]
    public void ClearRemovesOneTimerAndIgnoresUnknownOnesAndClearAllRemovesTheRest()
    {
        ObjectTimer cleared = m_effects.ShowTimer(new Vector3(0f, 0f, 0f), 1f, Quaternion.identity, 9f, 5f);
        ObjectTimer kept = m_effects.ShowTimer(new Vector3(0f, 0f, 0f), 1f, Quaternion.identity, 9f, 5f);
        m_effects.Clear(cleared);
        Engine.Step(1f);
        m_effects.Clear(cleared);
        // This manager never showed a timer from a fresh prefab, so clearing it changes nothing,
        // just as clearing a timer twice does.
        m_effects.Clear(TestScene.TimerPrefab().GetComponentInChildren<ObjectTimer>());
        Assert.True(cleared == null);
        Assert.False(kept == null);

        m_effects.ClearAll();
        Engine.Step(1f);
        Assert.True(kept == null);
    }

    [Fact]
    public void ASecondManagerDestroysItselfAndTheFirstStays()
    {
        EffectsManager second = new GameObject("Effects").AddComponent<EffectsManager>();
        Engine.Step(1f);
        Assert.True(second == null);
        Assert.Same(m_effects, EffectsManager.Instance);
    }
}
