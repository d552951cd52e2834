/*
 * Shows the current scene's music in a display object when enabled. With isLoading set, the
 * display is hidden and shown only after 0.4 s; otherwise it is shown at once.
 */
using System.Collections;
using UnityEngine;

public class MusicDisplay : MonoBehaviour
{
    [SerializeField] private GameObject musicDisplay;
    [SerializeField] private bool isLoading;

    void OnEnable()
    {
        if (isLoading) {
            StartCoroutine(startLoading());
        } else {
            showMusic();
        }
    }

    IEnumerator startLoading()
    {
        if (musicDisplay)
            musicDisplay.SetActive(false);
        
        yield return new WaitForSeconds(0.4f);

        showMusic();
        yield break;
    }

    private void showMusic()
    {
        if (musicDisplay) {
            // The display is shown only when a GameManager and its scene data exist outside the
            // title scene, and hidden otherwise. SendMessage passes Music to SetDisplayItem on the
            // display's components, and only when Music is set.
            if (GameManager.instance != null && GameManager.instance.SceneData != null && !GameManager.IsTitleScene) {
                musicDisplay.SetActive(true);
                if (GameManager.instance.SceneData.Music != null)
                    musicDisplay.SendMessage("SetDisplayItem", GameManager.instance.SceneData.Music);
            }  else {
                musicDisplay.SetActive(false);
            }
        }
    }
}
