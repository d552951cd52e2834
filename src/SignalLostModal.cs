/*
 * A modal that sets modalVisible on SignalLostEvent. The listener is added before base.OnEnable
 * runs.
 */
using GameEvents;
using static GameEvents.Events;

public class SignalLostModal : Modal
{
    protected override void OnEnable()
    {
        instance.AddListener<SignalLostEvent>(onSignalLost);

        base.OnEnable();
    }

    protected override void OnDisable()
    {
        instance.RemoveListener<SignalLostEvent>(onSignalLost);

        base.OnDisable();
    }

    private void onSignalLost(SignalLostEvent e)
    {
        modalVisible = true;
    }
}
