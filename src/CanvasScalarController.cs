/*
 * Sets a CanvasScaler's scaleFactor from the canvas aspect ratio and keeps it current. Awake
 * records the canvas size. Start applies a scale and starts a coroutine that polls every 0.1 s and
 * reapplies the scale whenever the size has changed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class CanvasScalarController : MonoBehaviour
{
    CanvasScaler cs;
    Vector2 resolution;
    RectTransform rt;

    private void Awake()
    {
        cs = this.GetComponent<CanvasScaler>();
        rt = this.GetComponent<RectTransform>();

        resolution = getCanvasResolution();
    }

    void Start()
    {
        scaleAspect();
        StartCoroutine(WatchForAspectChange());        
    }

    IEnumerator WatchForAspectChange()
    {
        WaitForSeconds delay = new WaitForSeconds(.1f);

        while(true)
        {
            yield return delay;
            if (checkForAspectChange())
                scaleAspect();
        }
    }

    bool checkForAspectChange()
    {
        Vector2 newResolution = getCanvasResolution();
        // A change on either axis beyond the tolerance of Utils.Approximately counts as a change.
        return (!Utils.Approximately(resolution.x, newResolution.x) || !Utils.Approximately(resolution.y, newResolution.y));
    }


    void scaleAspect()
    {
        Vector2 newResolution = getCanvasResolution();
        Debug.LogFormat("scaleAspect from {0} to {1}", resolution, newResolution);
        resolution = newResolution;

        float scale = 1f;
        
        // Only exact float matches get a scale; any other ratio, 16:9 included, keeps 1. Example:
        // 1440x900 gives 1.6 and a scale of 0.9.
        float ratio = resolution.x / (resolution.y * 1f);

        if (ratio == 1.6f) { // 16:10
            scale = 0.9f;
        } else if (ratio == 1.5f) { // 3:2
            scale = 0.85f;
        } else if (ratio == 1.25f) { // 5:4
            scale = 0.7f;
        } else if (ratio == 1.33333337f) { // 4:3
            scale = 0.75f;
        }

        cs.scaleFactor = scale;
    }

    Vector2 getCanvasResolution()
    {
        // Canvas size in parent units: rect size times local scale on each axis.
        return new Vector2(rt.rect.width * rt.localScale.x, rt.rect.height * rt.localScale.y);
    }
}
