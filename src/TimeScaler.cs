/*
 * Ramps Time.timeScale linearly over unscaled seconds and keeps Time.fixedDeltaTime proportional,
 * so physics steps per real second stay constant.
 */
using System.Collections;
using UnityEngine;

public static class TimeScaler
{
    public const float defaultTimeScale = 1f;
    /// <summary>
    /// Captured once at static initialization and used as the base for every later scaling.
    /// </summary>
    static float _defaultFixedTime = Time.fixedDeltaTime;

    public static float defaultFixedTime
    {
        get { return _defaultFixedTime; }
    }

    public static IEnumerator SetDefault(float time)
    {
        yield return SetTarget(defaultTimeScale, time);
    }

    public static void SetDefault()
    {
        Time.timeScale = defaultTimeScale;
        Time.fixedDeltaTime = defaultFixedTime;
    }

    public static IEnumerator SetTarget(float targetScale, float totalTime)
    {
        float startScale = Time.timeScale, elapsedTime = 0f;
        // If totalTime is zero or less, the loop is skipped and the target is applied at once.
        while (elapsedTime < totalTime)
        {
            Time.timeScale = Mathf.Lerp(startScale, targetScale, elapsedTime / totalTime);
            Time.fixedDeltaTime = defaultFixedTime * Time.timeScale;
            yield return null;
            elapsedTime += Time.unscaledDeltaTime;
        }
        Time.timeScale = targetScale;
        Time.fixedDeltaTime = defaultFixedTime * Time.timeScale;
    }
}
