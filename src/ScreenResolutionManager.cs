using System;
using GameEvents;
using UnityEngine;

/// <summary>
/// The screen resolutions the game can use, the one in use, and which size class it falls in.
/// Kept beside the game manager, it changes the resolution and the full-screen mode when the
/// settings ask, remembers the size chosen for each mode in Settings, and starts with the size
/// remembered for the current mode.
/// </summary>
public class ScreenResolutionManager : MonoBehaviour
{
    /// <summary>
    /// Screens below 1080 lines, exactly 1080 lines, and above.
    /// </summary>
    public enum ScreenSize
    {
        r720p,
        r1080p,
        rLarger
    }

    public static Resolution[] AvailableResolutions
    {
        get { return Screen.resolutions; }
    }

    /// <summary>
    /// The size of the game's screen or window.
    /// </summary>
    public static Resolution CurrentResolution
    {
        get { return new Resolution { width = Screen.width, height = Screen.height }; }
    }

    /// <summary>
    /// The position of the current resolution among the available ones, or -1 if it is not one
    /// of them.
    /// </summary>
    public static int CurrentResolutionIndex
    {
        get
        {
            Resolution current = CurrentResolution;
            return Array.FindIndex(AvailableResolutions, r => r.width == current.width && r.height == current.height);
        }
    }

    public static ScreenSize CurrentScreen
    {
        get
        {
            int height = CurrentResolution.height;
            if (height < 1080)
            {
                return ScreenSize.r720p;
            }
            if (height == 1080)
            {
                return ScreenSize.r1080p;
            }
            return ScreenSize.rLarger;
        }
    }

    private void Awake()
    {
        setResolution(Screen.fullScreen);
    }

    private void OnEnable()
    {
        Events.instance.AddListener<UpdateScreenResolutionEvent>(onUpdateScreenResolution);
        Events.instance.AddListener<UpdateFullscreenEvent>(onUpdateFullscreen);
    }

    private void OnDisable()
    {
        Events.instance.RemoveListener<UpdateScreenResolutionEvent>(onUpdateScreenResolution);
        Events.instance.RemoveListener<UpdateFullscreenEvent>(onUpdateFullscreen);
    }

    /// <summary>
    /// The resolution at the index becomes the size of the current mode.
    /// </summary>
    private void onUpdateScreenResolution(UpdateScreenResolutionEvent e)
    {
        Resolution resolution = AvailableResolutions[e.Index];
        if (Screen.fullScreen)
        {
            Settings.FullscreenWidth = resolution.width;
            Settings.FullscreenHeight = resolution.height;
        }
        else
        {
            Settings.WindowedWidth = resolution.width;
            Settings.WindowedHeight = resolution.height;
        }
        setResolution(Screen.fullScreen);
    }

    private void onUpdateFullscreen(UpdateFullscreenEvent e)
    {
        setResolution(e.Fullscreen);
    }

    /// <summary>
    /// Switches to the mode at the size remembered for it; a mode without one keeps the current
    /// size.
    /// </summary>
    private static void setResolution(bool fullscreen)
    {
        int width = fullscreen ? Settings.FullscreenWidth : Settings.WindowedWidth;
        int height = fullscreen ? Settings.FullscreenHeight : Settings.WindowedHeight;
        if (width <= 0 || height <= 0)
        {
            width = Screen.width;
            height = Screen.height;
        }
        if (width == Screen.width && height == Screen.height && fullscreen == Screen.fullScreen)
        {
            return;
        }
        Debug.LogFormat("screen {0} x {1} {2}", width, height, fullscreen ? "full screen" : "windowed");
        Screen.SetResolution(width, height, fullscreen);
        Events.instance.Raise(new NewScreenResolutionsEvent());
    }
}
