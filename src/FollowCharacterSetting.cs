/*
 * Shows an icon on a character entry when that character is the follow leader or the follow
 * trailer, and hides it otherwise. The leader uses the point stat's display icon and the trailer
 * uses the trailer stat's. The icon is refreshed by SetCharacter and by every
 * FollowModeUpdatedEvent received while the component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using GameEvents;

public class FollowCharacterSetting : MonoBehaviour, ICharacter
{
    [SerializeField]
    private Image icon = null;

    private Character character;

    /// <summary>
    /// Looked up lazily and cached. If no stat of this type exists, the field stays null and the
    /// search runs again on the next read.
    /// </summary>
    private PlayerStat _point = null;
	private PlayerStat point
    {
        get
        {
			if (_point == null)
            {
                _point = AssetFinder.AllStats.FirstOrDefault(s => s.StatType == PlayerStat.Type.Point);
            }
            return _point;
        }
    }

    private PlayerStat _trailer = null;

	private PlayerStat trailer
    {
        get
        {
			if (_trailer == null)
            {
                _trailer = AssetFinder.AllStats.FirstOrDefault(s => s.StatType == PlayerStat.Type.Trailer);
            }
            return _trailer;
        }
    }

    public void SetCharacter(Character character)
    {
        this.character = character;
        updateIcon();
    }
    private void OnEnable()
    {
        Events.instance.AddListener<FollowModeUpdatedEvent>(onFollowModeUpdated);
    }

    private void OnDisable()
    {
        Events.instance.RemoveListener<FollowModeUpdatedEvent>(onFollowModeUpdated);
    }

    private void onFollowModeUpdated(FollowModeUpdatedEvent e)
    {
        updateIcon();
    }

    private void updateIcon()
    {
        // The icon is switched on first and switched off only when the character holds neither
        // role.
        icon.enabled = true;
        // The leader is checked first, so a character that matches both roles gets the point icon.
        if (character == GameState.FollowLeader)
        {
            icon.sprite = point.IconDisplay;
        }
        else if (character == GameState.FollowTrailer)
        {
            icon.sprite = trailer.IconDisplay;
        }
        else
        {
            icon.enabled = false;
        }
    }
}
