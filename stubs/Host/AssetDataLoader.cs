// Stand-in for Unity's serialized assets and scenes (the engine is not rebuilt): reads JSON data files that
// describe ScriptableObject assets and GameObject hierarchies with their components, and fills their serialized
// fields by reflection, as Unity does when it loads an asset or a scene.
//
// File format: { "assets": [ { "id", "type", "name"?, "fields": {..} } ],
//                "objects": [ { "id", "name"?, "active"?, "tag"?, "components": [ { "type", "id"?, "fields" } ], "children": [..] } ] }
// A value "@id" refers to an asset, an object (as GameObject, Transform or the component of the field's type)
// or a component with an "id"; numbers fill one-field structs (such as IDs); JSON objects fill serializable classes,
// structs and dictionaries; arrays fill arrays and lists.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
    public class AssetDataLoader
    {
        /// <summary>
        /// Private and read-only fields are filled too, with no check for SerializeField or
        /// NonSerialized, whereas Unity loads only public or SerializeField fields; data here can
        /// therefore set fields that Unity would never load.
        /// </summary>
        private const BindingFlags FIELD_FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Dictionary<string, Type> _typeCache = new();

        private readonly Dictionary<string, object> _byId = new();
        private readonly List<(object Target, JsonElement Fields)> _pending = new();
        private readonly List<(GameObject GameObject, bool Active)> _roots = new();

        public IEnumerable<GameObject> RootObjects => _roots.Select(x => x.GameObject);

        public T Get<T>(string p_id) where T : class => _byId.TryGetValue(p_id, out var value) ? Resolve(value, typeof(T)) as T : null;

        public IEnumerable<T> GetAll<T>() => _byId.Values.OfType<T>().Distinct();

        /// <summary>Reads the files, creates every asset and object, then fills their fields (references may point across files).</summary>
        public void Load(params string[] p_paths)
        {
            var documents = p_paths.Select(p => JsonDocument.Parse(File.ReadAllText(p), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true })).ToArray();
            foreach (var document in documents)
            {
                if (document.RootElement.TryGetProperty("assets", out var assets))
                {
                    foreach (var asset in assets.EnumerateArray())
                    {
                        CreateAsset(asset);
                    }
                }

                if (document.RootElement.TryGetProperty("objects", out var objects))
                {
                    foreach (var data in objects.EnumerateArray())
                    {
                        var gameObject = CreateObject(data, null);
                        _roots.Add((gameObject, !data.TryGetProperty("active", out var active) || active.GetBoolean()));
                        gameObject.SetActive(false);
                    }
                }
            }

            foreach (var (target, fields) in _pending)
            {
                Fill(target, fields);
            }

            _pending.Clear();
            foreach (var (gameObject, active) in _roots)
            {
                gameObject.SetActive(active);
            }
        }

        private void CreateAsset(JsonElement p_data)
        {
            var type = FindType(p_data.GetProperty("type").GetString());
            var asset = ScriptableObject.CreateInstance(type);
            var id = p_data.GetProperty("id").GetString();
            asset.name = p_data.TryGetProperty("name", out var name) ? name.GetString() : id;
            _byId[id] = asset;
            if (p_data.TryGetProperty("fields", out var fields))
            {
                _pending.Add((asset, fields));
            }
        }

        private GameObject CreateObject(JsonElement p_data, Transform p_parent)
        {
            var id = p_data.TryGetProperty("id", out var idElement) ? idElement.GetString() : null;
            var gameObject = new GameObject(p_data.TryGetProperty("name", out var name) ? name.GetString() : id ?? "GameObject");
            if (p_parent == null)
            {
                gameObject.SetActive(false);
            }
            else
            {
                gameObject.transform.SetParent(p_parent);
                if (p_data.TryGetProperty("active", out var active))
                {
                    gameObject.SetActive(active.GetBoolean());
                }
            }

            if (p_data.TryGetProperty("tag", out var tag))
            {
                gameObject.tag = tag.GetString();
            }

            if (id != null)
            {
                _byId[id] = gameObject;
            }

            if (p_data.TryGetProperty("components", out var components))
            {
                foreach (var componentData in components.EnumerateArray())
                {
                    var type = FindType(componentData.GetProperty("type").GetString());
                    // Listing RectTransform swaps the object's Transform for one, as Unity does for UI objects.
                    var component = type.IsInstanceOfType(gameObject.transform) ? gameObject.transform : gameObject.GetComponent(type) is { } existing && existing.GetType() == type ? existing : gameObject.AddComponent(type);
                    if (componentData.TryGetProperty("id", out var componentId))
                    {
                        _byId[componentId.GetString()] = component;
                    }

                    if (componentData.TryGetProperty("fields", out var fields))
                    {
                        _pending.Add((component, fields));
                    }
                }
            }

            if (p_data.TryGetProperty("children", out var children))
            {
                foreach (var child in children.EnumerateArray())
                {
                    CreateObject(child, gameObject.transform);
                }
            }

            return gameObject;
        }

        private void Fill(object p_target, JsonElement p_fields)
        {
            foreach (var property in p_fields.EnumerateObject())
            {
                // A key that names no field throws here, whereas Unity drops serialized data for
                // fields a class no longer has.
                var field = FindField(p_target.GetType(), property.Name)
                    ?? throw new InvalidDataException($"{p_target.GetType().Name} has no serialized field '{property.Name}'");
                field.SetValue(p_target, Convert(property.Value, field.FieldType));
            }
        }

        private static FieldInfo FindField(Type p_type, string p_name)
        {
            for (var type = p_type; type != null; type = type.BaseType)
            {
                var field = type.GetField(p_name, FIELD_FLAGS) ?? type.GetField($"<{p_name}>k__BackingField", FIELD_FLAGS);
                if (field != null)
                {
                    return field;
                }
            }

            return null;
        }

        private object Convert(JsonElement p_value, Type p_type)
        {
            if (p_value.ValueKind == JsonValueKind.Null)
            {
                return p_type.IsValueType ? Activator.CreateInstance(p_type) : null;
            }

            if (p_value.ValueKind == JsonValueKind.String && p_value.GetString().StartsWith("@"))
            {
                var id = p_value.GetString().Substring(1);
                return _byId.TryGetValue(id, out var referenced)
                    ? Resolve(referenced, p_type)
                    : throw new InvalidDataException($"Unknown reference '{id}'");
            }

            if (p_type == typeof(string))
            {
                return p_value.GetString();
            }

            if (p_type.IsEnum)
            {
                return p_value.ValueKind == JsonValueKind.String ? Enum.Parse(p_type, p_value.GetString()) : Enum.ToObject(p_type, p_value.GetInt64());
            }

            if (p_type.IsPrimitive || p_type == typeof(decimal))
            {
                return p_type == typeof(bool) ? p_value.GetBoolean() : System.Convert.ChangeType(p_value.GetDouble(), p_type);
            }

            // A two-dimensional array (serialized by Odin) is written as an array of rows; short rows leave nulls.
            if (p_type.IsArray && p_type.GetArrayRank() == 2)
            {
                var rows = p_value.EnumerateArray().Select(x => x.EnumerateArray().ToArray()).ToArray();
                var grid = Array.CreateInstance(p_type.GetElementType(), rows.Length, rows.Length == 0 ? 0 : rows.Max(x => x.Length));
                for (var i = 0; i < rows.Length; i++)
                {
                    for (var j = 0; j < rows[i].Length; j++)
                    {
                        grid.SetValue(Convert(rows[i][j], p_type.GetElementType()), i, j);
                    }
                }

                return grid;
            }

            if (p_type.IsArray)
            {
                var elementType = p_type.GetElementType();
                var items = p_value.EnumerateArray().Select(x => Convert(x, elementType)).ToArray();
                var array = Array.CreateInstance(elementType, items.Length);
                Array.Copy(items, array, items.Length);
                return array;
            }

            if (p_type.IsGenericType && p_type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(p_type);
                foreach (var item in p_value.EnumerateArray())
                {
                    list.Add(Convert(item, p_type.GetGenericArguments()[0]));
                }

                return list;
            }

            if (p_type.IsGenericType && p_type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                var dictionary = (IDictionary)Activator.CreateInstance(p_type);
                var arguments = p_type.GetGenericArguments();
                foreach (var entry in p_value.EnumerateObject())
                {
                    var key = arguments[0] == typeof(string) ? entry.Name : Convert(JsonDocument.Parse(entry.Name.StartsWith("@") ? $"\"{entry.Name}\"" : entry.Name).RootElement, arguments[0]);
                    dictionary[key] = Convert(entry.Value, arguments[1]);
                }

                return dictionary;
            }

            if (p_value.ValueKind == JsonValueKind.Object)
            {
                var type = p_value.TryGetProperty("$type", out var typeName) ? FindType(typeName.GetString()) : p_type;
                var instance = type.IsValueType || type.GetConstructor(Type.EmptyTypes) == null
                    ? RuntimeHelpers.GetUninitializedObject(type)
                    : Activator.CreateInstance(type);
                foreach (var property in p_value.EnumerateObject().Where(x => x.Name != "$type"))
                {
                    var field = FindField(type, property.Name) ?? throw new InvalidDataException($"{type.Name} has no serialized field '{property.Name}'");
                    field.SetValue(instance, Convert(property.Value, field.FieldType));
                }

                return instance;
            }

            // A plain value for a struct or class of one field, such as an ID.
            var single = p_type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Single();
            var boxed = RuntimeHelpers.GetUninitializedObject(p_type);
            single.SetValue(boxed, Convert(p_value, single.FieldType));
            return boxed;
        }

        private static object Resolve(object p_referenced, Type p_type)
        {
            if (p_type.IsInstanceOfType(p_referenced))
            {
                return p_referenced;
            }

            var gameObject = p_referenced as GameObject ?? (p_referenced as Component)?.gameObject;
            if (gameObject != null)
            {
                return p_type == typeof(GameObject) ? gameObject : gameObject.GetComponent(p_type);
            }

            throw new InvalidDataException($"{p_referenced} is not a {p_type.Name}");
        }

        public static Type FindType(string p_name)
        {
            if (_typeCache.TryGetValue(p_name, out var cached))
            {
                return cached;
            }

            var types = AppDomain.CurrentDomain.GetAssemblies().SelectMany(SafeTypes).ToArray();
            var type = types.FirstOrDefault(x => x.FullName == p_name)
                ?? types.SingleOrDefault(x => x.Name == p_name)
                ?? throw new InvalidDataException($"Unknown type '{p_name}'");
            return _typeCache[p_name] = type;
        }

        private static IEnumerable<Type> SafeTypes(Assembly p_assembly)
        {
            try
            {
                return p_assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException exception)
            {
                return exception.Types.Where(x => x != null);
            }
        }
    }
}
