// Stand-in for Unity's Resources and the assets it returns: lookup by asset name (no extension) anywhere below
// Assets/ of the program's folder. A TextAsset is a file's bytes; a GameObject is a template built from a .prefab
// file (kept out of the scene: Instantiate makes the live copy); any other asset type (Sprite, Material,
// AudioClip...) is a blank placeholder named after the asset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        private static Dictionary<string, string> s_files;
        private static Dictionary<string, string> s_prefabFiles;
        private static readonly Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<(Type, string), Object> s_assets = new Dictionary<(Type, string), Object>();
        private static Dictionary<string, Type> s_componentTypes;

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        // A prefab's GameObject, else the file as a TextAsset, else null.
        public static Object Load(string path)
        {
            return Load(path, typeof(GameObject)) ?? Load(path, typeof(TextAsset));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            // Only the name after the last '/' is used, and files are found anywhere below
            // Assets/, unlike Unity, which resolves the whole path inside a Resources folder; when
            // two files share a name, the first one indexed wins.
            string name = path.Substring(path.LastIndexOf('/') + 1);
            Type type = systemTypeInstance;
            if (type == typeof(GameObject))
            {
                return LoadPrefab(name);
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                return LoadPrefab(name)?.GetComponent(type);
            }
            if (s_assets.TryGetValue((type, name), out Object asset))
            {
                return asset;
            }
            if (type == typeof(TextAsset))
            {
                Index();
                if (!s_files.TryGetValue(name, out string file))
                {
                    return null;
                }
                asset = new TextAsset(File.ReadAllBytes(file));
            }
            else
            {
                // Any other type is made blank even when no file of that name exists, unlike
                // Unity, which returns null for a missing asset.
                asset = (Object)Activator.CreateInstance(type, true);
            }
            asset.name = name;
            s_assets[(type, name)] = asset;
            return asset;
        }

        private static void Index()
        {
            if (s_files != null)
            {
                return;
            }
            s_files = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            s_prefabFiles = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string root = Path.Combine(AppContext.BaseDirectory, "Assets");
            if (!Directory.Exists(root))
            {
                return;
            }
            foreach (string file in Directory.EnumerateFiles(root, "*", SearchOption.AllDirectories))
            {
                string name = Path.GetFileNameWithoutExtension(file);
                s_files.TryAdd(name, file);
                if (file.EndsWith(".prefab", StringComparison.OrdinalIgnoreCase))
                {
                    s_prefabFiles.TryAdd(name, file);
                }
            }
        }

        // One line per GameObject, parent before child: "path: Component, Component !inactive tag=Name layer=N",
        // "." being the root; "path: @OtherPrefab" places a copy of another prefab there. '#' starts a comment line.
        // "field=value" after a component sets its serialized field once the file is read: an enum name or number, a path
        // below the root for a GameObject/Component, or a List of [Serializable] elements "a:b;c:d" (fields in order).
        private static GameObject LoadPrefab(string name)
        {
            if (s_prefabs.TryGetValue(name, out GameObject cached))
            {
                return cached;
            }
            Index();
            if (!s_prefabFiles.TryGetValue(name, out string file))
            {
                return null;
            }
            Dictionary<string, GameObject> objects = new Dictionary<string, GameObject>();
            List<(Component, string, string)> fields = new List<(Component, string, string)>();
            Component last = null;
            // Unity's .prefab files are YAML, but only the line format described above is read
            // here, so a file written by Unity is rejected with FormatException at its first line,
            // which has no colon.
            string[] lines = File.ReadAllLines(file);
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].Trim();
                if (line.Length == 0 || line[0] == '#')
                {
                    continue;
                }
                string where = name + ".prefab line " + (i + 1);
                int colon = line.IndexOf(':');
                if (colon < 0)
                {
                    throw new FormatException(where + ": expected 'path: components'");
                }
                string path = line.Substring(0, colon).TrimStart();
                string[] tokens = line.Substring(colon + 1).Split(new[] { ',', ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                string nested = Array.Find(tokens, t => t[0] == '@');
                GameObject template = null;
                if (nested != null)
                {
                    template = LoadPrefab(nested.Substring(1)) ?? throw new InvalidOperationException(where + ": no prefab '" + nested.Substring(1) + "'");
                }
                GameObject go;
                if (path == ".")
                {
                    go = template == null ? new GameObject(name, true) : GameObject.Clone(template, null, name, false, true);
                }
                else
                {
                    int slash = path.LastIndexOf('/');
                    string parentPath = slash < 0 ? "." : path.Substring(0, slash);
                    string leaf = path.Substring(slash + 1);
                    if (!objects.TryGetValue(parentPath, out GameObject parent))
                    {
                        throw new FormatException(where + ": the parent '" + parentPath + "' is not declared above");
                    }
                    go = template == null ? GameObject.CreateChild(leaf, parent.transform) : GameObject.Clone(template, parent.transform, leaf, false, false);
                }
                objects[path] = go;
                foreach (string token in tokens)
                {
                    if (token[0] == '@')
                    {
                        continue;
                    }
                    if (token == "!inactive")
                    {
                        go.SetActive(false);
                    }
                    else if (token.StartsWith("tag="))
                    {
                        go.tag = token.Substring(4);
                    }
                    else if (token.StartsWith("layer="))
                    {
                        go.layer = int.Parse(token.Substring(6));
                    }
                    else if (token.Contains('='))
                    {
                        fields.Add((last, token.Substring(0, token.IndexOf('=')), token.Substring(token.IndexOf('=') + 1)));
                    }
                    else
                    {
                        last = go.AddComponent(FindComponentType(token) ?? throw new InvalidOperationException(where + ": no component type '" + token + "'"));
                    }
                }
            }
            if (!objects.TryGetValue(".", out GameObject root))
            {
                throw new FormatException(name + ".prefab: no root line ('.: ...')");
            }
            foreach ((Component component, string field, string value) in fields)
            {
                FieldInfo info = component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                info.SetValue(component, FieldValue(info.FieldType, value, root));
            }
            s_prefabs[name] = root;
            return root;
        }

        private static object FieldValue(Type type, string value, GameObject root)
        {
            if (type.IsEnum)
            {
                return Enum.Parse(type, value);
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = root.transform.Find(value).gameObject;
                return type == typeof(GameObject) ? go : go.GetComponent(type);
            }
            Type elementType = type.GetGenericArguments()[0];
            IList list = (IList)Activator.CreateInstance(type);
            foreach (string element in value.Split(';'))
            {
                object item = Activator.CreateInstance(elementType);
                string[] parts = element.Split(':');
                FieldInfo[] members = elementType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                for (int i = 0; i < parts.Length; i++)
                {
                    members[i].SetValue(item, FieldValue(members[i].FieldType, parts[i], root));
                }
                list.Add(item);
            }
            return list;
        }

        // A component type by simple name (or full name, for a name that two types share) among the loaded
        // assemblies; the assemblies are scanned again when a name is not known yet.
        private static Type FindComponentType(string name)
        {
            if (s_componentTypes == null || !s_componentTypes.ContainsKey(name))
            {
                s_componentTypes = new Dictionary<string, Type>();
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try
                    {
                        types = assembly.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        types = e.Types;
                    }
                    foreach (Type t in types)
                    {
                        if (t != null && !t.IsAbstract && typeof(Component).IsAssignableFrom(t))
                        {
                            s_componentTypes.TryAdd(t.Name, t);
                            s_componentTypes.TryAdd(t.FullName, t);
                        }
                    }
                }
            }
            s_componentTypes.TryGetValue(name, out Type type);
            return type;
        }
    }

    public class TextAsset : Object
    {
        internal TextAsset(byte[] bytes)
        {
            this.bytes = bytes;
        }

        public byte[] bytes { get; }

        public string text => Encoding.UTF8.GetString(bytes);
    }

    public class ScriptableObject : Object
    {
    }

    // Art is not shipped: these load as blank placeholders.
    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class Material : Object
    {
        private readonly HashSet<string> _keywords = new HashSet<string>();

        public void EnableKeyword(string keyword)
        {
            _keywords.Add(keyword);
        }

        public void DisableKeyword(string keyword)
        {
            _keywords.Remove(keyword);
        }
    }
}
