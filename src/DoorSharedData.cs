/*
 * Holds the state that the faces of one doorway share: lock state, difficulty, material, hit
 * points, trap flag, encounter art, and up to two Door references. The constructor rolls these
 * values from the given random. The material helpers map the material to a name, an ambush chance,
 * a bash cost, hit points and an image. Lock state changes go through SetDoorState, which raises
 * DoorStateChanged.
 */
using Defiance;
using Newtonsoft.Json;
using System;

namespace Archmage
{
    public class DoorSharedData
    {
        /// <summary>
        /// Raised on every SetDoorState call, even when the new state equals the old one.
        /// </summary>
        public event EventHandler<DoorStatedChanged> DoorStateChanged;

        public string prefab;
        private DoorStates doorState;
        public int lockDifficulty;
        public DoorMaterial doorMaterial;
        public int DoorHP;
        public SwingOrientations swingOrientation;
        public string encounterImage;
        public string color;

        public ulong id;
        public string generatedDescription;
        public bool isTrapped;

        public Card keyRoom;

        public Door DoorA;
        public Door DoorB;

        public DoorSharedData(System.Random random)
        {
            // While the application is loading, all fields keep their defaults and no random
            // values are drawn.
            if (ApplicationMaster.isLoading)
                return;

            swingOrientation = utility.Choose(random, SwingOrientations.Pull, SwingOrientations.Push);
            // New doors start open. Any other state has to come through SetDoorState so that
            // listeners are told.
            doorState = DoorStates.Open;
            lockDifficulty = GetDifficulty(random);
            // Must be set before the HP and image rolls below, because both switch on the
            // material. For Wood, HP comes from RandomRange(25, 50) and the image is wood1 or
            // wood2.
            doorMaterial = DoorMaterial.Wood;
            DoorHP = getDoorsHP(random);
            SetEncounterImage(random);
        }

        protected int GetDifficulty(System.Random random)
        {
            return utility.RandomRangeWeighted(random, 10, 18);
        }

        public DoorStates GetDoorState()
        {
            return doorState;
        }

        public void SetDoorState(DoorStates state)
        {
            doorState = state;
            DoorStateChanged?.Invoke(this, new DoorStatedChanged { newDoorState = doorState });
        }

        public int getDoorsHP(System.Random random)
        {
            // A material with no case below keeps this value of 1.
            int result = 1;

            switch (doorMaterial)
            {
                case DoorMaterial.Wood:
                    result = utility.RandomRange(random, 25, 50);
                    break;
                case DoorMaterial.WoodReinforced:
                    result = utility.RandomRange(random, 75, 100);
                    break;
                case DoorMaterial.Metal:
                    result = utility.RandomRange(random, 175, 200);
                    break;
                case DoorMaterial.Stone:
                    result = utility.RandomRange(random, 400, 500);
                    break;
            }

            return result;
        }

        public void SetEncounterImage(System.Random random)
        {
            // A material with no case leaves encounterImage unchanged.
            switch (doorMaterial)
            {
                case DoorMaterial.Wood:
                    encounterImage = utility.Choose(random, "wood1", "wood2");
                    break;
                case DoorMaterial.WoodReinforced:
                    encounterImage = utility.Choose(random, "reinforced1", "reinforced2");
                    break;
                case DoorMaterial.Metal:
                    encounterImage = utility.Choose(random, "metal1", "metal2");
                    break;
                case DoorMaterial.Stone:
                    encounterImage = utility.Choose(random, "stonedoor1", "stonedoor2");
                    break;
            }
        }

        /// <summary>
        /// Any material other than the three checked here falls back to Wood, and the two methods
        /// below fall back to Wood's values the same way.
        /// </summary>
        public string MaterialName()
        {
            if (doorMaterial == DoorMaterial.WoodReinforced)
                return "Reinforced Wood";

            if (doorMaterial == DoorMaterial.Metal)
                return "Metal";

            if (doorMaterial == DoorMaterial.Stone)
                return "Stone";

            return "Wood";
        }

        public int BashAmbushChance()
        {
            if (doorMaterial == DoorMaterial.WoodReinforced)
                return 30;

            if (doorMaterial == DoorMaterial.Metal)
                return 35;

            if (doorMaterial == DoorMaterial.Stone)
                return 40;

            return 25;
        }

        public float BashCost()
        {
            if (doorMaterial == DoorMaterial.WoodReinforced)
                return 25;

            if (doorMaterial == DoorMaterial.Metal)
                return 30;

            if (doorMaterial == DoorMaterial.Stone)
                return 35;

            return 20;
        }

        /// <summary>
        /// Fills DoorA first, then DoorB. Once both are set, a door that isn't DoorA replaces
        /// DoorB. A door equal to DoorA, while DoorB differs, is written back into DoorA, so
        /// nothing changes. Registering one door twice while DoorB is empty puts it on both sides,
        /// and a third call then logs the error.
        /// </summary>
        public void SetDoorReference(Door door)
        {
            if (DoorA == null)
            {
                DoorA = door;
                return;
            }

            if (DoorB == null)
            {
                DoorB = door;
                return;
            }

            if (DoorA != door)
            {
                DoorB = door;
                return;
            }

            if (DoorB != door)
            {
                DoorA = door;
                return;
            }

            DLogger.Error(850, "Tried to add a door, but both sides doors already pointing to the same doorFace");
        }
    }
}
