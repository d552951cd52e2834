// Stand-in for FullSerializer's attributes (fsObject with its Processor, fsIgnore), written for this project.
using System;

namespace FullSerializer
{
    /// <summary>
    /// Put on a type to choose how it is serialized. Processor names an fsObjectProcessor subclass
    /// whose hooks run around the type's (de)serialization; subclasses inherit the attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface, Inherited = true)]
    public sealed class fsObjectAttribute : Attribute
    {
        public Type Processor;

        public fsObjectAttribute()
        {
        }
    }

    /// <summary>
    /// The field or property is neither written nor read.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class fsIgnoreAttribute : Attribute
    {
    }
}
