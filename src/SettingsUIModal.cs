/*
 * A modal that sets modalVisible when ShowSettingsEvent arrives, listening only while enabled.
 */
using GameEvents;
using static GameEvents.Events;

public class SettingsUIModal : Modal
{
    protected override void OnEnable()
    {
        instance.AddListener<ShowSettingsEvent>(onShow);

        base.OnEnable();
    }

    protected override void OnDisable()
    {
        instance.RemoveListener<ShowSettingsEvent>(onShow);

        base.OnDisable();
    }

    private void onShow(ShowSettingsEvent e)
    {
        modalVisible = true;
    }
}
