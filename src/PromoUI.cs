using UnityEngine;

/// <summary>
/// Promotional modal of one Type, shown by SaveDataUI when ShowPromoModalEvent asks for that type;
/// its close button hides it again.
/// </summary>
public class PromoUI : MonoBehaviour
{
    public enum PromoType
    {
        None,
        Demo,
        Convention
    }

    [SerializeField]
    private PromoType type;

    [SerializeField]
    private ButtonUI closeButton;

    public PromoType Type
    {
        get { return type; }
    }

    private void Awake()
    {
        if (closeButton)
        {
            closeButton.OnClick = () => gameObject.SetActive(false);
        }
    }
}
