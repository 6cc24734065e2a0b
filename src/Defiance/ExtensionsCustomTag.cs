/*
 * Extension methods that find GameObjects or components by the string labels held in a CustomTag
 * component's tags collection. A search can start from a scene's root objects, from an object's
 * own subtree, or from an object up through its ancestors. The GameObject and MonoBehaviour scene
 * overloads resolve the owner's scene and forward to the Scene overloads, which in turn run the
 * subtree searches on each root. Single-result lookups return the first match in hierarchy order,
 * while list lookups collect every match. The generic single child and parent lookups log an error
 * when nothing fits; the rest return null or an empty list quietly.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Defiance
{
	public static class ExtensionsCustomTag
	{
		public static bool HasCustomTag(this GameObject gameObject, string tag)
		{
			// Only this object's own CustomTag is checked, not its descendants'.
			CustomTag customTag = gameObject.GetComponent<CustomTag>();
			// An object without a CustomTag counts as untagged instead of throwing.
			if(customTag == null)
			{
				return false;
			}
		
			return customTag.tags.Contains(tag);
		}
	
		/// <summary>
		/// Roots are tried in the order the scene returns them, so the result is the first tagged
		/// object inside the first root whose subtree holds one; null when no root does.
		/// </summary>
		public static GameObject GetSceneGameObjectByCustomTag(this Scene scene, string tag, bool includeInactive = true)
		{
			foreach(GameObject gameObject in scene.GetRootGameObjects())
			{
				GameObject foundObject = gameObject.GetChildByCustomTag(tag, includeInactive);
				if(foundObject != null)
				{
					return foundObject;
				}
			}
		
			return null;
		}
		/// <summary>
		/// Searches the whole scene the object belongs to, not only its own subtree.
		/// </summary>
		public static GameObject GetSceneGameObjectByCustomTag(this GameObject gameObject, string tag, bool includeInactive = true)
		{
			return gameObject.scene.GetSceneGameObjectByCustomTag(tag, includeInactive);
		}
		public static GameObject GetSceneGameObjectByCustomTag(this MonoBehaviour monoBehaviour, string tag, bool includeInactive = true)
		{
			return monoBehaviour.gameObject.scene.GetSceneGameObjectByCustomTag(tag, includeInactive);
		}
		/// <summary>
		/// Only the first tagged object in each root is checked for T; if it lacks T the search
		/// moves to the next root. For example, root R holding tagged A without T and then tagged B
		/// with T yields null unless another root matches.
		/// </summary>
		public static T GetSceneGameObjectByCustomTag<T>(this Scene scene, string tag, bool includeInactive = true) where T : Component
		{
			foreach(GameObject gameObject in scene.GetRootGameObjects())
			{
				GameObject foundObject = gameObject.GetChildByCustomTag(tag, includeInactive);
				if(foundObject != null)
				{
					T foundComponent = foundObject.GetComponent<T>();
					if(foundComponent != null)
					{
						return foundComponent;
					}
				}
			}
		
			// For a Component type, default(T) is null.
			return default(T);
		}
		public static T GetSceneGameObjectByCustomTag<T>(this GameObject gameObject, string tag, bool includeInactive = true) where T : Component
		{
			return gameObject.scene.GetSceneGameObjectByCustomTag<T>(tag, includeInactive);
		}
		public static T GetSceneGameObjectByCustomTag<T>(this MonoBehaviour monoBehaviour, string tag, bool includeInactive = true) where T : Component
		{
			return monoBehaviour.gameObject.scene.GetSceneGameObjectByCustomTag<T>(tag, includeInactive);
		}
	
		/// <summary>
		/// Per-root matches are concatenated in root order; nothing found gives an empty list, not
		/// null.
		/// </summary>
		public static List<GameObject> GetSceneGameObjectsByCustomTag(this Scene scene, string tag, bool includeInactive = true)
		{
			List<GameObject> gameObjects = new List<GameObject>();

			foreach(GameObject gameObject in scene.GetRootGameObjects())
			{
				List<GameObject> foundGameObjects = gameObject.GetChildrenByCustomTag(tag, includeInactive);
				if(foundGameObjects != null)
				{
					gameObjects.AddRange(foundGameObjects);
				}
			}

			return gameObjects;
		}
		public static List<GameObject> GetSceneGameObjectsByCustomTag(this GameObject gameObject, string tag, bool includeInactive = true)
		{
			return gameObject.scene.GetSceneGameObjectsByCustomTag(tag, includeInactive);
		}
		public static List<GameObject> GetSceneGameObjectsByCustomTag(this MonoBehaviour monoBehaviour, string tag, bool includeInactive = true)
		{
			// Goes through the GameObject overload, which resolves the scene.
			return monoBehaviour.gameObject.GetSceneGameObjectsByCustomTag(tag, includeInactive);
		}
		/// <summary>
		/// With includeChildren false, each tagged object adds its own T if present; with it true,
		/// every T in the tagged object's subtree is added.
		/// </summary>
		public static List<T> GetSceneGameObjectsByCustomTag<T>(this Scene scene, string tag, bool includeInactive = true, bool includeChildren = false) where T : Component
		{
			List<T> components = new List<T>();

			foreach(GameObject gameObject in scene.GetRootGameObjects())
			{
				List<GameObject> foundGameObjects = gameObject.GetChildrenByCustomTag(tag, includeInactive);
				if(foundGameObjects != null)
				{
					foreach(GameObject gameObjectitr in foundGameObjects)
					{
						if(includeChildren)
						{
							// This parameterless call skips components on inactive objects
							// whatever includeInactive says. Nested tagged objects repeat results:
							// tagged A holding tagged child B adds B's T components once for A and
							// again for B.
							foreach(T component in gameObjectitr.GetComponentsInChildren<T>())
							{
								components.Add(component);
							}
						}
						else
						{
							T foundComponent = gameObjectitr.GetComponent<T>();
							if(foundComponent != null)
							{
								components.Add(foundComponent);
							}
						}
					}
				}
			}

			return components;
		}
		public static List<T> GetSceneGameObjectsByCustomTag<T>(this GameObject gameObject, string tag, bool includeInactive = true, bool includeChildren = false) where T : Component
		{
			return gameObject.scene.GetSceneGameObjectsByCustomTag<T>(tag, includeInactive, includeChildren);
		}
		public static List<T> GetSceneGameObjectsByCustomTag<T>(this MonoBehaviour monoBehaviour, string tag, bool includeInactive = true, bool includeChildren = false) where T : Component
		{
			return monoBehaviour.gameObject.GetSceneGameObjectsByCustomTag<T>(tag, includeInactive, includeChildren);
		}
	
		/// <summary>
		/// GetComponentsInChildren includes the object itself, so it can match its own tag; with
		/// includeInactive false, tags on inactive objects are skipped.
		/// </summary>
		public static GameObject GetChildByCustomTag(this GameObject gameObject, string tag, bool includeInactive = true)
		{
			CustomTag[] customTags = gameObject.GetComponentsInChildren<CustomTag>(includeInactive);

			foreach(CustomTag customTag in customTags)
			{
				if(customTag.tags.Contains(tag))
				{
					return customTag.gameObject;
				}
			}

			return null;
		}
		public static GameObject GetChildByCustomTag(this MonoBehaviour monoBehaviour, string tag, bool includeInactive = true)
		{
			return monoBehaviour.gameObject.GetChildByCustomTag(tag, includeInactive);
		}
		public static T GetChildByCustomTag<T>(this GameObject gameObject, string tag, bool includeInactive = true) where T : Component
		{
			CustomTag[] customTags = gameObject.GetComponentsInChildren<CustomTag>(includeInactive);

			foreach(CustomTag customTag in customTags)
			{
				if(customTag.tags.Contains(tag))
				{
					T component = customTag.gameObject.GetComponent<T>();
					if(component != null)
					{
						return component;
					}
				}
			}

			// Passing gameObject as the log context links the message to the searched object in
			// the editor.
			Debug.LogError($"Couldn't find a GameObject with the tag: \"{tag}\" on GameObject: \"{gameObject}\"", gameObject);
			return default(T);
		}
		public static T GetChildByCustomTag<T>(this MonoBehaviour monoBehaviour, string tag, bool includeInactive = true) where T : Component
		{
			return monoBehaviour.gameObject.GetChildByCustomTag<T>(tag, includeInactive);
		}
		/// <summary>
		/// Every tagged object in the subtree, the object itself included, is collected in
		/// hierarchy order; no match gives an empty list.
		/// </summary>
		public static List<GameObject> GetChildrenByCustomTag(this GameObject gameObject, string tag, bool includeInactive = true)
		{
			List<GameObject> gameObjects = new List<GameObject>();

			foreach(CustomTag customTag in gameObject.transform.GetComponentsInChildren<CustomTag>(includeInactive))
			{
				if(customTag.tags.Contains(tag))
				{
					gameObjects.Add(customTag.gameObject);
				}
			}

			return gameObjects;
		}
		public static List<GameObject> GetChildrenByCustomTag(this MonoBehaviour monoBehaviour, string tag, bool includeInactive = true)
		{
			return monoBehaviour.gameObject.GetChildrenByCustomTag(tag, includeInactive);
		}
		public static List<T> GetChildrenByCustomTag<T>(this GameObject gameObject, string tag, bool includeInactive = true) where T : Component
		{
			List<T> components = new List<T>();

			foreach(CustomTag customTag in gameObject.transform.GetComponentsInChildren<CustomTag>(includeInactive))
			{
				// Tagged objects without T are left out, so the list can be shorter than the
				// number of tagged objects.
				if(customTag.tags.Contains(tag))
				{
					T component = customTag.gameObject.GetComponent<T>();
					if(component != null)
					{
						components.Add(component);
					}
				}
			}

			return components;
		}
		public static List<T> GetChildrenByCustomTag<T>(this MonoBehaviour monoBehaviour, string tag, bool includeInactive = true) where T : Component
		{
			return monoBehaviour.gameObject.GetChildrenByCustomTag<T>(tag, includeInactive);
		}
	
		/// <summary>
		/// ContainsAll is applied to one object's tags at a time, so the requested tags must all
		/// sit on the same object, not be spread across several.
		/// </summary>
		public static GameObject GetChildByCustomTags(this GameObject gameObject, List<string> tags, bool includeInactive = true)
		{
			CustomTag[] customTags = gameObject.GetComponentsInChildren<CustomTag>(includeInactive);
			foreach(CustomTag customTag in customTags)
			{
				if(customTag.tags.ContainsAll(tags))
				{
					return customTag.gameObject;
				}
			}

			return null;
		}
		/// <summary>
		/// The params overload always searches inactive objects too.
		/// </summary>
		public static GameObject GetChildByCustomTags(this GameObject gameObject, params string[] tags)
		{
			return gameObject.GetChildByCustomTags(tags.ToList(), true);
		}
		public static T GetChildByCustomTags<T>(this GameObject gameObject, List<string> tags, bool includeInactive = true) where T : Component
		{
			CustomTag[] customTags = gameObject.GetComponentsInChildren<CustomTag>(includeInactive);
			foreach(CustomTag customTag in customTags)
			{
				if(customTag.tags.ContainsAll(tags))
				{
					T component = customTag.gameObject.GetComponent<T>();
					if(component != null)
					{
						return component;
					}
				}
			}

			// The message lists every requested tag, joined by ToStringList with commas.
			Debug.LogError($"Couldn't find a GameObject with the tags: \"{tags.ToStringList(", ")}\" on GameObject: \"{gameObject}\"", gameObject);
			return default(T);
		}
		public static T GetChildByCustomTags<T>(this GameObject gameObject, params string[] tags) where T : Component
		{
			return gameObject.GetChildByCustomTags<T>(tags.ToList(), true);
		}

		/// <summary>
		/// GetComponentsInParent with true covers the object itself and its ancestors, inactive
		/// ones included.
		/// </summary>
		public static T GetParentByCustomTag<T>(this GameObject gameObject, string tag) where T : Component
		{
			CustomTag[] customTags = gameObject.GetComponentsInParent<CustomTag>(true);

			foreach(CustomTag customTag in customTags)
			{
				if(customTag.tags.Contains(tag))
				{
					// T is looked up only on the tagged object, not on its parents or children.
					T component = customTag.GetComponent<T>();
					if(component != null)
					{
						return component;
					}
					else
					{
						// A tagged ancestor lacking T logs this and the loop goes on to higher
						// ancestors, so one call can log several times before returning.
						Debug.LogError("The closest parent gameobject with the tag \"" + tag + "\" didn't have a componet of the specified type.", customTag.gameObject);
					}
				}
			}

			// Also reached after the per-ancestor errors above when no tagged ancestor had T, so
			// both messages can appear.
			Debug.LogError("No parent gameobject could be found with the tag \"" + tag + "\".", gameObject);
			return default(T);
		}
	}
}
