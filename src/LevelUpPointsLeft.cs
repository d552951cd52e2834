/*
 * Shows how many level-up points are left, rewriting the text on each ChangeStatPointEvent
 * received while the component is enabled.
 */
using UnityEngine;
using TMPro;
using GameEvents;

public class LevelUpPointsLeft : MonoBehaviour
{
    [SerializeField]
    TextMeshProUGUI pointsDisplay;

    void Awake()
    {

    }

    void OnEnable()
    {
        Events.instance.AddListener<ChangeStatPointEvent>(onChangePoints);
    }

    void OnDisable()
    {
        Events.instance.RemoveListener<ChangeStatPointEvent>(onChangePoints);
    }

    void Start()
    {

    }

    void onChangePoints(ChangeStatPointEvent e)
    {
        pointsDisplay.text = e.PointsLeft.ToString();
    }

}
