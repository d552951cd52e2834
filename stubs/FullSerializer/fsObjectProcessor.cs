// Stand-in for FullSerializer's fsObjectProcessor (per-type serialization hooks), written for this project.
using System;

namespace FullSerializer
{
    /// <summary>
    /// Hooks run for every object whose type carries [fsObject(Processor = typeof(X))].
    /// OnBeforeSerialize runs before the object's members are written; OnAfterDeserialize runs once
    /// the object and all the objects it holds have been read back. A processor instance is made
    /// once per fsSerializer and shared by every object it processes.
    /// </summary>
    public abstract class fsObjectProcessor
    {
        public virtual void OnBeforeSerialize(Type storageType, object instance)
        {
        }

        public virtual void OnAfterDeserialize(Type storageType, object instance)
        {
        }
    }
}
