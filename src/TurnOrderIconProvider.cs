/*
 * Holds inspector-assigned sprites for turn-order portraits, with no logic of its own. The fields
 * are grouped by comments into goblins, wolves, skeletons, bandits, single creatures, the ally,
 * revenants, the blood stalker, curses, the worg rider and polymorph forms. TurnOrderUI fetches
 * this component from its own GameObject. A field left unassigned in the inspector is null.
 */
using Archmage.DataStructure;
using Defiance;
using UnityEngine;
using Archmage.Combat;

namespace Archmage
{
    public class TurnOrderIconProvider : MonoBehaviour
    {
        //Goblin
        public Sprite goblinCutter;
        public Sprite goblinHunter;
        public Sprite goblinMoonHowler;
        public Sprite goblinScavenger;
        public Sprite goblinVexer;
        public Sprite goblinWarrior;

        //Wolf
        public Sprite alphaWolf;
        public Sprite timberwolf;
        public Sprite youngWolf;
        /// <summary>
        /// Colour variants are separate sprites, not a tint, so each variant needs its own assigned
        /// asset.
        /// </summary>
        public Sprite youngWolfBrown;
        public Sprite youngWolfLightBrown;

        //Skeleton
        public Sprite skeleton;
        public Sprite skeletonShield;
        public Sprite skeletonArcher;
        public Sprite spearSkeleton;

        //Bandits
        public Sprite maleNoviceBlue;
        public Sprite maleNoviceGreen;
        public Sprite maleNoviceGrey;
        public Sprite maleNoviceLavender;
        public Sprite maleNoviceTeal;
        public Sprite femaleMageIntBlue;
        public Sprite femaleMageIntDarkBlue;
        public Sprite femaleMageIntGreen;
        public Sprite femaleMageIntGrey;
        public Sprite femaleMageIntLavender;
        public Sprite banditBlue;
        public Sprite banditDarkBlue;
        public Sprite banditGreen;
        public Sprite banditGrey;
        public Sprite banditRed;
        public Sprite banditTurq;

        //Primary
        //Dread Spinner
        public Sprite dreadSpinner;

        //Ghost Creeper
        public Sprite ghostCreeperAlbino;
        public Sprite ghostCreeper;

        //Ripjaw
        public Sprite ripJaw;

        //Venom Spitter
        public Sprite venomSpitter;

        //ally
        public Sprite ally;

        //Revenant
        public Sprite revenant;
        public Sprite revenantHood;
        public Sprite revenantWarrior;

        //Blood stalker
        public Sprite bloodStalker;

        //Curses
        public Sprite cursedSwordMaster;

        //WorgRider
        public Sprite worgRiderGoblin;

        //PolyMorph
        public Sprite polymorphChicken;
        public Sprite polymorphSheep;
    }
}
