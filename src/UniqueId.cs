using UnityEngine;

[ExecuteInEditMode]
public class UniqueId : MonoBehaviour 
{
    /// <summary>
    /// The field stays public so Unity serializes it; the attribute marks it for the identifier
    /// drawer.
    /// </summary>
    [UniqueIdentifier]
    // Normally this would be a private variable but we set the visibility to public 
    // so that Unity's serialization system knows about it.
    public string ID;

    void Awake() 
    {
        
    }

    public void ResetID()
    {
        
    }
}
