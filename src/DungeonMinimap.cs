/*
 * Unity component that draws a dungeon map by spawning one prefab element per room card that is
 * explored or seen, or per card when omniscient. Generate clears the previous elements and lays
 * the cards out on a grid. It tracks their bounding box so the main map camera can be centred,
 * while the small map camera instead follows the current room. Each element gets door sprites, a
 * mark icon and a tint chosen from its explored and seen state. The camera then renders once at
 * the end of the frame. ZoomInOut changes the orthographic size within fixed limits while the
 * dungeon map is showing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace Archmage
{
    public class DungeonMinimap : MonoBehaviour
    {
        public Camera dungeonCamera;
        /// <summary>
        /// World units between neighbouring cells. For example, card (2,1) is placed at (6.1,
        /// -3.05).
        /// </summary>
        public float SpaceBetweenMapElements = 3.05f;
        public GameObject DungeonMapElement;
        public Color unexploredColor = new Color(0.25f, 0.25f, 0.25f, 0.25f);
        public Color exploredColor = Color.white;
        private float scrollSpeed = 20f;
        /// <summary>
        /// Elements spawned since the last ClearMap; they are destroyed at the start of the next
        /// Generate.
        /// </summary>
        private List<GameObject> mapElementList = new List<GameObject>();

        /// <summary>
        /// Set on each Generate call and read by GetRoomMark.
        /// </summary>
        private bool isOmniscient;

        /// <summary>
        /// False until the first element of a Generate pass seeds all four bounds.
        /// </summary>
        private bool defaultsCenterValuesSet = false;
        private float highestXPosition = 0,
                      highestYPosition = 0,
                      lowestXPosition = 0,
                      lowestYPosition = 0;

        /// <summary>
        /// Both the main map and the small map call this; isMainMap picks the camera behaviour, the
        /// sprite set and which marks appear.
        /// </summary>
        public void Generate(System.Random random, Dungeon dungeon, List<Card> rooms, Card currentCard, bool dungeonMapUsed, bool isMainMap = false, bool _isOmniscient = false, bool playerIsLit = false)
        {
            ClearMap();
            isOmniscient = _isOmniscient;

            // Cleared so the first element added in this pass seeds the bounds instead of merging
            // with the previous map.
            defaultsCenterValuesSet = false;

            foreach (Card card in rooms)
            {
                if (card.GetExplored() || card.seen || isOmniscient)
                {
                    AddMapElement(random, dungeon, card, card == currentCard, dungeonMapUsed, isMainMap, playerIsLit);
                }
            }

            if (isMainMap)
            {
                // Centres the camera on the middle of the bounding box and keeps its z. If no card
                // was added, the bounds from the previous pass stay in use.
                dungeonCamera.transform.localPosition = new Vector3((highestXPosition + lowestXPosition) / 2f, (highestYPosition + lowestYPosition) / 2f, dungeonCamera.transform.position.z);
            }
            // The single manual Render waits for the end of the frame, so it sees the elements and
            // sprite changes made above.
            StartCoroutine(RenderMap());
        }
        
        private IEnumerator RenderMap()
        {
            yield return new WaitForEndOfFrame();
            dungeonCamera.Render();
        }

        private void AddMapElement(System.Random random, Dungeon dungeon, Card card, bool current, bool dungeonMapUsed, bool isMainMap, bool playerIsLit)
        {
            GameObject mapElement = Instantiate(DungeonMapElement);
            mapElement.transform.parent = gameObject.transform;
            // Card y is negated, so larger y values are drawn lower on the map.
            mapElement.transform.localPosition = new Vector3(card.x * SpaceBetweenMapElements, -card.y * SpaceBetweenMapElements);
            mapElementList.Add(mapElement);
            DungeonMinimapElementScript element = mapElement.GetComponent<DungeonMinimapElementScript>();

            if(!defaultsCenterValuesSet)
            {
                defaultsCenterValuesSet = true;
                highestXPosition = mapElement.transform.localPosition.x;
                lowestXPosition = mapElement.transform.localPosition.x;

                highestYPosition = mapElement.transform.localPosition.y;
                lowestYPosition = mapElement.transform.localPosition.y;
            }
            else
            {
                if(mapElement.transform.localPosition.x > highestXPosition)
                {
                    highestXPosition = mapElement.transform.localPosition.x;
                }
                if(mapElement.transform.localPosition.x < lowestXPosition)
                {
                    lowestXPosition = mapElement.transform.localPosition.x;
                }

                if(mapElement.transform.localPosition.y > highestYPosition)
                {
                    highestYPosition = mapElement.transform.localPosition.y;
                }
                if(mapElement.transform.localPosition.y < lowestYPosition)
                {
                    lowestYPosition = mapElement.transform.localPosition.y;
                }
            }

            // Any qualifying card turns on the up or down arrow; ClearMap hid both at the start of
            // the pass.
            SetDungeonMapArrows(dungeon, card);

            if (isMainMap)
            {
                // -1 means no background has been chosen yet. The pick is stored on the card, so
                // the room keeps the same look on every redraw.
                if(card.dungeonMapRoomIndex == -1)
                {
                    card.dungeonMapRoomIndex = element.GetRandomRoomIndex(random);
                }

                element.SetRoomSprite(card.dungeonMapRoomIndex);
            }
    
            if (current)
            {
                element.SetAsPlayerLocation(playerIsLit, isMainMap);
                // Only the small map follows the player; the main map stays centred on the bounds.
                if(!isMainMap)
                {
                    dungeonCamera.transform.position = new Vector3(mapElement.transform.position.x, mapElement.transform.position.y, dungeonCamera.transform.position.z);
                }
            }

            if(Constants.DevMode)
            {
                element.UpdateDebugLabel(card);
            }

            // | is a non-short-circuit OR that binds tighter than &&, so this reads isMainMap &&
            // (explored | dungeonMapUsed).
            if (isMainMap && card.GetExplored() | dungeonMapUsed)
            {
                element.MarkRoom(GetRoomMark(card));
            }

            // Same grouping, (explored | dungeonMapUsed) && !isMainMap. Only stair marks are shown
            // on the small map, swapped for their mini icons.
            if (card.GetExplored() | dungeonMapUsed && !isMainMap)
            {
                // The minimap only shows stair icons; an entrance mark is turned into an entrance
                // icon here.
                if(GetRoomMark(card) == MarkType.Entrance || GetRoomMark(card) == MarkType.Exit)
                {
                    MarkType mark = GetRoomMark(card);
                    if (mark == MarkType.Exit)
                        mark = MarkType.ExitMiniMap;
                    else if (mark == MarkType.Entrance)
                        mark = MarkType.EntranceMiniMap;
                    element.MarkRoom(mark);
                }
            }

            // Explored = place the doors you know about.
            // Seen = don't place the doors you know nothing about, only places you haven't explored.
            if (card.GetExplored() || dungeon.dungeonMapUsed)
            {
                PlaceDoors(card, element, isMainMap);
            }
            else if (card.seen)
            {
                PlaceSomeDoors(dungeon, card, element, isMainMap);
            }

            // Seen-but-unexplored rooms get the dim translucent tint. Every other drawn room is
            // white, including rooms shown only because of omniscience.
            if(card.seen && !card.GetExplored())
            {
                mapElement.GetComponent<SpriteRenderer>().color = unexploredColor;
            }
            else
            {
                mapElement.GetComponent<SpriteRenderer>().color = exploredColor;
            }
        }

        /// <summary>
        /// The up arrow needs the stair room only seen, while the down arrow needs it explored,
        /// unless the dungeon map has been used.
        /// </summary>
        private void SetDungeonMapArrows(Dungeon dungeon, Card card)
        {
            if ((card.seen || dungeon.dungeonMapUsed) && card.roomType == RoomTypeDungeon.StairwayUp)
            {
                Messenger.Broadcast(Events.ShowDungeonMapUpArrow);
            }

            if ((card.GetExplored() || dungeon.dungeonMapUsed) && card.roomType == RoomTypeDungeon.StairwayDown)
            {
                Messenger.Broadcast(Events.ShowDungeonMapDownArrow);
            }
        }

        /// <summary>
        /// Allowed directions are drawn first and locked ones second, so a direction in both lists
        /// ends up locked.
        /// </summary>
        private void PlaceDoors(Card card, DungeonMinimapElementScript mapElement, bool isMainMap)
        {
            foreach (var item in card.GetAllowedDirections())
            {
                mapElement.UnlockDoor(item, isMainMap);
            }
            foreach (var item in card.GetLockedDirections())
            {
                mapElement.LockDoor(item, isMainMap);
            }
        }

        /// <summary>
        /// A door is drawn only when the room on its far side is explored. Neighbours are looked up
        /// on dungeon.currentDungeonMapIndex.
        /// </summary>
        private void PlaceSomeDoors(Dungeon dungeon, Card card, DungeonMinimapElementScript mapElement, bool isMainMap)
        {
            foreach (var adirection in card.GetAllowedDirections())
            {
                Card adjacentCard = dungeon.GetCardInDirection(card, adirection, dungeon.currentDungeonMapIndex);

                if(adjacentCard.GetExplored())
                {
                    mapElement.UnlockDoor(adirection, isMainMap);
                }
            }
            foreach (var ldirection in card.GetLockedDirections())
            {
                Card adjacentCard = dungeon.GetCardInDirection(card, ldirection, dungeon.currentDungeonMapIndex);

                if(adjacentCard.GetExplored())
                {
                    mapElement.LockDoor(ldirection, isMainMap);
                }
            }
        }

        /// <summary>
        /// Hides both arrows first; SetDungeonMapArrows shows them again for any qualifying card
        /// during the new pass.
        /// </summary>
        private void ClearMap()
        {
            Messenger.Broadcast(Events.HideDungeonMapUpArrow);
            Messenger.Broadcast(Events.HideDungeonMapDownArrow);
            foreach (GameObject map in mapElementList)
            {
                Destroy(map);
            }
            mapElementList.Clear();
        }

        /// <summary>
        /// Checks run in a fixed order and the first match wins: stairs down, entrance, then
        /// dev-only omniscient patrol, key, lever and trap, then water, drain and the room-type
        /// icons. For example, a wet kitchen gets Water, not DiningRoom. A room that is neither
        /// explored, seen nor shown through omniscience stays Empty.
        /// </summary>
        private MarkType GetRoomMark(Card room)
        {
            MarkType mark = MarkType.Empty;

            if (room.GetExplored() || room.seen || isOmniscient)
            {
                if (room.roomType == RoomTypeDungeon.StairwayDown)
                {
                    mark = MarkType.Exit;
                }
                else if (room.IsEntrance())
                {
                    mark = MarkType.Entrance;
                }
                else if (Constants.DevMode && isOmniscient && room.HasPatrol())
                {
                    mark = MarkType.Monster;
                }
                else if (Constants.DevMode && isOmniscient && room.HasKey())
                {
                    mark = MarkType.Key;
                }
                else if (Constants.DevMode && isOmniscient && room.HasLever())
                {
                    mark = MarkType.Lever;
                }
                else if (Constants.DevMode && isOmniscient && room.HasTrap())
                {
                    mark = MarkType.Trap;
                }
                else if (room.wet)
                {
                    mark = MarkType.Water;
                }
                else if (room.cardType == CardType.WaterDrainRoom)
                {
                    mark = MarkType.Drain;
                }

                else if(room.cardType == CardType.BedroomFancy || room.cardType == CardType.MassSleeping)
                {
                    mark = MarkType.BedRoom;
                }

                else if(room.cardType == CardType.DiningRoomSmall || room.cardType == CardType.DiningRoomLarge || room.cardType == CardType.Kitchen)
                {
                    mark = MarkType.DiningRoom;
                }

                else if(room.cardType == CardType.Brewery || room.cardType == CardType.Tavern)
                {
                    mark = MarkType.Mug;
                }

                else if(room.cardType == CardType.Armory || room.cardType == CardType.Smithy)
                {
                    mark = MarkType.Shield;
                }

                else if(room.cardType == CardType.Shrine || room.cardType == CardType.Chapel || room.cardType == CardType.Temple)
                {
                    mark = MarkType.Shrine;
                }

                else if(room.cardType == CardType.Study || room.cardType == CardType.Libary)
                {
                    mark = MarkType.GraduationHat;
                }
            }

            return mark;
        }

        /// <summary>
        /// A positive scroll shrinks the orthographic size, which zooms in, by 20 per scroll unit,
        /// and the result is clamped to 10..40. For example, size 20 with a scroll of 0.1 becomes
        /// 18.
        /// </summary>
        public void ZoomInOut(float scroll)
        {
            float zoomStrength_min = 10;
            float zoomStrength_max = 40;

            if (Game.Instance.IsDungeonMapShowing)
            {
                dungeonCamera.orthographicSize -= scroll * scrollSpeed;
                if (dungeonCamera.orthographicSize <= 0)
                {
                    dungeonCamera.orthographicSize = 0;
                }

                dungeonCamera.orthographicSize = Mathf.Clamp(dungeonCamera.orthographicSize, zoomStrength_min, zoomStrength_max);
                dungeonCamera.Render();
            }
        }
    }
}
