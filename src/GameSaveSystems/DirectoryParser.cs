/*
 * Builds a tree of FileData nodes from a folder on disk, writes it as JSON, and reads such JSON
 * back from a Unity Resources text asset. GetDirectoryFileData walks the folder recursively,
 * FileData.Serialize turns the tree into nested JObjects, and GenerateFolderStructureJson writes
 * the text only when it differs from what the output file already holds. LoadFolderStructure
 * parses the asset text and rebuilds the tree through FileData.Deserialize. A node with a null ext
 * is a folder, and a file node always has a non-null ext.
 */
using System.IO;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Archmage.GameSaveSystems
{
    public static class DirectoryParser
    {
        /// <summary>
        /// Store Directory File Data into JSON Format
        /// </summary>
        /// <param name="folderPath">Local folder file path</param>
        /// <param name="outputFilePath">Output file path</param>
        public static void GenerateFolderStructureJson(string folderPath, string outputFilePath)
        {
            var directoryData = GetDirectoryFileData(folderPath);
            // Interpolation calls JObject.ToString, which Newtonsoft indents by default. The
            // comparison below is exact text, so a different child order or different formatting
            // counts as a change.
            var json = $"{directoryData.Serialize()}";

            if (File.Exists(path: outputFilePath))
            {
                var outputFileData = File.ReadAllText(path: outputFilePath);
                // An identical file is left untouched, so its modification time stays the same
                // when nothing in the folder changed.
                if (outputFileData == json)
                {
                    Debug.Log(message: "Generated file matches original file. Returning.");
                    return;
                }
            }

            Debug.Log(message: $"Regenerated Folder Structure.");
            File.WriteAllText(path: outputFilePath, contents: json);
        }

        /// <summary>
        /// Load folder structure of JSON Files
        /// </summary>
        /// <param name="resourcePath">Resource Folder's JSON File</param>
        /// <returns>FileData that is saved in JSON</returns>
        public static FileData LoadFolderStructure(string resourcePath)
        {
            // The path is relative to a Resources folder and has no extension. If no asset is
            // found, Resources.Load returns null and reading text on the next line throws.
            TextAsset targetFile = Resources.Load<TextAsset>(path: resourcePath);
            var text = targetFile.text;
            Resources.UnloadAsset(assetToUnload: targetFile);
            return FileData.Deserialize(jObject: JObject.Parse(json: text));
        }

        /// <summary>
        /// Depth first: each subfolder becomes a folder node holding its own children, and the
        /// folder's files follow after all of its subfolders. Order within each group is whatever
        /// Directory.GetDirectories and Directory.GetFiles return, which is not guaranteed to be
        /// sorted.
        /// </summary>
        private static FileData GetDirectoryFileData(string fullPath)
        {
            List<FileData> dataChildren = new List<FileData>();

            /* Get Folders */
            foreach (var subdirectory in Directory.GetDirectories(path: fullPath, searchPattern: "*",
                         searchOption: SearchOption.TopDirectoryOnly))
            {
                var fileData = GetDirectoryFileData(fullPath: subdirectory);
                dataChildren.Add(item: fileData);
            }

            /* Get Files */
            foreach (var file in Directory.GetFiles(path: fullPath, searchPattern: "*.*",
                         searchOption: SearchOption.TopDirectoryOnly))
            {
                var fileName = Path.GetFileNameWithoutExtension(path: file);
                var fileExt = Path.GetExtension(path: file);
                // Unity's .meta companion files are left out of the tree.
                if (fileExt == ".meta")
                {
                    continue;
                }

                // For "fire.png" this gives name "fire" and ext ".png". A file without an
                // extension gets ext "", not null, so IsFolder still reports it as a file.
                var fileData = new FileData(name: fileName, ext: fileExt, children: null);
                dataChildren.Add(item: fileData);
            }

            // A folder always gets a list, empty if it holds nothing, so ToString can read
            // children.Count on it.
            return new FileData(name: new DirectoryInfo(path: fullPath).Name, ext: null, children: dataChildren);
        }
    }
    
    public class FileData
    {
        public string name;
        public string ext;
        public List<FileData> children;

        private FileData() { }

        public FileData(string name, string ext, List<FileData> children)
        {
            this.name = name;
            this.ext = ext;
            this.children = children;
        }

        public JObject Serialize()
        {
            var jObject = new JObject();
            jObject.Add(propertyName: "name", value: name);

            // Null fields are left out rather than written as JSON null, and Deserialize reads a
            // missing key back as null, so each node keeps its folder or file role across the
            // round trip.
            if (ext != null)
            {
                jObject.Add(propertyName: "ext", value: ext);
            }

            if (children != null)
            {
                var jsonChildren = new List<JObject>();
                foreach (var vChild in children)
                {
                    var jsonObj = vChild.Serialize();
                    jsonChildren.Add(item: jsonObj);
                }

                jObject.Add(propertyName: "children", value: JToken.FromObject(o: jsonChildren));
            }

            return jObject;
        }

        public static FileData Deserialize(JObject jObject)
        {
            var fileData = new FileData();
            fileData.name = (string)jObject["name"];
            fileData.ext = (string)jObject["ext"];

            var jChildren = jObject["children"]?.ToObject<List<JObject>>();
            if (jChildren != null)
            {
                fileData.children = new List<FileData>();
                foreach (var jChild in jChildren)
                {
                    var child = Deserialize(jObject: jChild);
                    fileData.children.Add(item: child);
                }
            }

            return fileData;
        }

        public bool IsFolder()
        {
            return ext == null;
        }

        public override string ToString()
        {
            // A folder needs non-null children here. The count covers direct entries only,
            // subfolders included: a folder holding two files and one subfolder prints "Icons/ (3
            // files)".
            if (IsFolder() == true)
            {
                return $"{name}/ ({children.Count} files)";
            }

            return $"{name}{ext}";
        }
    }
}
