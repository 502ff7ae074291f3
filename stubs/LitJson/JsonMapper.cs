// Stand-in for LitJson (namespace LitJson): JsonMapper hands on to Newtonsoft.Json with LitJson's member rules.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace LitJson
{
    public static class JsonMapper
    {
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new LitJsonContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        public static string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj, settings);
        }

        public static T ToObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, settings);
        }

        // Public instance fields (not [NonSerialized]; const and static are not instance members) and public
        // readable properties (not indexers, not [NonSerializedProperty]); enums are written as numbers.
        private class LitJsonContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<MemberInfo> members = new List<MemberInfo>();
                foreach (FieldInfo field in objectType.GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (!field.IsDefined(typeof(NonSerializedAttribute), true)) members.Add(field);
                }
                foreach (PropertyInfo property in objectType.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (property.GetGetMethod() != null && property.GetIndexParameters().Length == 0
                        && !property.IsDefined(typeof(NonSerializedPropertyAttribute), true))
                    {
                        members.Add(property);
                    }
                }
                return members;
            }
        }
    }
}
