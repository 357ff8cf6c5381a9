// Stand-in for the AssetBundles library: a bundle loaded in RAM, its assets made from the bundle file as the editor serialized them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Text.Json;
using UnityEngine;
using Object = UnityEngine.Object;

namespace AssetBundles
{
    /// <summary>
    /// A bundle file is JSON: {"assets":[{"type":"TierImagesBundleData","name":"tier_100_img","fields":{…}}]}. Each asset is
    /// made (a ScriptableObject as CreateInstance makes it), then its serialized fields are set from "fields"; a field of an
    /// asset type names another asset of the same bundle.
    /// </summary>
    public class LoadedAssetBundle
    {
        internal LoadedAssetBundle(string name, byte[] data)
        {
            allAssets = new Object[0];
            try
            {
                allAssets = Read(data);
            }
            catch (Exception ex)
            {
                Debug.LogError("AssetBundles: bundle " + name + " cannot be read: " + ex.Message);
            }
        }

        public Object[] allAssets { get; private set; }

        /// <summary>Forgets the assets; with unloadAllLoadedObjects, destroys them too.</summary>
        internal void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (Object asset in allAssets)
                {
                    Object.Destroy(asset);
                }
            }
            allAssets = new Object[0];
        }

        static Object[] Read(byte[] data)
        {
            List<Object> assets = new List<Object>();
            if (data == null || data.Length == 0)
            {
                return assets.ToArray();
            }

            using (JsonDocument document = JsonDocument.Parse(Encoding.UTF8.GetString(data)))
            {
                JsonElement list;
                if (!document.RootElement.TryGetProperty("assets", out list))
                {
                    return assets.ToArray();
                }

                Dictionary<string, Object> byName = new Dictionary<string, Object>();
                List<KeyValuePair<Object, JsonElement>> toFill = new List<KeyValuePair<Object, JsonElement>>();
                foreach (JsonElement entry in list.EnumerateArray())
                {
                    string typeName = entry.GetProperty("type").GetString();
                    string name = entry.GetProperty("name").GetString();
                    Object asset = Create(typeName);
                    if (asset == null)
                    {
                        Debug.LogWarning("AssetBundles: no asset type " + typeName + " for " + name);
                        continue;
                    }
                    asset.name = name;
                    assets.Add(asset);
                    byName[name] = asset;
                    JsonElement fields;
                    if (entry.TryGetProperty("fields", out fields))
                    {
                        toFill.Add(new KeyValuePair<Object, JsonElement>(asset, fields));
                    }
                }

                foreach (KeyValuePair<Object, JsonElement> pair in toFill)
                {
                    Fill(pair.Key, pair.Value, byName);
                }
            }
            return assets.ToArray();
        }

        static Object Create(string typeName)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType(typeName) ?? assembly.GetType("UnityEngine." + typeName);
                if (type == null || !typeof(Object).IsAssignableFrom(type) || type.IsAbstract)
                {
                    continue;
                }
                if (typeof(ScriptableObject).IsAssignableFrom(type))
                {
                    return ScriptableObject.CreateInstance(type);
                }
                if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
                {
                    return (Object)Activator.CreateInstance(type);
                }
            }
            return null;
        }

        static void Fill(object target, JsonElement fields, Dictionary<string, Object> assets)
        {
            foreach (JsonProperty property in fields.EnumerateObject())
            {
                FieldInfo field = FindField(target.GetType(), property.Name);
                if (field != null)
                {
                    field.SetValue(target, Value(property.Value, field.FieldType, assets));
                }
            }
        }

        static FieldInfo FindField(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                FieldInfo field = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (field != null)
                {
                    return field;
                }
            }
            return null;
        }

        static object Value(JsonElement json, Type type, Dictionary<string, Object> assets)
        {
            if (json.ValueKind == JsonValueKind.Null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type == typeof(string)) return json.GetString();
            if (type == typeof(int)) return json.GetInt32();
            if (type == typeof(float)) return json.GetSingle();
            if (type == typeof(bool)) return json.GetBoolean();
            if (type.IsEnum)
            {
                return json.ValueKind == JsonValueKind.String ? Enum.Parse(type, json.GetString()) : Enum.ToObject(type, json.GetInt32());
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                Object asset;
                return assets.TryGetValue(json.GetString(), out asset) && type.IsInstanceOfType(asset) ? asset : null;
            }
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                foreach (JsonElement item in json.EnumerateArray())
                {
                    list.Add(Value(item, element, assets));
                }
                if (!type.IsArray)
                {
                    return list;
                }
                Array array = Array.CreateInstance(element, list.Count);
                list.CopyTo(array, 0);
                return array;
            }

            // a struct such as Vector3, or a [Serializable] class: its fields
            object value = Activator.CreateInstance(type);
            Fill(value, json, assets);
            return value;
        }
    }
}
