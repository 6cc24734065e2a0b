/*
 * Groups characters who live together with their location and home, and keeps each member's
 * household fact in step with membership. Headcount, surname, player familiarity and wealth are
 * all derived from the members. For saving, CreateDataRow writes the members, home and location as
 * rows referenced by id. On load, Extract creates an empty household that FillReference then
 * populates from those ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class Household: ISaveable
    {
        #region SAVED ITEMS

        public Location location;
        public Home home;
        public List<Character> members = new List<Character>();
        #endregion

        #region PROPERTIES
        public int HeadCount => members.Count();

        /// <summary>
        /// True when any member has a relationship entry keyed by the current player.
        /// </summary>
        public bool isKnown => members.Any(x => x.relationships.ContainsKey(Game.Instance.player));

        /// <summary>
        /// Taken from whichever member comes first in the list; an empty household shows Empty.
        /// </summary>
        public string lastname => members.Any() ? members.First().LastName : "Empty";
        #endregion

        public Household()
        {
            members = new List<Character>();
        }

        /// <summary>
        /// Duplicates are ignored, and a new member's household fact points back at this household.
        /// </summary>
        public void AddMember(Character c)
        {
            // if the member is already here, return
            if(members.Contains(c)) { return; }

            // add the member
            members.Add(c);

            // set the householdfact on the character
            c.Set<Household>(Facts.household,this);
        }

        public void RemoveMember(Character c)
        {
            members.Remove(c);
            c.Set<Household>(Facts.household,null);
        }

        /// <summary>
        /// Returns the highest level among members by the enum's ordering; an empty household logs
        /// a severe error and falls back to Destitute.
        /// </summary>
        public WealthLevel GetWealthLevel()
        {
            if(members.Any()) return members.Max(x => x.GetWealthLevel());

            Defiance.DLogger.Error(68,"Members of a household was empty",Defiance.ErrorSeverity.Severe,Defiance.ProcessTag.Editor);

            return WealthLevel.Destitute;
        }

        public override string ToString()
        {
            string result = $"\n{lastname}, ";
            result += " size: " + HeadCount.ToString();
            foreach(Character c in members)
            {
                result += $"\n\t\t{c.FirstName}: {c.GetAge()}";
            }
            return result;
        }

        public string Output()
        {
            StringBuilder s = new StringBuilder();
            s.AppendFormat($"\n{lastname.ToString().ToUpper()}");
            // Members are written oldest first.
            foreach(Character c in members.OrderByDescending(x => x.GetAge()))
            {
                s.Append(c.Output());
            }

            return s.ToString();
        }

        #region SAVING

        public virtual ulong CreateDataRow()
        {
            // An object already in visitedObjects returns the id recorded for it instead of
            // building a second row.
            if(GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];
            DataRow m_DR = new DataRow();
            GameSaveSystem.SaveRow(m_DR,this);
            
            foreach (ISaveable i in members) //List
            {
                m_DR.membersID.Add(i.CreateDataRow());
            }

            // Home and location must be set before saving, since both are dereferenced here.
            m_DR.homeID = home.CreateDataRow();
            
            m_DR.locationID = location.CreateDataRow();
            
            return m_DR.id;
        }

        public virtual void FillReference(BaseDataRow row)
        {
            DataRow m_DR = (row as DataRow);

            foreach (ulong i in m_DR.membersID) //List
            {
                // Ids are resolved in saved order; an id whose object is not a Character adds
                // null.
                members.Add((GameSaveSystem.GetById(i)) as Character);
            }
            
            location = (GameSaveSystem.GetById(m_DR.locationID)) as Location;
            
            home = (GameSaveSystem.GetById(m_DR.homeID)) as Home;
        }
        
        [Serializable]
            public class DataRow : BaseDataRow
        {
            public ulong locationID;
            public ulong homeID;
            
            public List<ulong> membersID = new List<ulong>();
            
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                return new Household(){
                    
                };
            }
        }
        #endregion
    }
}
