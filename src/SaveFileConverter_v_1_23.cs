/*
 * Strips the stat compared against actionPointStat out of every row type that stores stat data. It
 * also adds mana entries to stat facts and deletes MapIconData rows along with the icon fields in
 * Game and Location rows. Each row is matched by its $type string to at most one branch. Buff and
 * StatExpManager rows must already hold the parallel key and value arrays that v_1_19 and v_1_20
 * write. Rows to delete are collected during the loop and removed after it, and then the data goes
 * to base.Convert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Archmage 
{

	public class SaveFileConverter_v_1_23 : SaveFileVersionConverter
	{
        public SaveFileConverter_v_1_23()
        {
            nextConverter = new SaveFileConverter_v_1_24();
        }

        protected override Dictionary<ulong, JObject> Convert(Dictionary<ulong, JObject> objectData, string folderPath)
		{
            int actionPointStat = 70;
            List<UInt64> removeList = new List<UInt64>();
            foreach (var item in objectData)
			{
				if(item.Value["$type"].Value<string>().Equals("Archmage.Buff+BuffDataRow, Archmage.Core"))
				{
                    // Keys are read as ints into lists so that IndexOf gives the position to
                    // remove from both the key array and the value array.
                    List<int> skillAdjustments_keys = item.Value.SelectToken("skillAdjustmentKeys").Select( x => (int)x).ToList();
                    List<int> skillPercentageAdjustments_keys = item.Value.SelectToken("skillPercentageAdjustmentKeys").Select( x => (int)x).ToList();
                    List<int> skillExpAdjustments_keys = item.Value.SelectToken("skillExpAdjustmentKeys").Select( x => (int)x).ToList();

                    // Remove adjustments to the ActionPoints Stat
                     if (skillAdjustments_keys.Contains(actionPointStat))
                     {
                         // Removing the same index from keys and values keeps the arrays aligned.
                         // For keys [3, 70, 12] the index is 1, so the keys become [3, 12] and the
                         // value at position 1 goes too. Only the first match is removed.
                         int index = skillAdjustments_keys.IndexOf(actionPointStat);
                         item.Value.SelectToken("skillAdjustmentKeys")[index].Remove();
                         item.Value.SelectToken("skillAdjustmentValues")[index].Remove();
                     }
                     if (skillPercentageAdjustments_keys.Contains(actionPointStat))
                     {
                         int index = skillPercentageAdjustments_keys.IndexOf(actionPointStat);
                         item.Value.SelectToken("skillPercentageAdjustmentKeys")[index].Remove();
                         item.Value.SelectToken("skillPercentageAdjustmentValues")[index].Remove();
                     }
                     if (skillExpAdjustments_keys.Contains(actionPointStat))
                     {
                         int index = skillExpAdjustments_keys.IndexOf(actionPointStat);
                         item.Value.SelectToken("skillExpAdjustmentKeys")[index].Remove();
                         item.Value.SelectToken("skillExpAdjustmentValues")[index].Remove();
                     }
                }
                else if ( item.Value["$type"].Value<string>().Equals("Archmage.Player+PlayerDataRow, Archmage.Core") )
                {
                    // Remove tiersKnown adjustments to the ActionPoints Stat
                    if (item.Value.ContainsKey("tiersKnown.ActionPoints"))
                    {
                        // SelectToken follows the dotted path into tiersKnown, and removing the
                        // token's parent property drops the ActionPoints entry.
                        item.Value.SelectToken("tiersKnown.ActionPoints").Parent.Remove();
                    }
                } 
                else if ( item.Value["$type"].Value<string>().Equals("Archmage.StatExpManager+DataRow, Archmage.Core") )
                {
                    List<int> statExp_keys = item.Value.SelectToken("statExpKeys").Select( x => (int)x).ToList();
                    
                    // Remove statExp data for the ActionPoints Stat
                    if (statExp_keys.Contains(actionPointStat))
                     {
                         // Same paired removal as for buffs, so statExpKeys and statExpValues stay
                         // index-aligned.
                         int index = statExp_keys.IndexOf(actionPointStat);
                         item.Value.SelectToken("statExpKeys")[index].Remove();
                         item.Value.SelectToken("statExpValues")[index].Remove();
                     }
                }                
                else if ( item.Value["$type"].Value<string>().Equals("Archmage.BookSkill+DataRow, Archmage.Core") )
                {
                    if (item.Value.GetValue("skill").Value<int>() == actionPointStat)
                    {
                        // A book whose skill equals actionPointStat has its skill set to 0.
                        item.Value["skill"].Replace( new JValue(0) );
                    }
                }
                else if ( item.Value["$type"].Value<string>().Equals("Archmage.FactStats`1+DataRow[[System.Collections.Generic.SortedDictionary`2[[Archmage.Stat, Archmage.Core],[System.Single, mscorlib]], System]], Archmage.Core") )
                {        
                    foreach (var value in ((JArray)item.Value.SelectToken("dataValues")).Children())
				    {
                        if (value != null)
                        {
                            // Each entry is an object keyed by stat name. Only one of ActionPoints
                            // or ActionPointsMax is removed, whichever comes first, and break ends
                            // the enumeration right after the object changes.
                            foreach (var property in ((JObject) value).Properties())
                            {
                                if (property.Name == "ActionPoints") 
                                {
                                    property.Remove();
                                    break;
                                }
                                else if (property.Name == "ActionPointsMax") 
                                {
                                    property.Remove();
                                    break;
                                }
                            }

                            ((JObject) value).Add(Stat.MaxMana.ToString(), 12);
                            ((JObject) value).Add(Stat.ManaGainedPerRound.ToString(), 8);
                        }
                    }
                }
                else if ( item.Value["$type"].Value<string>().Equals("Archmage.MapIconData+DataRow, Archmage.Core") )
                {
                    // Deleting from objectData inside this foreach would invalidate the
                    // enumerator, so the keys are collected here and removed after the loop.
                    removeList.Add(item.Key);
                }
                else if ( item.Value["$type"].Value<string>().Equals("Archmage.Game+DataRow, Archmage.Core") )
                {
                    if (item.Value.ContainsKey("iconList")) 
                    {
                        // Game rows lose iconList, and Location rows lose moveableMapIconsIDs, in
                        // the same pass that removes the MapIconData rows.
                        item.Value.SelectToken("iconList").Parent.Remove();
                    }                    
                }
                else if ( item.Value["$type"].Value<string>().Equals("Archmage.Location+DataRow, Archmage.Core") )
                {
                    if (item.Value.ContainsKey("moveableMapIconsIDs")) 
                    {
                        item.Value.SelectToken("moveableMapIconsIDs").Parent.Remove();
                    }                    
                }
            }

            foreach (UInt64 mapIconKey in removeList) {
                objectData.Remove(mapIconKey);
            }
            
            return base.Convert(objectData, folderPath); 
        }

    }

}
