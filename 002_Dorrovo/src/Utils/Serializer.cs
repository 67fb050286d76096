/*
 * Turns a T into JSON and back with Newtonsoft.Json, seeing only its public instance fields
 * through the nested resolver. TryDeserialize turns both a thrown parse error and a null result
 * into false plus a message, so callers branch on the result instead of catching.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Dorrovo.Utils
{
    /// <summary>
    /// JSON of the public fields; fields the type lacks are ignored, so a whole save can be read
    /// as a smaller type.
    /// </summary>
    public sealed class Serializer<T>
    {
        /// <summary>
        /// Replace builds fresh lists and objects on read instead of filling the ones that field
        /// initializers made. A list field that starts with two entries and reads three ends with
        /// three, not five.
        /// </summary>
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new PublicFieldsResolver(),
            MissingMemberHandling = MissingMemberHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        public string Serialize(T data) => JsonConvert.SerializeObject(data, Settings);

        public bool TryDeserialize(string raw, out T data, out string error)
        {
            try
            {
                data = JsonConvert.DeserializeObject<T>(raw, Settings);
                error = data == null ? "Empty data" : null;
                return data != null;
            }
            catch (Exception exception)
            {
                data = default;
                error = exception.Message;
                return false;
            }
        }

        private sealed class PublicFieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
                => objectType.GetFields(BindingFlags.Public | BindingFlags.Instance).Cast<MemberInfo>().ToList();
        }
    }
}
