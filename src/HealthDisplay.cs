/*
 * Shows a target's current and maximum health as text, recolouring the current value by how low it
 * is. The target is stored by SetDamageable and read again on each stats refresh event, so the
 * text follows later health changes. SetEntity and SetCharacter both funnel into SetDamageable.
 */
using GameEvents;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HealthDisplay : MonoBehaviour, ICharacter {

    [SerializeField]
    private Image healthIcon;

    [SerializeField]
    private TextMeshProUGUI healthValue;

    [SerializeField]
    private TextMeshProUGUI healthMaxValue;

    private IDamageable damageable;

    /// <summary>
    /// Colour the text had in the scene, restored when health is not low.
    /// </summary>
    private Color normalColor;

    private void Awake() {
        if(healthValue) {
            // Captured before any recolouring so the first low-health colour never becomes the
            // normal one.
            normalColor = healthValue.color;
        }
    }

    private void OnEnable() {
        Events.instance.AddListener<RefreshStatsEvent>(onRefresh);
    }

    private void OnDisable() {
        Events.instance.RemoveListener<RefreshStatsEvent>(onRefresh);
    }

	private void Start () {
	}

    private void onRefresh(RefreshStatsEvent e) {
        // Does nothing until a target has been set.
        if(damageable != null) {
            SetDamageable(damageable);
        }
    }

    public void SetDamageable(IDamageable damageable) {
        this.damageable = damageable;
        if(healthValue) {
            healthValue.text = this.damageable.Health.ToString();
            // Below 5 health the text turns red. Orange applies only to targets with more than 10
            // max health and less than 8 health; otherwise the text keeps its own colour.
            if(this.damageable.Health < 5) {
                healthValue.color = GameColors.Red;
            } else if(this.damageable.HealthMax > 10 && this.damageable.Health < 8) {
                healthValue.color = GameColors.Orange;
            } else {
                healthValue.color = normalColor;
            }
        }
        if(healthMaxValue) {
            healthMaxValue.text = this.damageable.HealthMax.ToString();
        }
    }

    public void SetEntity(IEntity entity) {
        Debug.Log(string.Format("set entity {0}", entity.Name));
        // Entities that cannot take damage leave the display unchanged.
        if(entity is IDamageable) {
            SetDamageable (entity as IDamageable);
        }
    }

    public void SetCharacter(Character details) {
        if (details != null) {
            SetDamageable(details);
        }
    }
}
