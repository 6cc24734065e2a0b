/*
 * Loads sprites from an absolute file path or from Unity Resources and keeps them in one static
 * dictionary keyed by the path string, so every caller shares the same cache for the life of the
 * process. GetImage returns the cached sprite or falls through to AddImageToCache. The icon
 * helpers only build a path under the icons folder and go through GetImage.
 */
using Defiance;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Archmage
{
    public class SpriteCache
    {
        /// <summary>
        /// Keys are the exact path strings passed in, so two different spellings of the same file
        /// produce two separate entries.
        /// </summary>
        static Dictionary<string, SpriteInfo> sprites = new Dictionary<string, SpriteInfo>();

        public readonly static string locationBackgroundPath = "Textures/TerrainGeneration/Backgrounds";
        public readonly static string treePath = "Textures/TerrainGeneration/Details/Vegitation/";
        public readonly static string treelinePath = "Textures/TerrainGeneration/Backgrounds/Treeline/";
        public readonly static string smallBuildingsPath = "Textures/TerrainGeneration/Towns/Building/Small";
        public readonly static string meduimBuildingsPath = "Textures/TerrainGeneration/Towns/Building/Medium";
        public readonly static string LargeBuildingsPath = "Textures/TerrainGeneration/Towns/Building/Large";
        public readonly static string CapitalBuildingsPath = "Textures/TerrainGeneration/Towns/TownCenter";
        public readonly static string fieldsPath = "Textures/TerrainGeneration/Towns/Fields";

        public static Sprite GetImage(string imagePath, string category = null)
        {
            //Load from Cache first
            if (sprites.ContainsKey(imagePath))
            {
                return sprites[imagePath].sprite;
            }

            return AddImageToCache(imagePath, category);
        }

        /// <summary>
        /// Failed loads are logged and not cached, so the next request tries again. Calling this
        /// directly for a path that is already cached makes Dictionary.Add throw.
        /// </summary>
        public static Sprite AddImageToCache(string imagePath, string category = null)
        {
            Sprite result = null;

            if (Path.IsPathRooted(imagePath)) //this is if you are loading a direct file path
            {
                // LoadImage replaces the 2x2 placeholder size with the image's own size.
                // File.ReadAllBytes throws if the file cannot be read.
                var tex = new Texture2D(2, 2);
                var fileData = File.ReadAllBytes(imagePath);
                if (tex.LoadImage(fileData))
                {
                    // The pivot sits at the bottom centre and one pixel equals one world unit, so
                    // a 64x128 image is 64 units wide and stands on its position.
                    result = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.0f), 1.0f);
                }
            }
            else // else this is if its in the file system
            {
                result = Resources.Load<Sprite>(imagePath);
            }

            if (result == null)
            {
                DLogger.Error("Sprite Not Found: " + imagePath + " - category " + category);
                return null;
            }

            SpriteInfo newSpriteInfo = new SpriteInfo(imagePath, result, category);

            sprites.Add(imagePath, newSpriteInfo);
            return result;
        }

        /// <summary>
        /// Only the dictionary entry is removed here, and the sprite and its texture are not
        /// destroyed by this method.
        /// </summary>
        public static void RemoveImageFromCache(string imagePath)
        {
            if (!sprites.ContainsKey(imagePath))
            {
                DLogger.Error("Sprite Not Found to remove: " + imagePath);
                return;
            }

            sprites.Remove(imagePath);
        }

        public static Sprite GetIcon(string icon, string category = null)
        {
            return GetImage("Textures/icons/" + icon, category);
        }

        /// <summary>
        /// School.None and any value not listed fall back to the arcane icon.
        /// </summary>
        public static Sprite GetSchoolIcon(School school)
        {
            string schoolIconName;
            switch (school)
            {
                case School.Fire:
                    schoolIconName = Constants.Spells.Icons.schoolFire;
                    break;
                case School.Ice:
                    schoolIconName = Constants.Spells.Icons.schoolIce;
                    break;
                case School.Storm:
                    schoolIconName = Constants.Spells.Icons.schoolStorm;
                    break;
                case School.Earth:
                    schoolIconName = Constants.Spells.Icons.schoolEarth;
                    break;
                case School.Arcane:
                    schoolIconName = Constants.Spells.Icons.schoolArcane;
                    break;
                case School.None:
                    schoolIconName = Constants.Spells.Icons.schoolArcane;
                    break;
                default:
                    schoolIconName = Constants.Spells.Icons.schoolArcane;
                    break;
            }

            return GetIcon(schoolIconName);
        }

    }

    public class SpriteInfo
    {
        /// <summary>
        /// The path and category are stored next to the sprite, but within this class only the
        /// sprite field is read back.
        /// </summary>
        public string imagePath;
        public string category;
        public Sprite sprite;
        public SpriteInfo(string _imagePath, Sprite _sprite, string _category = null)
        {
            imagePath = _imagePath;
            sprite = _sprite;
            category = _category;
        }
    }
}
