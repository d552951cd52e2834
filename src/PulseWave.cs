/*
 * Eases the object's local scale toward ScaleSize and back toward the scale it had at Awake, in an
 * endless per-frame coroutine started on each enable.
 */
using System.Collections;
using UnityEngine;

public class PulseWave : MonoBehaviour
{
    public float ScaleTime;
    public Vector3 ScaleSize;

    private Vector3 originalSize;

    private void Awake()
    {
        originalSize = transform.localScale;
    }

    private void OnEnable()
    {
        StartCoroutine(ScalePulseWave());
    }

    private IEnumerator ScalePulseWave()
    {
        int cnt = 0;
        while (true)
        {
            cnt = 0;
            while (Vector3.Max(transform.localScale, ScaleSize) != ScaleSize)
            {
                // t grows by ScaleTime/60 each frame, and Lerp clamps it at 1. With ScaleTime 2, t
                // reaches 1 on frame 30 and the scale lands exactly on the target.
                transform.localScale = Vector3.Lerp(transform.localScale, ScaleSize, (cnt / 60f) * ScaleTime);
                yield return null;
                cnt++;
            }

            cnt = 0;
            while (Vector3.Min(transform.localScale, originalSize) != originalSize)
            {
                transform.localScale = Vector3.Lerp(transform.localScale, originalSize, (cnt / 60f) * ScaleTime);
                yield return null;
                cnt++;
            }
        }
    }
}
