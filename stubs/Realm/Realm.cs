// Stand-in for the Realm database (package Realm), which is not served here. A database file is
// plain JSON, one array per class, each object's fields under their [MapTo] names; a link to
// another object is stored as its primary key and a list of links as an array of keys. Holds
// only the members that CYTAREX calls; nothing in the app writes, so nothing here does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Realms.Exceptions;

namespace Realms
{
    public class RealmObject
    {
    }

    public sealed class MapToAttribute : Attribute
    {
        public MapToAttribute(string mapping) => Mapping = mapping;

        public string Mapping { get; }
    }

    public sealed class PrimaryKeyAttribute : Attribute
    {
    }

    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers { get; set; }
    }

    public class RealmConfiguration
    {
        public RealmConfiguration(string databasePath) => DatabasePath = databasePath;

        public string DatabasePath { get; }
    }

    public class Realm : IDisposable
    {
        JObject root;

        // One object per stored entry, so links resolve to the same instance.
        readonly Dictionary<JObject, RealmObject> loaded = new Dictionary<JObject, RealmObject>();

        Realm(JObject root) => this.root = root;

        /// <summary>
        /// Opens the database file at the configuration's path, creating an empty one where there
        /// is none.
        /// </summary>
        public static Realm GetInstance(RealmConfiguration config)
        {
            string path = config.DatabasePath;
            try
            {
                if (!File.Exists(path))
                {
                    File.WriteAllText(path, "{}");
                }
                var root = JObject.Parse(File.ReadAllText(path));
                if (root.Properties().All(p => p.Value is JArray a && a.All(o => o is JObject)))
                {
                    return new Realm(root);
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is JsonException)
            {
                throw new RealmFileAccessErrorException($"Unable to open a realm at path '{path}': {e.Message}");
            }
            throw new RealmFileAccessErrorException($"Unable to open a realm at path '{path}': not a realm file.");
        }

        /// <summary>
        /// Closes the realm: the file's contents are let go, and the realm can't be read again.
        /// </summary>
        public void Dispose()
        {
            root = null;
            loaded.Clear();
        }

        public IQueryable<T> All<T>() where T : RealmObject
            => Stored(typeof(T)).Select(o => (T)Load(typeof(T), o)).ToList().AsQueryable();

        IEnumerable<JObject> Stored(Type type) => ((root ?? throw new ObjectDisposedException(nameof(Realm)))[type.Name] as JArray)?.Cast<JObject>() ?? Enumerable.Empty<JObject>();

        static string Field(PropertyInfo property) => property.GetCustomAttribute<MapToAttribute>()?.Mapping ?? property.Name;

        static IEnumerable<PropertyInfo> Persisted(Type type)
            => type.GetProperties().Where(p => p.GetCustomAttribute<MapToAttribute>() != null);

        RealmObject Find(Type type, string key)
        {
            var primaryKey = Persisted(type).First(p => p.GetCustomAttribute<PrimaryKeyAttribute>() != null);
            return Stored(type).Where(o => (string)o[Field(primaryKey)] == key).Select(o => Load(type, o)).FirstOrDefault();
        }

        RealmObject Load(Type type, JObject stored)
        {
            if (loaded.TryGetValue(stored, out var known))
            {
                return known;
            }
            var obj = (RealmObject)Activator.CreateInstance(type);
            loaded[stored] = obj;
            foreach (var property in Persisted(type))
            {
                JToken value = stored[Field(property)];
                Type linkType = property.PropertyType.IsGenericType ? property.PropertyType.GetGenericArguments()[0] : property.PropertyType;
                object read;
                if (!typeof(RealmObject).IsAssignableFrom(linkType))
                {
                    read = value?.ToObject(property.PropertyType);
                }
                else if (linkType == property.PropertyType)
                {
                    read = value == null ? null : Find(linkType, (string)value);
                }
                else
                {
                    var list = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(linkType));
                    foreach (var key in value?.Values<string>() ?? Enumerable.Empty<string>())
                    {
                        list.Add(Find(linkType, key));
                    }
                    read = list;
                }
                if (property.CanWrite)
                {
                    property.SetValue(obj, read);
                }
                else
                {
                    // A get-only list keeps its value in the compiler's backing field.
                    type.GetField($"<{property.Name}>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(obj, read);
                }
            }
            return obj;
        }
    }
}

namespace Realms.Exceptions
{
    public class RealmFileAccessErrorException : Exception
    {
        public RealmFileAccessErrorException(string message) : base(message)
        {
        }
    }
}
