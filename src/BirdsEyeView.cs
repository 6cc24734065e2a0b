/*
 * Draws the close-up scene of the player's current location: the main ground image with neighbour
 * images around it, the treeline, roads, trees and, when a town is present, walls and building
 * sprites placed on five rings of slots. Four Messenger events drive it while the component is
 * enabled. LoadBirdsEyeView runs Initialize, which caches the location and town and draws both
 * background and detail. RefreshBirdsEyeView redraws only the detail, and Show and Hide toggle the
 * town layer. Redraw and ShowBuildings use the ring list and cached location set by Initialize, so
 * a load has to come before any refresh.
 */
using System;
using System.Collections.Generic;
using Defiance;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;



namespace Archmage
{
    public class BirdsEyeView : MonoBehaviour
    {
        /// <summary>
        /// Cached by Initialize and used by every later drawing step, so refreshes keep showing
        /// this location until the next load event.
        /// </summary>
        private Location location;
        private Town town;
        private bool hasTown;
        /// <summary>
        /// Uniform X/Y scale applied in Redraw when the player's current location is a town.
        /// </summary>
        private const float zoomScale = 2.47f;

        public Image SkyImage, GroundMainImage, GroundRightImage, GroundLeftImage, GroundTopImage;

        public GameObject TownParentGo, TownRing1Go, TownRing2Go, TownRing3Go, TownRing4Go, TownRing5Go, TownCenterGo;
        public List<GameObject> townRings;

        public GameObject TreeGo, FieldsGo, TreelineGo, wallFront, wallBack, roads;

        /// <summary>
        /// Subscriptions are paired with the removals in OnDisable, so a disabled view reacts to
        /// none of these events.
        /// </summary>
        public void OnEnable()
        {
            Messenger.AddListener(Events.LoadBirdsEyeView, Initialize);
            Messenger.AddListener(Events.ShowBirdsEyeView, ShowBirdsEyeView);
            Messenger.AddListener(Events.HideBirdsEyeView, HideBirdsEyeView);
            Messenger.AddListener(Events.RefreshBirdsEyeView, Redraw);
        }

        public void OnDisable()
        {
            Messenger.RemoveListener(Events.LoadBirdsEyeView, Initialize);
            Messenger.RemoveListener(Events.ShowBirdsEyeView, ShowBirdsEyeView);
            Messenger.RemoveListener(Events.HideBirdsEyeView, HideBirdsEyeView);
            Messenger.RemoveListener(Events.RefreshBirdsEyeView, Redraw);
        }

        /// <summary>
        /// Rebuilds the ring list in a fixed order, then caches location and town before drawing.
        /// LoadBackGround must run first because it decides which town objects and walls are active
        /// before Redraw lays out the buildings.
        /// </summary>
        private void Initialize()
        {
            townRings = new List<GameObject>();
            townRings.Add(TownRing1Go);
            townRings.Add(TownRing2Go);
            townRings.Add(TownRing3Go);
            townRings.Add(TownRing4Go);
            townRings.Add(TownRing5Go);

            location = Game.Instance.player.currentLocation;
            town = location.GetTownAtLocation();
            hasTown = town != null;

            LoadBackGround();
            Redraw();
        }

        /// <summary>
        /// Reads the player's location directly for the zoom decision. Every other step uses the
        /// cached location.
        /// </summary>
        private void Redraw()
        {
            TreeGo.SetActive(false);

            // Both branches set scale and offsets, so returning to a non-town location undoes an
            // earlier town zoom.
            if (Game.Instance.player.currentLocation.isTown)
            {
                transform.localScale = new Vector3(zoomScale, zoomScale, 1);
                RectTransform rt = GetComponent<RectTransform>();
                rt.SetTop(-275);
                rt.SetBottom(275);
            }
            else
            {
                transform.localScale = new Vector3(1, 1, 1);
                RectTransform rt = GetComponent<RectTransform>();
                rt.SetTop(0);
                rt.SetBottom(0);
            }

            //set up and change visibility for rings
            var id = 0;
            // Each slot's id comes from one counter that runs across the rings in list order, so
            // ids are global rather than per ring. With three slots in ring 1, ring 2 starts at id
            // 3. Buildings store these ids, so reordering rings or their children moves saved
            // buildings to other slots. Every slot is hidden here, and ShowBuildings shows only
            // those it fills.
            foreach (GameObject town in townRings)
            {
                town.SetActive(true);
                foreach (LocationSprite locSprite in town.transform.GetComponentsInChildren<LocationSprite>(true))
                {
                    locSprite.gameObject.SetActive(false);
                    locSprite.id = id++;
                }
            }

            // Passing true to GetComponentsInChildren includes inactive children, so every field
            // sprite is reached whatever its current state.
            foreach (LocationSprite locSprite in FieldsGo.transform.GetComponentsInChildren<LocationSprite>(true))
            {
                locSprite.gameObject.SetActive(true);
            }

            LoadDetail();
        }

        private Sprite GetSprite(string path)
        {
            return SpriteCache.GetImage(path);
        }

