/*
 * Reads and writes a DLC's List.txt, a list of hash, size and path triples separated by
 * whitespace, one triple per content file. Parse turns the text into ContentFile entries whose
 * FullPath is resolved against the DLC directory, and ProduceContent writes them back in the same
 * format. FromLocal and FromContent return null when parsing fails.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace Melvezo
{
    public class DLCMetaFile
    {
        public class ContentFile
        {
            public string Path;
            public string FullPath;
            public int Size;
            public string Hash;
        }
        static readonly char[] LIST_SEPARATORS = { '\r', '\n', ' ', '\t' };

        public const string FILENAME = "List.txt";
        public DLCDef Def;
        public List<ContentFile> Files = new List<ContentFile>();

        public DLCMetaFile(DLCDef def)
        {
            Def = def;
        }

        public string Path { get { return UnityPath.Combine(Def.Path, FILENAME); } }

        public static DLCMetaFile FromLocal(DLCDef def)
        {
            DLCMetaFile meta = new DLCMetaFile(def);
            string path = meta.Path;

            if (File.Exists(path))
            {
                string content = File.ReadAllText(path, Encoding.UTF8);
                if (meta.Parse(content))
                    return meta;
            }

            return null;
        }

        public static DLCMetaFile FromContent(DLCDef def, string text)
        {
            DLCMetaFile meta = new DLCMetaFile(def);
            return (meta.Parse(text) ? meta : null);
        }

        public bool Parse(string content)
        {
            if (content.IsNullOrEmpty())
                return false;

            // Any whitespace separates fields, so a path containing a space would split into extra
            // tokens and shift every triple after it.
            string[] values = content.Split(LIST_SEPARATORS, System.StringSplitOptions.RemoveEmptyEntries);
            // [Hash] [Size] [Path]
            if (values.Length % 3 != 0)
            {
                UnityEngine.Debug.LogError("DLCMetaFile.Parse(): List content is invalid.");
                UnityEngine.Debug.LogError(content);
                return false;
            }

            int numFiles = (values.Length / 3);
            Files.Clear();
            for(int i = 0; i < numFiles; ++i)
            {
                long size;
                // An entry whose size cannot be read is logged and skipped, yet Parse still
                // returns true with the remaining entries.
                if (!long.TryParse(values[i * 3 + 1], out size))
                {
                    UnityEngine.Debug.LogError("DLCMetaFile.Parse(): Failed to parse file size.");
                    UnityEngine.Debug.LogError(values[i * 3 + 2] + " / " + values[i * 3 + 1] + " / " + values[i * 3 + 0]);
                    continue;
                }

                string path = values[i * 3 + 2];
                string md5 = values[i * 3 + 0];
                string fullPath = UnityPath.Combine(Def.Path, path);
                Files.Add(new ContentFile() { Path = path, FullPath = fullPath, Size = (int)size, Hash = md5 });
            }

            return true;
        }

        public string ProduceContent()
        {
            var b = new StringBuilder();
            foreach (var file in Files)
            {
                // The size is right-aligned in 12 characters, which also separates it from the
                // hash. Size 1024 gives the hash, 8 spaces, "1024 path" and CRLF; an int has at
                // most 11 characters, so Parse always finds a gap.
                b.AppendFormat("{0}{1,12} {2}\r\n", file.Hash, file.Size, file.Path);
            }

            return b.ToString();
        }
    }
}
