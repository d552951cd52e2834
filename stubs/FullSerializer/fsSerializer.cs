// Stand-in for FullSerializer's fsSerializer, written for this project: the rules of FullSerializer, the work done by Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace FullSerializer
{
    /// <summary>
    /// Turns objects into fsData and back.
    /// Members written: public fields, and non-public fields marked [SerializeField]; properties
    /// that have a getter and a setter (any access) when they are public auto-properties or are
    /// marked [SerializeField]. Never written: static members, indexers, compiler-made backing
    /// fields, members marked [NonSerialized] or [fsIgnore], and members whose declared type is an
    /// engine object (UnityEngine.Object, or an array/generic collection of them) — the model
    /// binds its assets again by id after loading. An engine object met through a member of
    /// another declared type is written as null. Delegate-typed members are not written.
    /// Enums are written by name. An object whose runtime type differs from the declared type
    /// gets a "$type"; every object gets an "$id", and a second mention of the same object is
    /// written as {"$ref": id}, so shared references and cycles survive a round trip.
    /// Types marked [fsObject(Processor = typeof(X))] have X.OnBeforeSerialize called before they
    /// are written and X.OnAfterDeserialize after they (and everything they hold) are read.
    /// Reading creates objects with their parameterless constructor (public or not), or without
    /// running any constructor when they have none; read values replace the ones the constructor
    /// set.
    /// </summary>
    public class fsSerializer
    {
        private readonly JsonSerializer json;

        public fsSerializer()
        {
            JsonSerializerSettings settings = new JsonSerializerSettings
            {
                ContractResolver = new ContractResolver(),
                TypeNameHandling = TypeNameHandling.Auto,
                PreserveReferencesHandling = PreserveReferencesHandling.Objects,
                ReferenceLoopHandling = ReferenceLoopHandling.Serialize,
                ObjectCreationHandling = ObjectCreationHandling.Replace,
                ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
                DateParseHandling = DateParseHandling.None,
            };
            settings.Converters.Add(new StringEnumConverter());
            settings.Converters.Add(new EngineObjectConverter());
            json = JsonSerializer.Create(settings);
        }

        public fsResult TrySerialize(Type storageType, object instance, out fsData data)
        {
            try
            {
                using (JTokenWriter writer = new JTokenWriter())
                {
                    json.Serialize(writer, instance, storageType);
                    data = new fsData(writer.Token);
                }
                return fsResult.Success;
            }
            catch (Exception e)
            {
                data = null;
                return fsResult.Fail(e);
            }
        }

        /// <summary>
        /// Reads data as storageType into result (a new object; any value already in result is
        /// replaced).
        /// </summary>
        public fsResult TryDeserialize(fsData data, Type storageType, ref object result)
        {
            try
            {
                using (JTokenReader reader = new JTokenReader(data.Token))
                {
                    result = json.Deserialize(reader, storageType);
                }
                return fsResult.Success;
            }
            catch (Exception e)
            {
                return fsResult.Fail(e);
            }
        }

        private static bool isEngineObjectType(Type type)
        {
            if (typeof(UnityEngine.Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (type.IsArray)
            {
                return isEngineObjectType(type.GetElementType());
            }
            if (type.IsGenericType)
            {
                foreach (Type argument in type.GetGenericArguments())
                {
                    if (isEngineObjectType(argument))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private static bool isSkippedType(Type type)
        {
            return isEngineObjectType(type) || typeof(Delegate).IsAssignableFrom(type);
        }

        private sealed class ContractResolver : DefaultContractResolver
        {
            private readonly Dictionary<Type, fsObjectProcessor> processors = new Dictionary<Type, fsObjectProcessor>();

            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<MemberInfo> members = new List<MemberInfo>();
                HashSet<string> names = new HashSet<string>();
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                // Most derived type first, so a member hides a base member of the same name.
                for (Type type = objectType; type != null && type != typeof(object); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(flags))
                    {
                        if (isSerializedField(field) && names.Add(field.Name))
                        {
                            members.Add(field);
                        }
                    }
                    foreach (PropertyInfo property in type.GetProperties(flags))
                    {
                        if (isSerializedProperty(property) && names.Add(property.Name))
                        {
                            members.Add(property);
                        }
                    }
                }
                return members;
            }

            private static bool isSerializedField(FieldInfo field)
            {
                if (field.IsDefined(typeof(CompilerGeneratedAttribute), false)
                    || field.IsDefined(typeof(NonSerializedAttribute), false)
                    || field.IsDefined(typeof(fsIgnoreAttribute), true)
                    || isSkippedType(field.FieldType))
                {
                    return false;
                }
                return field.IsPublic || field.IsDefined(typeof(UnityEngine.SerializeField), true);
            }

            private static bool isSerializedProperty(PropertyInfo property)
            {
                MethodInfo getter = property.GetGetMethod(true);
                if (getter == null || property.GetSetMethod(true) == null
                    || property.GetIndexParameters().Length > 0
                    || property.IsDefined(typeof(fsIgnoreAttribute), true)
                    || isSkippedType(property.PropertyType))
                {
                    return false;
                }
                if (property.IsDefined(typeof(UnityEngine.SerializeField), true))
                {
                    return true;
                }
                return getter.IsPublic && getter.IsDefined(typeof(CompilerGeneratedAttribute), false);
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Ignored = false;
                property.Readable = true;
                FieldInfo field = member as FieldInfo;
                property.Writable = field != null ? !field.IsInitOnly : ((PropertyInfo)member).GetSetMethod(true) != null;
                return property;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract contract = base.CreateObjectContract(objectType);
                if (objectType.IsValueType)
                {
                    // Values are copied, never shared: no "$id".
                    contract.IsReference = false;
                }
                if (!objectType.IsValueType && !objectType.IsAbstract && !objectType.IsInterface
                    && objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                {
                    contract.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
                    contract.DefaultCreatorNonPublic = false;
                }

                fsObjectAttribute attribute = (fsObjectAttribute)Attribute.GetCustomAttribute(objectType, typeof(fsObjectAttribute), true);
                if (attribute != null && attribute.Processor != null)
                {
                    fsObjectProcessor processor = getProcessor(attribute.Processor);
                    contract.OnSerializingCallbacks.Add((instance, context) => processor.OnBeforeSerialize(objectType, instance));
                    contract.OnDeserializedCallbacks.Add((instance, context) => processor.OnAfterDeserialize(objectType, instance));
                }
                return contract;
            }

            private fsObjectProcessor getProcessor(Type processorType)
            {
                lock (processors)
                {
                    fsObjectProcessor processor;
                    if (!processors.TryGetValue(processorType, out processor))
                    {
                        processor = (fsObjectProcessor)Activator.CreateInstance(processorType);
                        processors.Add(processorType, processor);
                    }
                    return processor;
                }
            }
        }

        /// <summary>
        /// Engine objects (assets, components) are not part of a saved model: written as null,
        /// read as null.
        /// </summary>
        private sealed class EngineObjectConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                return typeof(UnityEngine.Object).IsAssignableFrom(objectType);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                writer.WriteNull();
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                reader.Skip();
                return null;
            }
        }
    }
}