        /// <summary>
        /// Starts by hiding trees, fields and roads, then turns on only the trees and roads the
        /// cached location calls for. Fields are not turned back on here.
        /// </summary>
        private void LoadDetail()
        {
            TreeGo.SetActive(false);
            FieldsGo.SetActive(false);
            roads.SetActive(false);
            if (location.baseEnvironment == BaseEnvironments.Grasslands)
            {
                TreeGo.SetActive(true);
            }

            if (location.HasRoad)
            {
                roads.SetActive(true);
            }

            if (hasTown)
            {
                ShowBuildings();
            }
        }

        /// <summary>
        /// The three neighbour images are switched on first because the water case in BGSpecialCase
        /// may hide some of them. Without this, a side hidden on an earlier load would stay hidden.
        /// </summary>
        private void LoadBackGround()
        {
            GroundTopImage.gameObject.SetActive(true);
            GroundRightImage.gameObject.SetActive(true);
            GroundLeftImage.gameObject.SetActive(true);
            var isSpecial = BGSpecialCase();

            // The default path runs when BGSpecialCase returns false: no map location, or no
            // mountain, ocean or lake feature. It disables the liquid effect, then shows the
            // treeline only for a land location with a mountain feature.
            if (!isSpecial)
            {
                TreelineGo.SetActive(false);
                GroundMainImage.GetComponent<_2dxFX_Liquid>().enabled = false;
                if (location.baseEnvironment != BaseEnvironments.BodyOfWater)
                    if (location.features.Contains(EnvironmentFeatures.Mountain))
                        TreelineGo.SetActive(true);

                // The main image uses the map location's sprite when there is one, and falls back
                // to the location itself.
                Location mapLocation = Game.Instance.world.GetMapLocation(location);
                GroundMainImage.sprite = SpriteCache.GetImage((mapLocation ?? location).GetSprite());
                GetNeighborBGImage(GroundTopImage, HexDirection.NorthWest, BackgroundImageType.Top);
                GetNeighborBGImage(GroundLeftImage, HexDirection.West, BackgroundImageType.Side);
                GetNeighborBGImage(GroundRightImage, HexDirection.East, BackgroundImageType.Side);

                // Picks a random treeline name and appends the current season, so the same place
                // can show a different treeline on each load.
                TreelineGo.GetComponent<Image>().sprite =
                    SpriteCache.GetImage(SpriteCache.treelinePath +
                                         utility.ChooseOne(Location.spriteNameTreeline) +
                                         $"-{Game.Instance.Now.Season}");

                TreelineGo.GetComponent<Image>().SetNativeSize();

                TownParentGo.SetActive(false);
                TownCenterGo.SetActive(false);
            }

            // The town block runs last and decides the final state of the town objects and walls
            // whichever background path was taken. Walls follow the town's walled flag.
            if (hasTown)
            {
                TownParentGo.SetActive(true);
                TownCenterGo.SetActive(true);
                wallBack.SetActive(town.walled);
                wallFront.SetActive(town.walled);
            }
            else
            {
                TownParentGo.SetActive(false);
                TownCenterGo.SetActive(false);
                wallBack.SetActive(false);
                wallFront.SetActive(false);
            }
        }

