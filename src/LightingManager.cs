/*
 * Makes a set of light transforms flicker by snapping them to random rotations at random
 * intervals. Force in 0..1 sets how many are active, counted from the end of the list. Update
 * re-rotates only active ones, each when its own deadline passes; Awake must run first to drop
 * nulls and seed the deadlines.
 */
using System.Collections.Generic;
using UnityEngine;

public class LightingManager : MonoBehaviour
{
    [SerializeField]
    private List<Transform> rotatables;
    [SerializeField]
    private float minRotationPeriod = 0.1f;
    [SerializeField]
    private float maxRotationPeriod = 0.5f;
    private float[] periodTimes;
    private float tempTime;
    private int inverseForce;

    private const float _threshold = 0.8f;
    private const float _thresholdImage = 0.5f;
    private int _force;
    private float _floatForce;
    /// <summary>
    /// The curve maps Force 0..0.8 onto 0..0.5 of the count and 0.8..1 onto 0.5..1, so the top
    /// fifth of the range adds half the transforms.
    /// </summary>
    private const float _leftKoef = _thresholdImage / _threshold;
    private const float _rightKoef = (1f - _thresholdImage) / (1f - _threshold);

    private Vector3 tempRotate;

    void Awake()
    {
        for (int i = rotatables.Count - 1; i >= 0; i--)
        {
            if (rotatables[i] == null)
            {
                rotatables.RemoveAt(i);
            }
        }

        periodTimes = new float[rotatables.Count];

        for (int i = rotatables.Count - 1; i >= 0; i--)
        {
            // First deadlines are absolute times inside the min..max period, later compared with
            // unscaled time.
            periodTimes[i] = Random.Range(minRotationPeriod, maxRotationPeriod);
        }

        // Until Force is set, only the last transform is rotated by Update.
        inverseForce = rotatables.Count - 1;
    }

    public float Force
    {
        get
        {
            return _floatForce;
        }
        set
        {
            if (value > 1f)
            {
                value = 1f;
            }
            else if(value < 0f)
            {
                value = 0f;
            }
            _floatForce = value;
            if (value <= _threshold)
            {
                _force = Mathf.FloorToInt((value * rotatables.Count) * _leftKoef);
            }
            else
            {
                // With 10 transforms, Force 0.9 gives ((0.1 * 2.5) + 0.5) * 10 = 7.5, floored to
                // 7, so indices 3..9 are active.
                _force = Mathf.FloorToInt((((value - _threshold) * _rightKoef) + _thresholdImage) * rotatables.Count);
            }

            inverseForce = rotatables.Count - _force;

            bool active = false;

            for (int i = rotatables.Count - 1; i >= 0; i--)
            {
                active = i >= inverseForce;
                if (rotatables[i].gameObject.activeSelf != active)
                {
                    rotatables[i].gameObject.SetActive(active);
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Time.timeScale != 0)
        {
            tempTime = Time.unscaledTime;


            for (int i = rotatables.Count - 1; i >= 0; i--)
            {
                // Active transforms sit at the end of the list, so the reverse loop can stop at
                // the first inactive index.
                if (i < inverseForce)
                {
                    break;
                }

                if (tempTime > periodTimes[i])
                {
                    periodTimes[i] = tempTime + Random.Range(minRotationPeriod, maxRotationPeriod);

                    tempRotate.x = Random.Range(0f, 360f);
                    tempRotate.y = Random.Range(0f, 360f);
                    tempRotate.z = Random.Range(0f, 360f);
                    rotatables[i].eulerAngles = tempRotate;
                }
            }
        }
    }
}
