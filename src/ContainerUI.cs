/*
 * Opens a loot container window when an OpenContainerEvent arrives, showing the container's name
 * and its first reward, and registers the window's panel so it takes input. The close and collect
 * buttons both raise a CloseContainerEvent. Its handler raises a CollectContainerEvent for the
 * held container when that container has loot, then hides the window and releases input. A cancel
 * from the panel only hides the window and releases input. Awake must create the panel before
 * OnEnable subscribes to it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using GameEvents;

public class ContainerUI : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI containerName = null;

    [SerializeField]
    private GameObject containerUI = null;

    [SerializeField]
    private ButtonUI collectButton = null;

    [SerializeField]
    private ButtonUI closeButton = null;

    [SerializeField]
    private GameObject displayItem = null;

    [SerializeField]
    private GameObject displayTier = null;

    private LootContainer container = null;

    private UIPanel panel;

    private void Awake()
    {
        // The window is switched on while its panel component is fetched or added and the buttons
        // are wired, then switched off again so it starts hidden.
        containerUI.SetActive(true);
        panel = UIUtils.GetOrAddComponent<UIPanel>(containerUI);
        // Both buttons share one handler, so collecting and closing behave the same way.
        closeButton.OnClick += onCloseClicked;
        collectButton.OnClick += onCloseClicked;
        containerUI.SetActive(false);
    }

    private void OnEnable()
    {
        Events.instance.AddListener<OpenContainerEvent>(onOpen);
        Events.instance.AddListener<CloseContainerEvent>(onClose);
        panel.OnCancelEvent += onCancel;
    }

    private void OnDisable()
    {
        Events.instance.RemoveListener<OpenContainerEvent>(onOpen);
        Events.instance.RemoveListener<CloseContainerEvent>(onClose);
        panel.OnCancelEvent -= onCancel;
    }

    private void onOpen(OpenContainerEvent e)
    {
        container = e.Container;
        containerUI.SetActive(true);
        containerName.text = e.Container.Name;
        if (e.Container != null && e.Container.Loot != null && e.Container.Loot.Rewards != null && e.Container.Loot.Rewards.Count > 0)
        {
            // Only the first reward is displayed, even when the loot holds several.
            MissionReward reward = e.Container.Loot.Rewards[0];
            displayItem.SetActive(true);
            // SendMessage calls SetDisplayItem on the components of displayItem, passing the
            // reward as its argument.
            displayItem.SendMessage("SetDisplayItem", reward);
            // displayTier is optional. When it is assigned, it shows only for equipment rewards
            // and is hidden for every other reward type.
            if (displayTier && reward.Equipment != null)
            {
                displayTier.SetActive(true);
                displayTier.SendMessage("SetEquipment", reward.Equipment);
            }
            else if (displayTier)
            {
                displayTier.SetActive(false);
            }
        }
        else
        {
            displayItem.SetActive(false);
        }

        // The panel stays registered for input until onCancel or onClose removes it.
        InputConsolidated.AddPanel(panel);
    }

    /// <summary>
    /// Cancel only hides the window and gives input back: it raises no close event, so no collect
    /// event is sent.
    /// </summary>
    private void onCancel(UIPanel p)
    {
        // Cancel events from other panels are ignored.
        if (p == panel)
        {
            containerUI.SetActive(false);
            InputConsolidated.RemovePanel(panel);
        }
    }

    private void onCloseClicked()
    {
        Events.instance.Raise(new HideHelpEvent());
        Events.instance.Raise(new CloseContainerEvent());
    }

    private void onClose(CloseContainerEvent e)
    {
        // container is the one saved by the last onOpen. A close while it is null, or while it has
        // no loot, only hides the window.
        if (container != null && container.Loot != null)
        {
            Events.instance.Raise(new CollectContainerEvent()
            {
                Container = container
            });
        }

        containerUI.SetActive(false);
        InputConsolidated.RemovePanel(panel);
    }
}
