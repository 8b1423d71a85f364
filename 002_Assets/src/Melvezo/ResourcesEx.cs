/*
 * Loads and saves text and binary data, either from files on disk or from TextAsset resources,
 * choosing the source from the path. Rooted paths always read from disk. Relative project paths
 * read from the project folder in the editor, and from Resources in a player build after UnityPath
 * converts them. Missing data gives null, except LoadTextResource, which gives an empty string.
 * Save failures are logged and reported as false rather than thrown, and the reader helpers wrap
 * the loaded bytes in an in-memory stream.
 */
using System.IO;
using System.Text;

using UnityEngine;

namespace Melvezo
{
    public class ResourcesEx
    {
        /// <summary>
        /// Extensions Unity accepts for TextAsset files; Resources.Load paths omit the extension,
        /// so RemoveUnityResourceExtension strips these.
        /// </summary>
        private static readonly string[] EXTENSIONS = new string[]
        {
            ".txt", ".html", ".htm", ".xml", ".bytes", 
            ".json", ".csv", ".yaml", ".fnt"
        };

		public static string LoadTextResource(string resourcePath)
        {
            var textAsset = Resources.Load(resourcePath) as TextAsset;
            if (textAsset == null)
            {
                // A missing or non-text resource gives an empty string here, whereas the file
                // loaders return null. LoadText's result for a missing path therefore depends on
                // which branch ran.
                return string.Empty;
            }
            return textAsset.text;
        }

        public static byte[] LoadBinaryResource(string resourcePath)
        {
            var textAsset = Resources.Load(resourcePath) as TextAsset;
            if (textAsset == null)
            {
                return null;
            }
            return textAsset.bytes;
        }

        public static string LoadTextFile(string platformPath, System.Text.Encoding encoding = null)
        {
            // Relative paths are treated as project paths and expanded to full paths; rooted paths
            // are used as given.
            string filePath = System.IO.Path.IsPathRooted(platformPath) ? platformPath : UnityPath.ProjectToFullPath(platformPath);
            if (!File.Exists(filePath))
            {
                return null;
            }

            // UTF-8 is used when no encoding is passed.
            return File.ReadAllText(filePath, encoding ?? System.Text.Encoding.UTF8);
        }

        public static byte[] LoadBinaryFile(string platformPath)
        {
            string filePath = System.IO.Path.IsPathRooted(platformPath) ? platformPath : UnityPath.ProjectToFullPath(platformPath);
            if (!File.Exists(filePath))
            {
                return null;
            }

            return File.ReadAllBytes(filePath);
        }

        public static string LoadText(string path, System.Text.Encoding encoding = null)
        {
            if (System.IO.Path.IsPathRooted(path))
            {
                return LoadTextFile(path, encoding);
            }
            else
            {
                // In the editor a relative path is read straight from the project folder; in a
                // player build it is converted to a Resources path and read as a TextAsset.
                return Application.isEditor ? LoadTextFile(path, encoding) : LoadTextResource(UnityPath.ProjectToResourcePath(path));
            }
        }

        public static byte[] LoadBinary(string path)
        {
            if (System.IO.Path.IsPathRooted(path))
            {
                return LoadBinaryFile(path);
            }
            else
            {
                return Application.isEditor ? LoadBinaryFile(path) : LoadBinaryResource(UnityPath.ProjectToResourcePath(path));
            }
        }

        public static bool SaveTextFile(string platformPath, string content, System.Text.Encoding encoding = null)
        {
            string filePath = System.IO.Path.IsPathRooted(platformPath) ? platformPath : UnityPath.ProjectToFullPath(platformPath);

            // Write errors such as a missing directory or a locked file are caught, logged with
            // the full path and reported as false.
            try
            {
                File.WriteAllText(filePath, content, encoding ?? System.Text.Encoding.UTF8);
            }
            catch (System.Exception e)
            {
                Debug.LogError("ResourcesEx.SaveTextFile(): Error while saving: " + filePath);
                Debug.LogException(e);
                return false;
            }

            return true;
        }

        public static bool SaveBinaryFile(string platformPath, byte[] data)
        {
            string filePath = System.IO.Path.IsPathRooted(platformPath) ? platformPath : UnityPath.ProjectToFullPath(platformPath);

            try
            {
                File.WriteAllBytes(filePath, data);
            }
            catch (System.Exception e)
            {
                Debug.LogError("ResourcesEx.SaveBinaryFile(): Error while saving: " + filePath);
                Debug.LogException(e);
                return false;
            }

            return true;
        }

        public static StreamReader TextReaderFromResource(string resourcePath, System.Text.Encoding encoding = null)
        {
            // A missing resource yields null bytes, which the MemoryStream constructor rejects
            // with ArgumentNullException, so these helpers throw rather than return null.
            var memStream = new MemoryStream(ResourcesEx.LoadBinaryResource(resourcePath));
            return new StreamReader(memStream, encoding ?? System.Text.Encoding.UTF8);
        }

        public static BinaryReader BinaryReaderFromResource(string resourcePath)
        {
            var memStream = new MemoryStream(ResourcesEx.LoadBinaryResource(resourcePath));
            return new BinaryReader(memStream);
        }

        public static StreamReader TextReaderFromFile(string projectPath, System.Text.Encoding encoding = null)
        {
            // Accepts rooted or project-relative paths, as LoadBinaryFile does.
            var memStream = new MemoryStream(ResourcesEx.LoadBinaryFile(projectPath));
            return new StreamReader(memStream, encoding ?? System.Text.Encoding.UTF8);
        }

        public static BinaryReader BinaryReaderFromFile(string projectPath)
        {
            var memStream = new MemoryStream(ResourcesEx.LoadBinaryFile(projectPath));
            return new BinaryReader(memStream);
        }

        public static T Instantiate<T>(string resourcePath) where T : Object
        {
            // Returns an independent clone that the caller must destroy, or null when the resource
            // does not load as T.
            var origRes = Resources.Load<T>(resourcePath);
            if (origRes == null)
            {
                return null;
            }
            return Object.Instantiate(origRes);
        }

        public static string RemoveUnityResourceExtension(string filename)
        {
            // Strips the first matching extension, at most one and case-sensitively. For example,
            // "data/table.csv" becomes "data/table", "a.json.txt" becomes "a.json", and "b.PNG" is
            // returned unchanged.
            for (int i = 0; i < EXTENSIONS.Length; ++i)
            {
                if (filename.EndsWith(EXTENSIONS[i]))
                {
                    return filename.Substring(0, filename.Length - EXTENSIONS[i].Length);
                }
            }
            return filename;
        }
    }
}
