/*
 * Moves the player between their own towers through portal chambers. Entering a chamber lists
 * every other owned tower that also has one, with the nearest town when one lies within range.
 * Picking a tower checks that its world location exists, then runs a timed animation that switches
 * towers partway through via GoToMageTower. The animation borrows a chamber's particle system,
 * reparents it to the scene foreground, and destroys both the particles and the spawned animation
 * object at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Archmage.ChunkyMageTower;
using Defiance;
using UnityEngine;

namespace Archmage.ChunkyMageTower
{
    public class ChunkHelperPortalChamber : ChunkHelperOwned
    {
        /// <summary>
        /// Particle effect played during travel. When this helper has no chunk helper, the closest
        /// portal chamber's particles are used instead.
        /// </summary>
        [SerializeField] private ParticleSystem portalParticles;

        public override List<BuildRoomData> GetBuildOptionsForChunk(MageTower tower, ChunkHelper helper)
        {
            var optionsList = new List<BuildRoomData>();
            optionsList.Add(new BuildRoomData()
                {
                    Title = "Portal Chamber",
                    RoomType = "RoomPortalChamber",
                    Icon = "portalRoomIcon",
                    Description = "Travel to other tower portals.",
                    RequirementsMet = HasBlueprint("BlueprintPortalRoom"),
                    RequirementsNotMetReason = "Purchase from a Conclave Chapterhouse."
                });
            return optionsList;
        }

        public override List<MageTowerIcon> GetOptionsForHaving(MageTower tower)
        {
            if (!tower.HasRoomType("RoomPortalChamber"))
                return new List<MageTowerIcon>();
            return new List<MageTowerIcon>()
            {
                new MageTowerIcon()
                {
                    Text = "Portal Chamber",
                    SortPriority = 7,
                    OnClick = (_) => { SceneChunkyMageTower.EnterRoomType(this); }
                }
            };
        }

        /// <summary>
        /// Declared async void so TravelToTower can start the sequence without waiting for it.
        /// Failures of the task surface at this await, which goes through
        /// DLogMultithreadedExceptions.
        /// </summary>
        private async void PlayPortalAnimation(MageTower tower)
        {
            await PlayPortalAnimationAsync(tower).DLogMultithreadedExceptions();
        }
        
        /// <summary>
        /// Timeline: 400 ms after the animation is spawned, the particles start and PortalStart
        /// fires. 3000 ms later the tower switches, and 500 ms after that the particles stop, the
        /// exit sound plays and PortalEnd fires. 6000 ms later both objects are destroyed, about
        /// 9.9 s in all.
        /// </summary>
        private async Task PlayPortalAnimationAsync(MageTower tower)
        {
            var overrideParticles = portalParticles;
            var rootUI = SceneChunkyMageTower.GetRootUI();
            var anim = Resources.Load<GameObject>("ChunkyTower/Animations/Portaling Animation");
            var gameObject = UnityEngine.Object.Instantiate(anim, rootUI);
            var animator = gameObject.GetComponent<Animator>();
            await Task.Delay(400);
            
            Debug.Log("Play animation...");

            // Without a chunk helper, the particles come from the scene's closest
            // RoomPortalChamber room. The cast assumes that room's owned helper is a portal
            // chamber.
            if (helper == null)
            {
                var closestOfType = SceneChunkyMageTower.GetClosestOfType("RoomPortalChamber");
                overrideParticles = ((ChunkHelperPortalChamber) closestOfType.Owned).portalParticles;
            }
            
            overrideParticles.Play();
            // SetParent with true keeps the particles' world position while moving them under the
            // foreground.
            overrideParticles.gameObject.transform.SetParent(SceneChunkyMageTower.GetForeground(), true);
            animator.SetTrigger("PortalStart");
            Messenger<string>.Broadcast(Events.PlaySound, "UI_Tower_Room_Teleport_Enter");

            await Task.Delay(3000);
            GoToMageTower(tower);
            
            await Task.Delay(500);
            
            overrideParticles.Stop();
            
            
            Messenger<string>.Broadcast(Events.PlaySound, "UI_Tower_Room_Teleport_Exit");
            animator.SetTrigger("PortalEnd");
            await Task.Delay(6000);
            // The borrowed particle object is destroyed along with the animation, so it does not
            // remain after the trip.
            Destroy(gameObject);
            Destroy(overrideParticles.gameObject);
        }
        
        public override List<MageTowerIcon> GetIconsForRoom(MageTower tower, ChunkHelper helper)
        {
            return new List<MageTowerIcon>()
            {
                new MageTowerIcon()
                {
                    Icon = "ChunkyTower/Icons/RoomLabel",
                    Text = "Portal Chamber",
                    OnClick = (chunkHelper) => { SceneChunkyMageTower.EnterRoom(chunkHelper); }
                }
            };
        }

        public override List<ChooseRoomPopup.ItemRendererData> AddOptionsOnEntering(MageTower tower)
        {
            // Excludes the current tower. A demo tower then adds itself, so a demo still has one
            // destination.
            List<MageTower> otherTowersThatHavePortal =
                MageTowers.GetMyTowers().Where(x => x != tower && x.HasRoomType("RoomPortalChamber")).ToList();
            if (tower.IsDemo)
            {
                otherTowersThatHavePortal.Add(tower);
            }

            var optionsList = new List<ChooseRoomPopup.ItemRendererData>();
            foreach (var mageTower in otherTowersThatHavePortal)
            {
                string name = mageTower.GetName();
                Town nearestTown = GetNearestTown(mageTower, Constants.MaxDistanceFromMageTowerToSearchForNearbyTown);
                // Gives descriptions like "Travel to X, near town Y", or just "Travel to X" when
                // no town is found.
                var townName = nearestTown != null ? ", near town " + nearestTown.name : "";

                optionsList.Add(new ChooseRoomActionData()
                {
                    Chunk = this,
                    Title = name,
                    Icon = "portalTravelIcon",
                    Description = "Travel to " + name + townName,
                    OnClick = (_) => { TravelToTower(mageTower); },
                    AutoCloseOnClick = true,
                });
            }

            return optionsList;
        }
        
        /// <summary>
        /// Looks up the tower's world location, gathers the Towns within maxDistance, and sorts
        /// them by ascending distance. Returns the closest, or null when none are in range.
        /// </summary>
        private Town GetNearestTown(MageTower tower, int maxDistance = 1)
        {
            Location location = Game.Instance.world.GetLocationAtCoordinates(tower.X, tower.Y);
            List<Town> list = Game.Instance.world.GetLocationsInRange(location, maxDistance, true, false, true).OfType<Town>().ToList();
            list.Sort((a, b) => location.DistanceTo(a) - location.DistanceTo(b));
            return list.FirstOrDefault();
        }

        public override string GetTitle()
        {
            return "Portal Chamber";
        }

        public override string GetDescription()
        {
            return "Pick a destination";
        }
        
        protected override void ApplySpecificRoomBonuses(MageTower tower)
        {
            tower.ApplyBonus(null);
        }

        private void TravelToTower(MageTower tower)
        {
            var newGridPosition = new Vector2Int(tower.X, tower.Y);
            // With a running game, a destination whose grid position has no world location is
            // ignored. Without Game.Instance the check is skipped and travel goes ahead.
            if (Game.Instance != null && !Game.Instance.world.locationDictionary.ContainsKey(newGridPosition))
                return;
            
            PlayPortalAnimation(tower);
        }

        /// <summary>
        /// Uses the game's own tower switch when a game exists. Otherwise it points the tower scene
        /// at the new tower and rebuilds it directly.
        /// </summary>
        public static void GoToMageTower(MageTower tower)
        {
            if (Game.Instance != null)
            {
                Game.Instance.GoToMageTower(tower);
            }
            else
            {
                SceneChunkyMageTower.MageTower = tower;
                SceneChunkyMageTower.SetUp();
            }
        }
    }
}
