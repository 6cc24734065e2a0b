/*
 * Keeps a registry of battle object graphics keyed by their battle object, plus the same graphics
 * in insertion order for spot searches. Actions look graphics up here, graphics remove themselves
 * on Remove, and every data load reconnects each registered graphic to its battle object.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

using Archmage.GameSaveSystems;
using Archmage.Combat;

namespace Archmage
{
    /// <summary>
    /// The sole responsibility of this class is managing the objects that are created through it. Since it is disorganized to do it across different classes, it was moved to another class.
    /// </summary>
    public static class GraphicBattleObjectManager
    {
        static List<GraphicBattleObject> graphicBattleObjectsByOrder;
        static Dictionary<BattleObject, GraphicBattleObject> graphicBattleObjectsById;

        static GraphicBattleObjectManager()
        {
            graphicBattleObjectsByOrder = new List<GraphicBattleObject>();
            graphicBattleObjectsById = new Dictionary<BattleObject, GraphicBattleObject>();
            // The subscription lasts for the whole application; DisposeInstances does not remove
            // it.
            DataLoader.OnLoad += ReloadGraphics;
        }


        #region API Methods
        public static async Task AddGraphicBattleObject(BattleObject id, GraphicBattleObject graphicBattleObject)
        {
            // Dictionary.Add throws on a duplicate battle object before the list is touched, so
            // both collections stay matched.
            graphicBattleObjectsById.Add(id, graphicBattleObject);
            graphicBattleObjectsByOrder.Add(graphicBattleObject);
        }
        
        
        public static void RemoveGraphicBattleObject(BattleObject id)
        {
            GraphicBattleObject graphicBattleObject = graphicBattleObjectsById[id];
            graphicBattleObjectsById.Remove(id);
            graphicBattleObjectsByOrder.Remove(graphicBattleObject);
        }
        
        
        public static GraphicBattleObject GetGraphicBattleObject(BattleObject id)
        {
            if(graphicBattleObjectsById.ContainsKey(id))
            {
                return graphicBattleObjectsById[id];
            }

            return null;
        }


        public static GraphicBattleObject GetGraphicBattleObjectAtSpot(GridSpot position)
        {
            foreach (GraphicBattleObject graphicBattleObject in graphicBattleObjectsByOrder)
            {
                // Compares by reference, so only the same GridSpot instance matches. With several
                // graphics on one spot, the earliest added wins.
                if (ReferenceEquals(graphicBattleObject.GetGridSpot(), position))
                {
                    return graphicBattleObject;
                }
            }

            return null;
        }
        #endregion //API Methods
        #region Utility Methods
        static void ReloadGraphics()
        {
            foreach(KeyValuePair<BattleObject, GraphicBattleObject> keyVal in graphicBattleObjectsById)
            {
                // Each reconnect is waited on synchronously, so the load handler returns only
                // after every graphic has been reconnected.
                keyVal.Value.ConnectToBattleObject(keyVal.Key).Wait();
            }
        }
        #endregion //Utility Methods


        public static void DisposeInstances()
        {
            // Only the collections are emptied; the graphics' GameObjects are not destroyed.
            graphicBattleObjectsByOrder.Clear();
            graphicBattleObjectsById.Clear();
        }
    }
}
