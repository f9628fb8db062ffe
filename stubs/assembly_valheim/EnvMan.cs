// Stand-in for the game's environment manager (EnvMan in assembly_valheim): only its day clock.
using System.Runtime.CompilerServices;
using UnityEngine;

public class EnvMan : MonoBehaviour
{
    /// <summary>How far the day moves on in one tick.</summary>
    public float m_dayStep = 1f / 90000f;
    public float m_smoothDayFraction;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void FixedUpdate()
    {
        m_smoothDayFraction += m_dayStep;
        if (m_smoothDayFraction >= 1f) m_smoothDayFraction -= 1f;
    }
}
