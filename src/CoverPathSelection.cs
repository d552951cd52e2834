/*
 * Shows a cover panel for the character at this object's position while the cursor is still, and
 * hides it while the cursor moves. Each frame, Update compares the panel's active state with the
 * cursor state and calls Show or Hide only when they differ. Show asks CoverGrouping for the cover
 * at transform.position, using the character given through SetCharacter, and fills in the icon and
 * modifier text.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CoverPathSelection : MonoBehaviour, IContextUI
{
    [SerializeField]
    private GameObject panel;
    [SerializeField]
    private Image coverIcon;
    [SerializeField]
    private TextMeshProUGUI coverModifierValue;
    
    private Character character;
    private bool clickedPoint;

    private bool shouldShow
    {
        get { return !CursorDisplay.IsCursorMoving; }
    }
    
    void Awake()
    {
        // When nothing is assigned in the inspector, falls back to the first text and image found
        // on this object or its children.
        if (coverModifierValue == null)
        {
            coverModifierValue = GetComponentInChildren<TextMeshProUGUI>();
        }
        
        if (coverIcon == null)
        {
            coverIcon = GetComponentInChildren<Image>();
        }
    }

    void Update()
    {
        // Show can leave the panel inactive when there is no cover. While the cursor stays still
        // that mismatch persists, so Show runs again every frame.
        if (panel.activeSelf != shouldShow)
        {
            if (shouldShow)
            {
                Show();
            }
            else
            {
                Hide();
            }
        }
    }

    public void SetClicked(bool clicked)
    {
        clickedPoint = clicked;
    }

    public void SetCharacter(Character c)
    {
        character = c;
    }
    
    public void SetEntity(IEntity entity)
    {
    }

    public void Show()
    {
        if (panel)
        {
            var coverGroup = CoverGrouping.New(character, transform.position, false);

            if (coverGroup != null)
            {
                var cover = coverGroup.GetSingleCover();
            
                // The panel appears only for a real cover type. For CoverType.None it is
                // deactivated, and the icon and text keep their previous values.
                panel.SetActive(cover.Type != CoverType.None);

                if (cover.Type != CoverType.None)
                {
                    if (coverIcon)
                    {
                        coverIcon.sprite = cover.IconLarge;
                        coverIcon.color = cover.Color.GetColorTransparent();
                    }
			
                    if (coverModifierValue)
                    {
                        coverModifierValue.text = cover.Modifier.ToString();
                    }                    
                }
            }
        }
        else
        {
            Hide();
        }
    }

    public void Hide()
    {
        if (panel)
        {
            panel.SetActive(false);
        }
    }

    public void Select(IEntity entity)
    {
    }

    public void Select(Vector3 location)
    {
        Show();
    }
}
