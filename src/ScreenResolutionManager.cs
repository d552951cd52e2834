using System;
using UnityEngine;

/// <summary>
/// The screen resolutions the game can use, the one in use, and which size class it falls in.
/// </summary>
public static class ScreenResolutionManager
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
}
