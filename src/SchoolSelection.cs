/*
 * Wraps a magic school choice behind one small object. A factory maps each School value to a
 * subclass that sets the school and an event card image path. Callers can then read the school and
 * its stat, load the card sprite, or add experience to that stat without branching on the school
 * themselves.
 */
using Archmage;
using UnityEngine;

namespace Archmage
{
    public class SchoolSelection
    {
        /// <summary>
        /// Arcane, Fire, Ice, Storm and Earth get their own subclass; any other value gets a base
        /// instance whose school and card path are left at their defaults.
        /// </summary>
        public static SchoolSelection SchoolSelectionFactory(School school)
        {
            switch (school)
            {
                case School.Arcane: return new ArcaneSelection();
                case School.Fire: return new FireSelection();
                case School.Ice: return new IceSelection();
                case School.Storm: return new StormSelection();
                case School.Earth: return new EarthSelection();
                default: return new SchoolSelection();
            }
        }

        protected School school;
        protected string eventCardPath;

        public School GetSchool()
        {
            return this.school;
        }

        public Stat GetSchoolStat()
        {
            return Game.GetStatFromSchool(this.school);
        }

        /// <summary>
        /// Loads the sprite from Resources on every call; nothing is cached.
        /// </summary>
        public Sprite GetEventCardSprite()
        {
            return Resources.Load<Sprite>(this.eventCardPath);
        }

        /// <summary>
        /// Experience goes to the stat that Game.GetStatFromSchool maps this school to, passing
        /// false as the third argument.
        /// </summary>
        public void AddXp(int xp)
        {
            Game.Instance.player.statExp.Add(Game.GetStatFromSchool(this.school), xp, false);
        }
    }

    /// <summary>
    /// All five subclasses use the same card path and differ only in their school.
    /// </summary>
    public class ArcaneSelection : SchoolSelection
    {
        public ArcaneSelection()
        {
            this.school = School.Arcane;
            this.eventCardPath = "Textures/EventCards/scholarship";
        }
    }

    public class FireSelection : SchoolSelection
    {
        public FireSelection()
        {
            this.school = School.Fire;
            this.eventCardPath = "Textures/EventCards/scholarship";
        }
    }

    public class IceSelection : SchoolSelection
    {
        public IceSelection()
        {
            this.school = School.Ice;
            this.eventCardPath = "Textures/EventCards/scholarship";
        }
    }

    public class StormSelection : SchoolSelection
    {
        public StormSelection()
        {
            this.school = School.Storm;
            this.eventCardPath = "Textures/EventCards/scholarship";
        }
    }

    public class EarthSelection : SchoolSelection
    {
        public EarthSelection()
        {
            this.school = School.Earth;
            this.eventCardPath = "Textures/EventCards/scholarship";
        }
    }
}
