/*
 * Shows the current screen resolution as "widthxheight" in this object's Text component, refreshed
 * every tenth of a second by an endless coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ResolutionDisplayUI : MonoBehaviour
{
    private Text display;

    void Start()
    {
        display = GetComponent<Text>();
        StartCoroutine(updateResolution());
    }

    private IEnumerator updateResolution()
    {
        while (true)
        {
            display.text = string.Format("{0}x{1}", Screen.currentResolution.width, Screen.currentResolution.height);
            yield return new WaitForSeconds(.1f);
        }
    }
}
