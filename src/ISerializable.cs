/// <summary>
/// Hooks called around saving and loading so implementers can prepare and then rebuild their state.
/// </summary>
public interface ISerializable
{
    // Called during serialization
    void OnSerializing();

    // Called after deserialization
    void OnDeserialized();
}
