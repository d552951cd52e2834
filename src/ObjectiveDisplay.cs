using TMPro;
using UnityEngine;

/// <summary>
/// Shows an objective: its name, its goal (the asset's description filled in by
/// RandomGenerator.GetGoalDescription), and its difficulty, zone and start bonus. On a map node it
/// shows the node's objective, and hides its content for a node without one.
/// </summary>
public class ObjectiveDisplay : MonoBehaviour
{
    [SerializeField] private GameObject content;
    [SerializeField] private TextMeshProUGUI objectiveName;
    [SerializeField] private TextMeshProUGUI goal;
    [SerializeField] private TextMeshProUGUI details;

    public void SetNode(IScreenNode node)
    {
        SetObjective(node != null ? node.Objective : null);
    }

    public void SetObjective(Objective objective)
    {
        if (content)
        {
            content.SetActive(objective != null);
        }

        if (objective == null)
        {
            return;
        }

        if (objectiveName)
        {
            objectiveName.text = objective.Name;
        }

        if (goal)
        {
            goal.text = RandomGenerator.GetGoalDescription(objective.Asset.Description, objective);
        }

        if (details)
        {
            details.text = string.Format("{0} in {1}, {2} areas to the goal, start bonus {3} credits", objective.Difficulty, objective.Zone.NameDisplay, objective.Path.Count, objective.StartBonus);
        }
    }
}
