/*
 * Keeps a happiness value between Min and Max and raises a change event on every write. On
 * reaching Min it marks itself exhausted, fires the exhaust event once and ignores all later
 * writes until Recover.
 */
using UnityEngine;
using UnityEngine.Events;

public class Happiness : MonoBehaviour
{
    public float Min;
    public float Max = 100;

    public GameEvent<float> EventOnValueChanged = new GameEvent<float>();
    public GameEvent EventOnValueExhaust = new GameEvent();

    private bool m_isExhausted = false;
    private float m_value;

    public bool IsExhausted => m_isExhausted;
    
    public float Value
    {
        get => m_value;
        set
        {
            // Once exhausted the value is frozen and no events fire.
            if(m_isExhausted)
            {
                return;
            }

            m_value = value;
            // Fires even when the new value equals the old one, so an Update-driven Reduce
            // notifies every frame.
            EventOnValueChanged.Invoke(m_value);

            // An exact float compare works because Set clamps to Min, so any overshoot lands on
            // Min exactly.
            if(m_value == Min)
            {
                m_isExhausted = true;
                EventOnValueExhaust.Invoke();
            }
        }
    }

    public void Set(float value)
    {
        // Clamping keeps the value in range, e.g. Reduce(5) at 3 with Min 0 stores 0 and triggers
        // exhaustion.
        Value = Mathf.Clamp(value, Min, Max);
    }

    public void Add(float delta)
    {
        Set(Value + delta);
    }

    public void Reduce(float delta)
    {
        Set(Value - delta);
    }

    public void Recover()
    {
        // The flag is cleared first, or Set would be ignored.
        m_isExhausted = false;
        Set(Max);
    }
}
