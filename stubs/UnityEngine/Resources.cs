// Stand-in for the Unity engine: Resources.LoadAll, reading the data assets shipped as JSON next to the game.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, ScriptableObject> loaded = new Dictionary<string, ScriptableObject>();
        static readonly Dictionary<string, Type> scriptTypes = new Dictionary<string, Type>();
        static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
        static readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

        static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            Converters = { new StringEnumConverter(), new NamedAssetConverter() },
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        });

        // Every <Resources>/<path>/**/*.json whose "script" class is T or derives from it; each file
        // is loaded once, so later calls return the same objects.
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", path ?? "");
            var found = new List<T>();
            if (!Directory.Exists(dir))
                return found.ToArray();
            foreach (string file in Directory.GetFiles(dir, "*.json", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
            {
                if (!loaded.TryGetValue(file, out ScriptableObject asset))
                {
                    JObject json = JObject.Parse(File.ReadAllText(file));
                    // The class is looked up by the simple or full name given in "script",
                    // searching every loaded assembly and keeping the first ScriptableObject
                    // match. Unity links an asset to its script by reference instead, so two
                    // classes with the same name can resolve differently here.
                    Type type = ScriptType((string)json["script"]);
                    if (type == null || !typeof(T).IsAssignableFrom(type))
                        continue;
                    json.Remove("script");
                    asset = ScriptableObject.CreateInstance(type);
                    asset.name = Path.GetFileNameWithoutExtension(file);
                    using (JsonReader reader = json.CreateReader())
                        serializer.Populate(reader, asset);
                    loaded[file] = asset;
                }
                if (asset is T t)
                    found.Add(t);
            }
            return found.ToArray();
        }

        static Type ScriptType(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            if (scriptTypes.TryGetValue(name, out Type type))
                return type;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
                type = types.FirstOrDefault(x => (x.Name == name || x.FullName == name) && typeof(ScriptableObject).IsAssignableFrom(x));
                if (type != null)
                    break;
            }
            if (type != null)
                scriptTypes[name] = type;
            return type;
        }

        // Fields only, as Unity serializes them: public or [SerializeField], not [NonSerialized].
        sealed class FieldResolver : DefaultContractResolver
        {
            /// <summary>
            /// Unity leaves out fields whose type it cannot serialize, such as a Dictionary or a
            /// class without [Serializable]; this stub keeps any such field and fills it from the
            /// JSON.
            /// </summary>
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var members = new List<MemberInfo>();
                for (Type t = objectType; t != null && t != typeof(object) && t != typeof(ValueType) && t != typeof(Object) && t != typeof(ScriptableObject); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly
                            && !f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                            members.Add(f);
                    }
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = true;
                p.Writable = true;
                p.Ignored = false;
                return p;
            }
        }

        // Art and prefabs are named by string: blank placeholders, or the prefab the host registered.
        sealed class NamedAssetConverter : JsonConverter
        {
            public override bool CanConvert(Type t) => t == typeof(Sprite) || t == typeof(AudioClip) || t == typeof(GameObject);

            public override object ReadJson(JsonReader reader, Type t, object existing, JsonSerializer s)
            {
                if (reader.TokenType == JsonToken.Null)
                    return null;
                string name = Convert.ToString(reader.Value);
                if (t == typeof(Sprite))
                {
                    if (!sprites.TryGetValue(name, out Sprite sprite))
                        sprites[name] = sprite = Sprite.Create(name);
                    return sprite;
                }
                if (t == typeof(AudioClip))
                {
                    if (!clips.TryGetValue(name, out AudioClip clip))
                        clips[name] = clip = AudioClip.Create(name, 1f);
                    return clip;
                }
                return EngineHost.GetPrefab(name);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer s) => writer.WriteValue(((Object)value).name);
        }
    }
}
