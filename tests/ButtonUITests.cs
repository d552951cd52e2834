/*
 * Checks that a ButtonUI ignores both pointer clicks and submit events while it is not
 * interactable, using a subclass that counts its onClick calls.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static TestEnvironment;

public class ButtonUITests
{
    /// <summary>
    /// Counts onClick calls, so the test sees whether a click got through.
    /// </summary>
    private class CountingButton : ButtonUI
    {
        public int Clicks;

        protected override void onClick()
        {
            Clicks++;
        }
    }

    private static CountingButton createButton()
    {
        return new GameObject("Button").AddComponent<CountingButton>();
    }

    private static void submit(ButtonUI button)
    {
        // Sends a submit event through the current EventSystem straight to the button.
        ExecuteEvents.Execute(button.gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
    }

    [Fact]
    public void ClickOnNonInteractableButtonIsIgnored()
    {
        CountingButton button = createButton();
        button.Interactable = false;

        Click(button.gameObject);
        submit(button);
        Assert.Equal(0, button.Clicks);

        // Switched back on, one click must count, so the zero above came from the flag.
        button.Interactable = true;
        Click(button.gameObject);
        Assert.Equal(1, button.Clicks);
    }
}
