using UnityEngine;

/// <summary>
/// Names the element a panel selects first; UIPanel.Select uses it when the panel has no
/// defaultSelect.
/// </summary>
public class InitialSelect : MonoBehaviour
{
    public GameObject initialSelection;
}
