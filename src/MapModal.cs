/*
 * Toggles the full map modal through game events rather than direct calls. Update reads map input
 * and raises ExpandMapEvent when the map is closed, or HideMapEvent when it is open. The expand
 * request comes back as a ShowMapEvent carrying the texture. onShowMap applies that texture,
 * pushes the panel onto the input stack and marks ActionConfirmUI open, and closeMap reverses
 * those steps.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapModal : Modal
{
    [SerializeField]
    private ButtonUI closeButton;

    private RawImage rawImage;
    
    protected override void Awake()
    {
        // Set before base.Awake, so the flag is already in place when the base modal initializes.
        addToInputStack = true;
        base.Awake();
        
        // The serialized button is replaced by the first ButtonUI under the modal. Its click
        // raises the hide event rather than closing directly, so every HideMapEvent listener
        // reacts.
        closeButton = modal.GetComponentInChildren<ButtonUI>();
        if (closeButton)
        {
            closeButton.OnClick = onClickClose;
        }

        rawImage = modal.GetComponentInChildren<RawImage>();
    }

    void Update()
    {
        if (isMapTriggered)
        {
            if (!modalVisible)
            {
                GameEvents.Events.instance.Raise(new GameEvents.ExpandMapEvent());
            }
            else
            {
                GameEvents.Events.instance.Raise(new GameEvents.HideMapEvent());
            }
        }
    }

    private bool isMapTriggered
    {
        get
        {
            // No input toggles the map while a tutorial is loading.
            if (GameManager.IsTutorial && TutorialManager.IsTutorialLoading)
            {
                 return false;
            }

            // Once the map panel owns input, Open Map or Cancel on the modal layer closes it.
            // Otherwise only Open Map on the game layer opens it.
            if (panel == InputConsolidated.CurrentPanel)
            {
                return InputConsolidated.IsButtonDown("Open Map", InputConsolidated.InputLayer.Modal) || 
                       InputConsolidated.IsButtonDown("Cancel", InputConsolidated.InputLayer.Modal);
            }
            else
            {
                return InputConsolidated.IsButtonDown("Open Map", InputConsolidated.InputLayer.Game);
            }
        }
    }

    protected override void OnEnable() {
        GameEvents.Events.instance.AddListener<GameEvents.ShowMapEvent>(onShowMap);
        GameEvents.Events.instance.AddListener<GameEvents.HideMapEvent>(onHideMap);
        
        base.OnEnable();
    }
    
    protected override void OnDisable()
    {
        GameEvents.Events.instance.RemoveListener<GameEvents.ShowMapEvent>(onShowMap);
        GameEvents.Events.instance.RemoveListener<GameEvents.HideMapEvent>(onHideMap);
        
        base.OnDisable();
    }

    private void onShowMap(GameEvents.ShowMapEvent e)
    {
        modalVisible = true;
        
        if (rawImage)
        {
            rawImage.texture = e.Minimap;
        }
        
        ActionConfirmUI.IsOpen = true;
        InputConsolidated.AddPanel(panel);
    }

    private void onHideMap(GameEvents.HideMapEvent e)
    {
        closeMap();
    }

    private void onClickClose()
    {
        GameEvents.Events.instance.Raise(new GameEvents.HideMapEvent());
    }

    void closeMap()
    {
        modalVisible = false;
        
        ActionConfirmUI.IsOpen = false;
        InputConsolidated.RemovePanel(panel);
    }
}
