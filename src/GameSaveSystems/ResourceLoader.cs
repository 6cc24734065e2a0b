/*
 * Answers questions about files under Assets/Resources from an in-memory tree of FileData nodes,
 * and loads their contents through Unity's Resources API. Initialize must run first, because it
 * fills cachedResourceData from the FolderStructure index, and every lookup walks that tree rather
 * than the disk. Existence checks, listings and extension searches therefore reflect the index as
 * GenerateFolderStructure last wrote it, while contents and prefabs come from Resources.Load.
 */
using Defiance;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Archmage.GameSaveSystems
{
	// All saved/streamed game assets technically need two things: 
	// 1. 	the file to actually exist (here we'll just store data about all files in the a root location)
	// 2. 	do stuff with that file when we want to read it (supplying variables indicating type and all that) 
	//		(we will just rely on the Unity system to do this itself).
	public static class ResourceLoader
	{
		private const string PathToFile = "Assets/Resources";
		private const string FileName = "FolderStructure";

		/// <summary>
		/// Keeps each loaded prefab by path, so repeated GetPrefabInstance calls for one path load
		/// it only once.
		/// </summary>
		private static Dictionary<string, GameObject> prefabInstanceCache = new Dictionary<string, GameObject>(); 
		
		[NonSerialized]
		private static FileData cachedResourceData;

		public static void Initialize()
		{
			cachedResourceData = DirectoryParser.LoadFolderStructure(FileName);
		}

		public static void GenerateFolderStructure()
		{
			var pathFull = "Assets/Resources" + "/FolderStructure.json";
			DirectoryParser.GenerateFolderStructureJson(PathToFile, pathFull);
		}

		public static FileData GetResourceData(string path, bool mayNotExist = false)
		{
			// Splits on any run of forward or back slashes, so "Data//Items\\Swords" gives "Data",
			// "Items" and "Swords".
			var regex = new Regex("[/\\\\]+");
			var segments = regex.Split(path);

			var currentLevel = cachedResourceData;
			foreach (var segment in segments)
			{
				// Names match without regard to case; a node with no children ends the walk as a
				// miss.
				currentLevel = currentLevel.children?.FirstOrDefault(x => string.Equals(x.name, segment, StringComparison.OrdinalIgnoreCase));
				if (currentLevel == null)
				{
					// With mayNotExist set, a missing segment returns null; otherwise the
					// exception names the first segment that was not found.
					if (mayNotExist) return null;
					throw new Exception($"Tried to find a nonexistent path: \"{path}\" (broke at \"{segment}\")");
				} 
			}

			return currentLevel;
		}

		public static T GetGeneralInstance<T>(string path) where T : UnityEngine.Object
		{
			return Resources.Load<T>(path);
		}

		public static List<string> GetSubdirectories(string path, bool includeSubfolders = false)
		{
			var ret = new List<string>();

			var data = GetResourceData(path);
			foreach (var entry in data.children)
			{
				if (entry.IsFolder())
				{
					// Each entry is built as the given path plus "/" plus the entry name, and a
					// folder is listed before its own subfolders.
					var direct = path + "/" + entry.name;
					ret.Add(direct);

					if (includeSubfolders)
					{
						var others = GetSubdirectories(direct, true);
						ret.AddRange(others);
					}
				}
			}

			return ret;
		}


		public static string GetFileContents(string path, bool mayNotExist = false)
		{
			var data = GetResourceData(path, mayNotExist);
			// The index is checked first, so a file that is absent from it returns null when
			// mayNotExist is set and never reaches Resources.Load.
			if (data == null) return null;
			
			var file = Resources.Load<TextAsset>(path);
			var contents = file.text;

			// The text is copied out before the TextAsset is unloaded.
			Resources.UnloadAsset(file);

			return contents;
		}

		public static JObject GetJObject(string path, bool mightNotExist = false)
		{
			var jsonString = GetFileContents(path, mightNotExist);
			if (jsonString == null)
			{
				// A null here means the index lacked the file, and it is returned only when the
				// caller allowed that.
				if (mightNotExist) return null;
				throw new Exception($"File at Resource path \"{path}\" not found, and it must exist.");
			}

			return JObject.Parse(jsonString);
		}

		public static List<string> GetDirectoryFileContents(string path, bool includeSubfolders = false)
		{
			var ret = new List<string>();

			var data = GetResourceData(path);
			// Files come back in index order; folders are entered only when includeSubfolders is
			// set, and their files appear at the folder's position.
			foreach (var entry in data.children)
			{
				if (entry.IsFolder())
				{
					if (includeSubfolders)
					{
						var others = GetDirectoryFileContents(path + "/" + entry.name, true);
						ret.AddRange(others);
					}
				} else {
					var contents = GetFileContents(path + "/" + entry.name);
					ret.Add(contents);
				}

				
			}

			return ret;	
		}

		public static List<string> GetDirectoryFileNames(string path, bool includeSubfolders = false)
		{
			var ret = new List<string>();

			var data = GetResourceData(path);
			foreach (var entry in data.children)
			{
				if (entry.IsFolder())
				{
					if (includeSubfolders)
					{
						var others = GetDirectoryFileNames(path + "/" + entry.name, true);
						ret.AddRange(others);
					}
				} else {
					ret.Add(path + "/" + entry.name);
				}

				
			}
			return ret;	
		}

		public static T GetPrefabInstance<T>(Transform parentTransform, string path) where T : Component
		{ 
			GameObject go;
			if (!prefabInstanceCache.TryGetValue(path, out go))
			{
				go = Resources.Load<GameObject>(path);
				prefabInstanceCache[path] = go;
			}
			
			// Each call creates a new instance under parentTransform and returns its T component.
			return UnityEngine.Object.Instantiate(go, parentTransform).GetComponent<T>(); 
		}
		public static GameObject GetPrefab(string path)
		{
			return Resources.Load<GameObject>(path); 
		}

		private static List<string> GetFileDataChildrenOfExtension(FileData fileData, string path, string ext)
		{
			var result = new List<string>();
			foreach (var child in fileData.children)
			{
				string realPath;
				if (path.IsEmpty())
				{
					realPath = child.name;
				} else {
					realPath = path + "/" + child.name;
				}
				// An entry is matched on its ext alone, and folders are searched below whether or
				// not they matched.
				if (child.ext == ext)
				{
					result.Add(realPath);
				}

				if (child.IsFolder())
				{
					result.AddRange(GetFileDataChildrenOfExtension(child, realPath, ext));
				}
			}

			return result;
		}

		public static List<string> GetAllFilesWithExtension(string ext)
		{
			// "json" and ".json" are treated alike.
			if (ext[0] != '.') ext = "." + ext;

			return GetFileDataChildrenOfExtension(cachedResourceData, null, ext);
		}
	 }
}
