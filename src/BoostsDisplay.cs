/*
 * Shows a label and an icon for one active boost on a Character entity, chosen from a fixed
 * priority list of specials. refreshStats picks the first listed special the character has and
 * passes it to showBoost. Setting currentBoost looks up the matching skill asset, which supplies
 * the displayed name, the icon and the help text. When the character has none of the listed
 * specials, both elements are hidden.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BoostsDisplay : CharacterStatUI
{
    [SerializeField]
    private TextMeshProUGUI boostDisplay;
    [SerializeField]
    private Image boostIcon;

    private UsableSpecial _currentBoost;
    /// <summary>
    /// Every assignment recomputes asset, so asset always follows the current boost. A special with
    /// no matching skill asset leaves asset null.
    /// </summary>
    private UsableSpecial currentBoost
    {
        get => _currentBoost;
        set
        {
            _currentBoost = value;
            asset = AssetFinder.AllSkills.FirstOrDefault(s => s.Special == value);
        }
    }

    private SkillAsset asset;

    protected override void Awake()
    {
        base.Awake();

        // Both elements start hidden until a refresh finds a boost.
        if (boostDisplay) boostDisplay.gameObject.SetActive(false);
        if (boostIcon) boostIcon.gameObject.SetActive(false);
    }

    protected override void refreshStats()
    {
        if (boostDisplay || boostIcon)
        {
            if (entity != null && entity is Character)
            {
                var character = (Character)entity;

                // The order of these checks sets the priority: a character that has both WarCry
                // and Aim shows only WarCry.
                if (character.HasSpecial(UsableSpecial.WarCry))
                {
                    showBoost(UsableSpecial.WarCry);
                } else if(character.HasSpecial(UsableSpecial.Cutter))
                {
                    showBoost(UsableSpecial.Cutter);
                }
                else if (character.HasSpecial(UsableSpecial.Distract))
                {
                    showBoost(UsableSpecial.Distract);
                }
                else if (character.HasSpecial(UsableSpecial.Aim))
                {
                    showBoost(UsableSpecial.Aim);
                }
                else if (character.HasSpecial(UsableSpecial.Pierce))
                {
                    showBoost(UsableSpecial.Pierce);
                }
                else if (character.HasSpecial(UsableSpecial.Overclock))
                {
                    showBoost(UsableSpecial.Overclock);
                }
                else if (character.HasSpecial(UsableSpecial.FireOneAction))
                {
                    showBoost(UsableSpecial.FireOneAction);
                }
                else
                {
                    currentBoost = UsableSpecial.None;

                    if (boostDisplay) boostDisplay.gameObject.SetActive(false);
                    if (boostIcon) boostIcon.gameObject.SetActive(false);
                }

            }



        }
    }

    protected override void showHelpHover()
    {
        // No help is raised when no skill asset matched the current boost.
        if (asset != null)
        {
            GameEvents.Events.instance.Raise(new GameEvents.ShowHelpEvent
            {
                Title = asset.NameDisplay,
                Text = asset.DescriptionDisplay,
                Icon = asset.IconLargeDisplay,
                GO = gameObject
            });
        }
    }

    private void showBoost(UsableSpecial special)
    {
        currentBoost = special;

        // Without a matching asset, both elements keep their previous visibility and content.
        if (asset != null)
        {
            if (boostDisplay)
            {
                boostDisplay.gameObject.SetActive(true);
                boostDisplay.text = asset.NameDisplay;
            }

            if (boostIcon)
            {
                boostIcon.gameObject.SetActive(true);
                boostIcon.sprite = asset.IconDisplay;
            }
        }
    }
}
