using System;
using FullSerializer;

/// <summary>
/// FullSerializer processor for the model types marked [fsObject(Processor = typeof(SerializableProcessor))]:
/// calls ISerializable.OnSerializing before the object is written and ISerializable.OnDeserialized
/// once it has been read back, so the object can rebind its assets by id.
/// </summary>
public class SerializableProcessor : fsObjectProcessor
{
    public override void OnBeforeSerialize(Type storageType, object instance)
    {
        ISerializable serializable = instance as ISerializable;
        if (serializable != null)
        {
            serializable.OnSerializing();
        }
    }

    public override void OnAfterDeserialize(Type storageType, object instance)
    {
        ISerializable serializable = instance as ISerializable;
        if (serializable != null)
        {
            serializable.OnDeserialized();
        }
    }
}
