using UnityEngine;

/// <summary>
/// Base of the modals: the modal object, a child of this always-active listener, is shown and
/// hidden through modalVisible. Modals that take input get a UIPanel on the modal object.
/// </summary>
public class Modal : MonoBehaviour
{
    [SerializeField]
    protected GameObject modal;

    /// <summary>
    /// Set before base.Awake by modals that take input, so Awake gives them a panel.
    /// </summary>
    protected bool addToInputStack;

    protected UIPanel panel;

    protected bool modalVisible
    {
        get { return modal && modal.activeSelf; }
        set
        {
            if (modal)
            {
                modal.SetActive(value);
            }
        }
    }

    protected virtual void Awake()
    {
        if (addToInputStack && modal)
        {
            panel = UIUtils.GetOrAddComponent<UIPanel>(modal);
        }
    }

    /// <summary>
    /// A modal starts hidden once its Awake has found what lies under it; a subclass with a Start of
    /// its own keeps its modal as the layout left it.
    /// </summary>
    private void Start()
    {
        modalVisible = false;
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
    }
}
