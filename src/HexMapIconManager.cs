/*
 * Keeps one sprite icon on the hex map for each tracked object, keyed by the object itself. A
 * key's value stays null until an icon exists. TrackLocation registers a location and everything
 * in it. UpdateAllIcons then rebuilds the icon data for every key, creating, moving or removing
 * game objects, and gathers the moves into one tween sequence. The sequence's duration comes from
 * the player's travel time, and a chained action clears the moving flag and reports completion
 * when it ends. RemoveAllIcons drops every icon and key.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using Defiance;
using System.Linq;

namespace Archmage
{
    public class HexMapIconManager : MonoBehaviour
    {
        public Transform iconParentTransform;
        public GameObject iconPrefab;

        /// <summary>
        /// Prefix for Resources paths, so the image name "ruin" loads "Map/Icons/ruin".
        /// </summary>
        private string iconImagePath = "Map/Icons/";

        /// <summary>
        /// A key maps to null while it is tracked without an icon. An object whose existing icon
        /// goes away is dropped from the dictionary entirely.
        /// </summary>
        private Dictionary<object, MapIconData> mapIcons = new Dictionary<object, MapIconData>();
        /// <summary>
        /// Rebuilt on each UpdateAllIcons. AddOrUpdateIcon inserts move tweens into it.
        /// </summary>
        private Sequence currentAnimationSequence;


        public void UpdateAllIcons()
        {
            // A fresh sequence per pass, so the tweens from this pass play together.
            this.currentAnimationSequence = DOTween.Sequence();

            // Makes sure the player is always tracked. TryAdd leaves an existing entry alone.
            this.mapIcons.TryAdd(Game.Instance.player, null);
            var playerIconData = mapIcons[Game.Instance.player];
            // The player's location before this pass, or null when the player has no icon yet.
            var initalPlayerLocation   = playerIconData?.location;

            // ToList copies the keys because AddOrUpdateIcon writes and removes entries during the
            // loop.
            foreach (var mapIcon in mapIcons.Keys.ToList())
            {
                this.AddOrUpdateIcon(mapIcon);
            }

            // Runs only when the player already had an icon. On the first pass the icon is placed
            // directly, and no chain is queued.
            if (playerIconData != null)
            {
                // Hook up animations.
                var finalPlayerLocation = this.mapIcons[Game.Instance.player].location;
                // Travel minutes between the old and new location, times a per-minute duration,
                // then passed through GetClosestWithinRange of a configured range. For example,
                // 120 minutes at 0.01 gives 1.2 before that step.
                float moveDuration = Game.Instance.GetTravelMinutesForCharacter(initalPlayerLocation, finalPlayerLocation, Game.Instance.player) * Constants.Animations.hexMapMovementAnimationDurationPerMinute;
                moveDuration       = Constants.Animations.hexMapMovementAnimationDurationRange.GetClosestWithinRange(moveDuration);

                // Stays set until the chained delegate runs after the animation step.
                Game.Instance.areMapInstancesMoving = true;
                var mainLoopAnimation = new ActionAnimate(this.currentAnimationSequence, true, moveDuration);
                mainLoopAnimation.Blocking = true;
                // The delegate is the chain's second step, so it follows the animation.
                Sequencer.AddChain(new Chain(
                    mainLoopAnimation,
                    new ActionDelegate(() =>
                    {
                        Game.Instance.areMapInstancesMoving = false;
                        Game.Instance.OnAllMovementComplete();
                    }, "Ending moving map instances")), TimelineType.Map);
    
            }
        }

        public void RemoveAllIcons()
        {
            // Also forgets the player's key. The next UpdateAllIcons adds it back.
            this.iconParentTransform.DestroyAllChildren();
            this.mapIcons.Clear();
        }

        /// <summary>
        /// Only registers keys with null data, and existing keys keep their data. Nothing is drawn
        /// until UpdateAllIcons runs.
        /// </summary>
        public void TrackLocation(Location location)
        {
            // This local list shadows the field. The last loop writes to the field.
            var mapIcons = new List<object>();
            mapIcons.Add(location);
            foreach (var subLocation in location.Locations)
            {
                mapIcons.Add(subLocation);
            }
            foreach(var patrol in location.patrolsHere)
            {
                mapIcons.Add(patrol);
            }
            foreach (var person in location.GetAllPeopleHere())
            {
                mapIcons.Add(person);
            }
            if(location.currentSkirmish != null)
            {
                mapIcons.Add(location.currentSkirmish);
            }
            if(location.boat != null)
            {
                mapIcons.Add(location.boat);
            }

            foreach (var icon in mapIcons)
            {
                this.mapIcons.TryAdd(icon, null);
            }
        }

        /// <summary>
        /// Returns null when the object should show no icon. Branch order decides which rule
        /// applies to an object matching several types: Lair is tested before Location, and Player
        /// before ITraveler.
        /// </summary>
        private MapIconData GetMapIconDataForType(object instance)
        {
            if (instance == null)
            {
                DLogger.Error("Tried to pass null instance to generate map icon.");
                return null;
            }

            if (instance is Lair lair)
            {
                // Unknown or destroyed lairs show no icon.
                if (!lair.IsKnown())
                {
                    return null;
                }
                if (lair.destroyed)
                {
                    return null;
                }

                MapIconData mapIconData = new MapIconData();
                mapIconData.imageName = "ruin";
                mapIconData.location = lair;
                mapIconData.sortingOrder = 2;
                return mapIconData;
            }
            else if(instance is Player player)
            {
                var mapIconData = new MapIconData();
                // The player's image, scale and location come from the traveler's source, with the
                // icon offset by (0, 0.5, -1) from the hex position.
                var imageScale = Vector3.one * player.traveler.source.GetMapIconScale();
                var positionOffset = new Vector3(0f, .5f, -1f);
                mapIconData.imageName = player.traveler.source.GetMapIcon();
                mapIconData.location = player.traveler.source.currentLocation;
                mapIconData.sortingOrder = 5;
                mapIconData.size = imageScale;
                mapIconData.offset = positionOffset;

                return mapIconData;
            }
            else if(instance is ITraveler traveler)
            {
                // A traveler gets no icon when it has no location, is inside a skirmish, or is in
                // a top-level location the player can't see.
                if (traveler.currentLocation == null)
                {
                    return null;
                }
                if (traveler.currentLocation is Skirmish)
                {
                    return null;
                }
                if(!traveler.currentLocation.GetTopLevelLocation().visibleToPlayer)
                {
                    return null;
                }
                var mapIconData = new MapIconData();
                var imageScale = Vector3.one * traveler.GetMapIconScale();
                mapIconData.imageName = traveler.GetMapIcon();
                mapIconData.location = traveler.currentLocation;
                mapIconData.sortingOrder = 4;
                mapIconData.size = imageScale;

                return mapIconData;
            }
            else if (instance is Skirmish skirmish)
            {
                if (skirmish.ParentLocation == null)
                {
                    return null;
                }
                if(!skirmish.GetTopLevelLocation().visibleToPlayer)
                {
                    return null;
                }

                MapIconData mapIconData = new MapIconData();
                mapIconData.imageName = skirmish.icon;
                mapIconData.location = skirmish;
                mapIconData.sortingOrder = 4;
                // The two-argument Vector3 leaves the z scale at 0.
                mapIconData.size = new Vector3(1.5f, 1.5f);

                return mapIconData;
            }
            else if(instance is Boat boat)
            {
                if (boat.currentLocation == null)
                {
                    return null;
                }
                if(!boat.currentLocation.GetTopLevelLocation().visibleToPlayer)
                {
                    return null;
                }

                // Built through the constructor, which is given only the image name and location.
                MapIconData mapIconData = new MapIconData(boat.mapImageName, boat.currentLocation);
                return mapIconData;
            }
            else if(instance is Location location)
            {
                // A location shows at most one icon. The first match wins: debug tracks, then a
                // note image, then draft creatures, then a known harvestable resource.
                if (!location.IsKnown())
                {
                    return null;
                }

                if (Constants.DebugShowTracksOnMap)
                {
                    var tracks = location.CurrentTracks;
                    var detectableTracks = tracks.Where(x => x.IsDetectable()).ToList();
                    var searchableTracks = tracks.Where(x => x.IsSearchable()).ToList();
                    if (tracks.Count > 0)
                    {
                        // Searchable tracks outrank merely detectable ones. Tracks that are
                        // neither get the third image.
                        var trackImage = searchableTracks.Count > 0 ? "banditcamp" : detectableTracks.Count > 0 ? "banditcampoption" : "bandittarget";
                        MapIconData mapIconData = new MapIconData();
                        mapIconData.imageName = trackImage;
                        mapIconData.location = location;
                        mapIconData.sortingOrder = 3;
                        mapIconData.size = new Vector3(1f, 1f, 1f);

                        return mapIconData;
                    }
                }

                if (!location.noteImage.IsEmpty())
                {
                    // Note images sit in a NoteIcons folder under the icon path.
                    var noteImage = "NoteIcons/" + location.noteImage;
                        MapIconData mapIconData = new MapIconData();
                        mapIconData.imageName = noteImage;
                        mapIconData.location = location;
                        mapIconData.sortingOrder = 3;
                        mapIconData.size = new Vector3(.25f, .25f, 1f);

                        return mapIconData;
                }
                if (location.draftCreatures.Count > 0)
                {
                    MapIconData mapIconData = new MapIconData();
                    mapIconData.imageName = "packAnimalIcon";
                    mapIconData.location = location;
                    mapIconData.sortingOrder = 3;
                    mapIconData.size = new Vector3(.25f, .25f, 1f);

                    return mapIconData;
                }
                if(location.resources.Any(x => x.known && x.IsHarvestable()))
                {
                    MapIconData mapIconData = new MapIconData();
                    mapIconData.imageName = "NoteIcons/SGI_23";
                    mapIconData.location = location;
                    mapIconData.sortingOrder = 3;
                    mapIconData.size = new Vector3(.25f, .25f, 1f);

                    return mapIconData;
                }
                else
                {
                    return null;
                }
            }

            else
            {
                // Unrecognized types are logged and show nothing.
                DLogger.Error($"Type of {instance} passed for map icon not recognized");
                return null;
            }
        }

        /// <summary>
        /// Destroys the icon object if there is one, and drops the key so the object is no longer
        /// tracked.
        /// </summary>
        private void RemoveIcon(object instance)
        {
            this.mapIcons.TryGetValue(instance, out var iconData);
            if (iconData != null)
            {
                Destroy(iconData.gameobject);
            }
            this.mapIcons.Remove(instance);
        }

        /// <summary>
        /// Looks up the new icon data and the old entry. It then removes, stores or refreshes the
        /// icon, reuses any existing game object, loads its sprite and animator, and places or
        /// tweens it when its location changed.
        /// </summary>
        private void AddOrUpdateIcon(object instance)
        {
            MapIconData mapIconData = GetMapIconDataForType(instance);
            this.mapIcons.TryGetValue(instance, out var oldData);

            // A now-hidden object with an existing icon is removed entirely. One that never had an
            // icon stays tracked with null.
            if (mapIconData == null)
            {
                if (oldData != null)
                {
                    this.RemoveIcon(instance);
                }
                return;
            }
            // Checked before storing, so the old entry is kept on this error.
            if (mapIconData.location == null)
            {
                DLogger.Error("Tried to add mapIconData that didn't have an associated location.");
                return;
            }
            this.mapIcons[instance] = mapIconData;
            if (oldData != null)
            {
                // The game object carries over to the new data, so a visible icon is never
                // recreated.
                mapIconData.gameobject = oldData.gameobject;
            }
            if (mapIconData.gameobject == null)
            {
                mapIconData.gameobject = Instantiate(iconPrefab, this.iconParentTransform);
                if(mapIconData.gameobject == null)
                {
                    DLogger.Error($"Couldn't create icon named {this.iconPrefab}.");
                    return;
                }
                // A new icon is placed at its target right away, with no tween.
                mapIconData.gameobject.transform.position = GetMapPosition(mapIconData);
            }
            mapIconData.gameobject.name = mapIconData.imageName + "_icon";
            mapIconData.gameobject.transform.localScale = mapIconData.size;

            var imageRenderer = mapIconData.gameobject.GetComponent<SpriteRenderer>();
            var animator      = mapIconData.gameobject.GetComponent<Animator>();
            // The same path is tried as both a sprite and an animator controller. Either may be
            // missing, but not both.
            var iconImage     = Resources.Load<Sprite>(this.iconImagePath + mapIconData.imageName);
            var iconAnimator  = Resources.Load<RuntimeAnimatorController>(this.iconImagePath + mapIconData.imageName);

            imageRenderer.sortingOrder = mapIconData.sortingOrder;

            // On this error the object keeps its new name and scale, but its sprite and animator
            // stay as they were.
            if (iconAnimator == null && iconImage == null)
            {
                DLogger.Error("Couldn't find a sprite/AnimationController at " + this.iconImagePath + mapIconData.imageName);
                return;
            }

            imageRenderer.sprite = iconImage;
            animator.runtimeAnimatorController = iconAnimator;

            if (oldData != null)
            {
                // When a move should not animate, the object is placed at its new position directly.
                var isInNewLocation = !(oldData.location == mapIconData.location);

                // With world icon updates on, the icon snaps back to its old position and tweens
                // to the new one over 1 second. The player starts at 0 and other icons at 0.2
                // seconds.
                if (Game.Instance.updateWorldIcons && isInNewLocation)
                {
                    // Animate.
                    mapIconData.gameobject.transform.position = GetMapPosition(oldData);

                    var endPosition = GetMapPosition(mapIconData);
                    float delay = instance is Player ? 0 : .2f;
                    this.currentAnimationSequence.Insert(delay, mapIconData.gameobject.transform.DOMove(endPosition, 1f));
                }
                else if (isInNewLocation)
                {
                    // With updates off, the move is instant. An unchanged location leaves the
                    // object where it is.
                    mapIconData.gameobject.transform.position = GetMapPosition(mapIconData);
                }
            }
        }

        /// <summary>
        /// The position is the top-level location's hex on the dynamic icon layer plus the icon
        /// offset, so icons in sub-locations sit on their parent's hex.
        /// </summary>
        private Vector3 GetMapPosition(MapIconData mapIconData)
        {
            var posit = HUDController.Instance.hexMapUI.Get3dPositionOfLocationHexLayer(mapIconData.location.GetTopLevelLocation(), HexMapLayer.DynamicMapIcons);
            return posit + mapIconData.offset;
        }

    }
}
