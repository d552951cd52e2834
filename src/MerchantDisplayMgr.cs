/*
 * Drives a Modal that shows the merchant screen on ShowMerchantEvent and hides it on
 * HideMerchantEvent. Each change sets modalVisible together with the optional backdrop and help
 * objects. Its OnEnable and OnDisable only add and remove these two listeners.
 */
using UnityEngine;
using GameEvents;

public class MerchantDisplayMgr : Modal
{
    [SerializeField]
    private GameObject backdrop = null;

    [SerializeField]
    private GameObject help = null;

    private void Start()
    {
        // The merchant starts hidden, with its backdrop and help off.
        modalVisible = false;
        if (backdrop)
        {
            backdrop.SetActive(false);
        }
        if (help)
        {
            help.SetActive(false);
        }
    }

    protected override void OnEnable()
    {
        Events.instance.AddListener<ShowMerchantEvent>(onShowMerchant);
        Events.instance.AddListener<HideMerchantEvent>(onHideMerchant);
    }

    protected override void OnDisable()
    {
        Events.instance.RemoveListener<ShowMerchantEvent>(onShowMerchant);
        Events.instance.RemoveListener<HideMerchantEvent>(onHideMerchant);
    }

    private void onShowMerchant(ShowMerchantEvent e)
    {
        modalVisible = true;
        if (backdrop)
        {
            backdrop.SetActive(true);
        }
        if (help)
        {
            help.SetActive(true);
        }
        Mission mission = e.Mission;
        // An event without a mission falls back to the current mission.
        if (mission == null)
        {
            mission = GameState.CurrentMission;
        }
        // SendMessage calls SetMission on the components of the inherited modal object, which
        // fills the merchant view for that mission.
        modal.SendMessage("SetMission", mission);
    }

    private void onHideMerchant(HideMerchantEvent e)
    {
        modalVisible = false;
        if (backdrop)
        {
            backdrop.SetActive(false);
        }
        if (help)
        {
            help.SetActive(false);
        }
    }
}
