// Stand-in for FullSerializer (open-source JSON serializer): the real package's member rules, with Newtonsoft.Json doing the reading and writing.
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
    /// Marks a non-public field or property that is written and read.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class fsPropertyAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a public member that is not written.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class fsIgnoreAttribute : Attribute
    {
    }

    public struct fsResult
    {
        public static readonly fsResult Success = new fsResult();

        /// <summary>
        /// Only the error text is kept here, unlike FullSerializer, whose fsResult also gathers
        /// warning messages and offers checks such as AssertSuccess.
        /// </summary>
        private string m_error;

        public bool Succeeded { get { return m_error == null; } }
        public bool Failed { get { return m_error != null; } }

        public static fsResult Fail(string error)
        {
            return new fsResult { m_error = error };
        }

        public override string ToString()
        {
            return Succeeded ? "Success" : "Failure: " + m_error;
        }
    }

    /// <summary>
    /// A JSON value; here a wrapper around a Newtonsoft JToken.
    /// </summary>
    public sealed class fsData
    {
        internal readonly JToken Token;

        /// <summary>
        /// Only this assembly can build an fsData in this stub, and it offers no way to read the
        /// value, unlike FullSerializer, whose fsData has public constructors for each JSON kind
        /// and accessors such as AsDictionary.
        /// </summary>
        internal fsData(JToken token)
        {
            Token = token;
        }

        public override string ToString()
        {
            return fsJsonPrinter.CompressedJson(this);
        }
    }

    public static class fsJsonParser
    {
        /// <summary>
        /// Throws on malformed JSON, as the real single-argument overload does.
        /// </summary>
        public static fsData Parse(string input)
        {
            // Only the single-argument Parse exists in this stub, unlike FullSerializer, which
            // also has Parse(input, out data) that reports malformed JSON through an fsResult
            // instead of throwing.
            using (var reader = new JsonTextReader(new System.IO.StringReader(input)) { DateParseHandling = DateParseHandling.None })
            {
                return new fsData(JToken.ReadFrom(reader));
            }
        }
    }

    public static class fsJsonPrinter
    {
        /// <summary>
        /// Compressed output is the only form in this stub, unlike FullSerializer, whose printer
        /// also has PrettyJson.
        /// </summary>
        public static string CompressedJson(fsData data)
        {
            return data.Token.ToString(Formatting.None);
        }
    }

    /// <summary>
    /// Writes public fields, public auto-properties and (inherited too) fields or properties marked
    /// [fsProperty] or [SerializeField]; skips [NonSerialized], [fsIgnore], delegates and statics.
    /// JSON member names are the C# names. Objects without a parameterless constructor are created
    /// uninitialised. Reading into an existing instance fills it in place, nested objects included.
    /// </summary>
    public class fsSerializer
    {
        private readonly JsonSerializer m_json = JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new ContractResolver(),
            Converters = { new StringEnumConverter() },
            DateParseHandling = DateParseHandling.None,
        });

        public fsResult TrySerialize<T>(T instance, out fsData data)
        {
            try
            {
                data = new fsData(instance == null ? JValue.CreateNull() : JToken.FromObject(instance, m_json));
                return fsResult.Success;
            }
            catch (Exception e)
            {
                data = new fsData(JValue.CreateNull());
                return fsResult.Fail(e.Message);
            }
        }

        public fsResult TryDeserialize<T>(fsData data, ref T instance)
        {
            try
            {
                bool container = data.Token is JObject || data.Token is JArray;
                if (instance != null && container && !typeof(T).IsValueType)
                {
                    using (JsonReader reader = data.Token.CreateReader())
                    {
                        m_json.Populate(reader, instance);
                    }
                }
                else
                {
                    instance = data.Token.ToObject<T>(m_json);
                }
                return fsResult.Success;
            }
            catch (Exception e)
            {
                return fsResult.Fail(e.Message);
            }
        }

        private sealed class ContractResolver : DefaultContractResolver
        {
            private const BindingFlags kDeclared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

            public ContractResolver()
            {
                IgnoreSerializableInterface = true;
                IgnoreSerializableAttribute = true;
            }

            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var members = new List<MemberInfo>();
                var names = new HashSet<string>();
                for (Type type = objectType; type != null && type != typeof(object); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(kDeclared))
                    {
                        if (IsWritten(field) && names.Add(field.Name))
                        {
                            members.Add(field);
                        }
                    }
                    foreach (PropertyInfo property in type.GetProperties(kDeclared))
                    {
                        if (IsWritten(property) && names.Add(property.Name))
                        {
                            members.Add(property);
                        }
                    }
                }
                // A struct with nothing to write by these rules (Vector2Int keeps private fields
                // behind plain properties) writes its public read-write properties instead, as a
                // project converter would; otherwise a saved grid position would come back as 0,0.
                if (members.Count == 0 && objectType.IsValueType)
                {
                    foreach (PropertyInfo property in objectType.GetProperties(BindingFlags.Instance | BindingFlags.Public))
                    {
                        if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0)
                        {
                            members.Add(property);
                        }
                    }
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.PropertyName = member.Name;
                property.Readable = true;
                property.Writable = true;
                property.Ignored = false;
                return property;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract contract = base.CreateObjectContract(objectType);
                if (!objectType.IsValueType && !objectType.IsAbstract)
                {
                    ConstructorInfo constructor = objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                    if (constructor == null)
                    {
                        contract.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
                    }
                    else
                    {
                        contract.DefaultCreator = () => constructor.Invoke(null);
                    }
                    contract.DefaultCreatorNonPublic = false;
                }
                return contract;
            }

            private static bool IsWritten(FieldInfo field)
            {
                if (field.Name.Contains("<") || typeof(Delegate).IsAssignableFrom(field.FieldType)
                    || field.IsDefined(typeof(NonSerializedAttribute)) || field.IsDefined(typeof(fsIgnoreAttribute)))
                {
                    return false;
                }
                return field.IsPublic || field.IsDefined(typeof(fsPropertyAttribute)) || field.IsDefined(typeof(UnityEngine.SerializeField));
            }

            private static bool IsWritten(PropertyInfo property)
            {
                if (property.GetIndexParameters().Length > 0 || typeof(Delegate).IsAssignableFrom(property.PropertyType)
                    || property.IsDefined(typeof(fsIgnoreAttribute)))
                {
                    return false;
                }
                if (property.IsDefined(typeof(fsPropertyAttribute)))
                {
                    return true;
                }
                bool autoProperty = property.DeclaringType.GetField("<" + property.Name + ">k__BackingField", kDeclared) != null;
                return property.CanRead && property.CanWrite && property.GetGetMethod(false) != null && autoProperty;
            }
        }
    }
}
