/*
 * XML serialization helpers over XmlSerializer that keep one serializer per type and known-type
 * set, so repeated calls reuse it. Serialize produces UTF-16 text, and Deserialize and
 * DeserializeFromPath read it back, with blank input giving default(T).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace ObsaTec.OSV.Data
{
    public class SerializationUtils
    {
        /// <summary>
        /// Shared by all callers; every access goes through the lock in GetSerializer.
        /// </summary>
        private static readonly Dictionary<string, XmlSerializer> serializerCache = new Dictionary<string, XmlSerializer>();

        private static XmlSerializer GetSerializer(Type type, Type[] knownTypes)
        {
            // The key is the type's assembly-qualified name, followed by '|' and each known type's
            // name. A null entry adds an empty segment, so [A, null] and [A] give different keys.
            StringBuilder key = new StringBuilder(type.AssemblyQualifiedName);
            if (knownTypes != null)
                foreach (Type t in knownTypes)
                    key.Append('|').Append(t == null ? string.Empty : t.AssemblyQualifiedName);
            string cacheKey = key.ToString();
            lock (serializerCache)
            {
                XmlSerializer xs;
                if (!serializerCache.TryGetValue(cacheKey, out xs))
                {
                    xs = new XmlSerializer(type, knownTypes);
                    serializerCache.Add(cacheKey, xs);
                }
                return xs;
            }
        }
        public static string Serialize<T>(T item, Type[] knownTypes = null)
        {
            MemoryStream ms = new MemoryStream();

            // Little-endian with no byte-order mark, so the decoded string starts directly with
            // the XML.
            using(XmlTextWriter wr = new XmlTextWriter(ms, new UnicodeEncoding(false, false)))
            {
                XmlSerializer xs = GetSerializer(typeof(T), knownTypes);
                xs.Serialize(wr, item);
                // Read before the writer is disposed; MemoryStream.ToArray still works after the
                // stream is closed.
                ms = wr.BaseStream as MemoryStream;
            }

            if (ms != null)
            {
                return Encoding.Unicode.GetString(ms.ToArray());
            }

            return null;
        }

        public static T DeserializeFromPath<T>(string filePath, Type[] knownTypes = null)
        {
            // File.ReadAllText honours a byte-order mark and otherwise reads the file as UTF-8.
            string stringToDeSerialize = File.ReadAllText(filePath);
            return Deserialize<T>(stringToDeSerialize, knownTypes);
        }

        public static T Deserialize<T>(string xmlString, Type[] knownTypes)
        {
            if (string.IsNullOrWhiteSpace(xmlString))
                return default(T);

            using (StringReader rdr = new StringReader(xmlString))
            {
                XmlSerializer xs = GetSerializer(typeof(T), knownTypes);
                return (T)xs.Deserialize(rdr);
            }
        }
    }
}
