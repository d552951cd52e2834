using System.Collections;
using UnityEngine;

/// <summary>
/// Fades its object in each time it is enabled: hidden for Delay seconds, then faded to full over
/// the fade time. IsRunning is true from the enable until the fade ends.
/// </summary>
public class FadeInUI : MonoBehaviour
{
    [SerializeField]
    private float delay;

    [SerializeField]
    private float fadeTime = 0.25f;

    private CanvasGroup group;

    public float Delay
    {
        get { return delay; }
        set { delay = value; }
    }

    public bool IsRunning { get; private set; }

    private void Awake()
    {
        group = UIUtils.GetOrAddComponent<CanvasGroup>(gameObject);
    }

    private void OnEnable()
    {
        StartCoroutine(fadeIn());
    }

    /// <summary>
    /// Disabling stops the coroutine, so the fade no longer runs.
    /// </summary>
    private void OnDisable()
    {
        IsRunning = false;
    }

    private IEnumerator fadeIn()
    {
        IsRunning = true;
        group.alpha = 0f;

        yield return new WaitForSeconds(delay);

        float time = 0f;
        while (time < fadeTime)
        {
            time += Time.deltaTime;
            group.alpha = Mathf.Clamp01(time / fadeTime);
            yield return null;
        }

        group.alpha = 1f;
        IsRunning = false;
    }
}