        /// <summary>
        /// Returns true when it has fully drawn the background itself, so LoadBackGround skips the
        /// default path.
        /// </summary>
        private bool BGSpecialCase()
        {
            // With no map location, neither special case applies.
            if (Game.Instance.world.GetMapLocation(location) == null) return false;

            // A mountain uses the location's own top and side sprites for all three neighbour
            // images instead of the real neighbours.
            if (location.features.Contains(EnvironmentFeatures.Mountain))
            {
                GroundMainImage.sprite = SpriteCache.GetImage(location.GetSprite());
                GroundTopImage.sprite = SpriteCache.GetImage(location.GetBackgroundTopSprite());
                GroundRightImage.sprite = SpriteCache.GetImage(location.GetBackgroundSideSprite());
                GroundLeftImage.sprite = SpriteCache.GetImage(location.GetBackgroundSideSprite());
                // Resets the colour because GetNeighborBGImage makes an image Color.clear when a
                // neighbour is missing. Without the reset, a mountain drawn after such a load
                // would show an invisible side.
                GroundTopImage.color = GroundRightImage.color = GroundLeftImage.color = Color.white;
                TreelineGo.SetActive(false);
                return true;
            }

            // Ocean and lake turn on the liquid effect on the main image. The neighbour images
            // keep their current sprites, and each one is hidden when the neighbour in that
            // direction is also water.
            if (location.features.Contains(EnvironmentFeatures.Ocean) ||
                location.features.Contains(EnvironmentFeatures.Lake))
            {
                GroundMainImage.sprite = SpriteCache.GetImage(location.GetSprite());
                GroundMainImage.GetComponent<_2dxFX_Liquid>().enabled = true;
                // Neighbour images facing water are hidden; LoadBackGround shows them again on the
                // next load.
                if (IsWaterBorder(HexDirection.NorthWest)) GroundTopImage.gameObject.SetActive(false);
                if (IsWaterBorder(HexDirection.East)) GroundRightImage.gameObject.SetActive(false);
                if (IsWaterBorder(HexDirection.West)) GroundLeftImage.gameObject.SetActive(false);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true only when a neighbour exists in that direction and has an ocean or lake
        /// feature.
        /// </summary>
        private bool IsWaterBorder(HexDirection hexDirection)
        {
            var neighbor = Game.Instance.world.GetNeighborByDirection(location, hexDirection);
            // A missing neighbour, such as past the map edge, counts as not water, so that image
            // stays visible.
            if (neighbor == null) return false;

            if (neighbor.features.Contains(EnvironmentFeatures.Ocean) ||
                neighbor.features.Contains(EnvironmentFeatures.Lake))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A missing neighbour makes the image fully transparent instead of leaving an old sprite.
        /// The color is reset to opaque when a neighbour exists.
        /// </summary>
        private void GetNeighborBGImage(Image image, HexDirection hexDirection, BackgroundImageType imageType)
        {
            Location locationNeighbor = Game.Instance.world.GetNeighborByDirection(location, hexDirection);
            if (locationNeighbor == null)
            {
                image.color = Color.clear;
                return;
            }

            image.color = Color.white;

            if (imageType == BackgroundImageType.Side)
                image.sprite = SpriteCache.GetImage(locationNeighbor.GetBackgroundSideSprite());

            if (imageType == BackgroundImageType.Top)
                image.sprite = SpriteCache.GetImage(locationNeighbor.GetBackgroundTopSprite());


            // Applies only to side images when this location is land and the neighbour's base
            // environment is BodyOfWater. The side sprite is then rebuilt from the terrain-side
            // names with the "Lake" variant for the current season.
            if (imageType == BackgroundImageType.Side &&
                location.baseEnvironment != BaseEnvironments.BodyOfWater &&
                locationNeighbor.baseEnvironment == BaseEnvironments.BodyOfWater)
            {
                DLogger.Log("Overwrote a side image from Ocean to Lake", Tags.Art);
                image.sprite = SpriteCache.GetImage(locationNeighbor.GetTerrainBackgroundBySpriteName(
                    Location.spriteNameTerrainSide, imageType, "Lake", Game.Instance.Now.Season));
            }
        }

        private void AddTreeData(int count)
        {
        }

        /// <summary>
        /// Gathers every slot from all rings, including inactive ones, then fills the slots with
        /// dwellings, services and workshops sorted from smallest buildingSize up.
        /// </summary>
        private void ShowBuildings()
        {
            var freeLocations = new List<LocationSprite>();
            foreach (var ring in townRings)
            {
                var locations = ring.transform.GetComponentsInChildren<LocationSprite>(true);
                freeLocations.AddRange(locations);
                ring.SetActive(true);
            }

            var allBuildings = town.GetBuildingsOfType(BuildingCategory.Dwelling, BuildingCategory.Service,
                BuildingCategory.Workshop)
                .OrderBy(x => x.buildingSize).ToList();

            LocationSprite locationSprite = null;
            foreach (var building in allBuildings)
            {
                // When buildings outnumber slots, the buildings left over are the largest ones,
                // because of the ascending sort.
                if (freeLocations.Count == 0) break;

                // A building flagged AlreadyAssigned takes back its stored slot if that slot is
                // still free.
                if (building.spriteData.AlreadyAssigned)
                {
                    locationSprite = freeLocations.FirstOrDefault(x => x.id == building.spriteData.assignedSpriteid);
                }

                // When there is no stored slot or it is taken, the building gets the first free
                // slot in ring order and its id is written back. Example: with free ids 0 to 4,
                // building A stored at 3 gets slot 3, and building B with no slot gets slot 0 and
                // stores 0.
                if (locationSprite == null)
                {
                    locationSprite = freeLocations[0];
                    building.spriteData.assignedSpriteid = locationSprite.id;
                }

                locationSprite.SetImage(building.GetSprite(), building);
                locationSprite.gameObject.SetActive(true);
                locationSprite.AddPolygonCollider();
                // Removing the used slot keeps two buildings from sharing one. Resetting
                // locationSprite to null stops the last match from carrying into the next
                // building.
                freeLocations.Remove(locationSprite);
                locationSprite = null;
            }
        }

        /// <summary>
        /// Searches everything under TownParentGo, including inactive objects, for the slot whose
        /// Redraw-assigned id matches, and returns its SpriteRenderer.
        /// </summary>
        private SpriteRenderer GetSpriteRendererById(int id)
        {
            return TownParentGo.transform.GetComponentsInChildren<LocationSprite>(true).FirstOrDefault(x => x.id == id)
                .gameObject.GetComponent<SpriteRenderer>();
        }

        /// <summary>
        /// The bool cast uses Unity's object check, which is false for a destroyed or unassigned
        /// object. The town layer is shown only when the cached location has a town, but hiding it
        /// has no such condition.
        /// </summary>
        private void ShowBirdsEyeView()
        {
            if ((bool) TownParentGo && hasTown)
            {
                TownParentGo.SetActive(true);
            }
        }

        private void HideBirdsEyeView()
        {
            if ((bool) TownParentGo)
            {
                TownParentGo.SetActive(false);
            }
        }
    }
}
