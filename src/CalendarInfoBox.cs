/*
 * Places a calendar info box so it does not overlap neighboring boxes at or to its left. It resets
 * the box to a fixed height and steps it upward until its collider clears every such neighbor.
 * DodgeBoxes takes the neighbor list and runs the layout, while ColorBox and FlipInfoBox handle
 * the border color and vertical orientation.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage
{
    public class CalendarInfoBox : MonoBehaviour
    {
        public Image BorderImage;

        Vector3 originalPosition;

        List<Transform> neighborBounds = new List<Transform>();

        float initialYposition = 19.6f;

        public void DodgeBoxes(List<Transform> neighborBounds)
        {
            this.neighborBounds = neighborBounds;
            // The starting position is captured only on the first call, with Vector3.zero treated
            // as not yet recorded.
            if (originalPosition == Vector3.zero)
                originalPosition = transform.localPosition;
            MoveToOpenValidPosition();
        }

        /// <summary>
        /// After each neighbor is cleared, the scan restarts from the beginning, because rising 5
        /// units can create a new overlap with an earlier neighbor. The loop ends only when no
        /// neighbor collides. For example, a neighbor overlapping by 12 units vertically needs
        /// three steps. Steps are in local units while bounds are in world space.
        /// </summary>
        void MoveToOpenValidPosition()
        {
            transform.localPosition = new Vector3(transform.localPosition.x, initialYposition, transform.localPosition.z);

            bool hasCollisions = true;

            while (hasCollisions)
            {
                Transform collidingTransform;

                hasCollisions = GetValidCollidingNeighbor(out collidingTransform);

                if (hasCollisions)
                {
                    while (DoesCollideWithNeighbor(collidingTransform))
                    {
                        Vector3 vector = new Vector3(0, 5, 0);
                        transform.localPosition += vector;
                    }
                }
            }
        }

        private bool GetValidCollidingNeighbor(out Transform collidingTransform)
        {
            foreach (Transform neighborTransform in neighborBounds)
            {
                // The box's own transform may appear in the list, so it is skipped to avoid
                // colliding with itself.
                if (neighborTransform != transform && DoesCollideWithNeighbor(neighborTransform))
                {
                    collidingTransform = neighborTransform;
                    return true;
                }
            }

            collidingTransform = null;
            return false;
        }

        /// <summary>
        /// Only neighbors at or to the left count, so a box yields upward to left neighbors only.
        /// Both this box and the neighbor need a Collider.
        /// </summary>
        bool DoesCollideWithNeighbor(Transform neighbor)
        {
            if (IsLeft(neighbor))
            {
                Bounds neighborBounds = neighbor.GetComponent<Collider>().bounds;

                if (transform.GetComponent<Collider>().bounds.Intersects(neighborBounds))
                {
                    return true;
                }
            }

            return false;
        }

        bool IsLeft(Transform testTransform)
        {
            // Equal x positions count as left for both boxes, so each of two aligned boxes treats
            // the other as a neighbor to dodge.
            if (testTransform.position.x <= transform.position.x)
                return true;
            return false;
        }

        public void ColorBox(Color color)
        {
            BorderImage.color = color;
        }

        int flipMultiplier = 1;
        /// <summary>
        /// The argument is used as a multiplier, 1 for upright and -1 for flipped. The y scale is
        /// rebuilt from its absolute value, so repeated calls do not compound, and 0 collapses the
        /// box.
        /// </summary>
        public void FlipInfoBox(int isFlipped)
        {
            flipMultiplier = isFlipped;
            transform.localScale = new Vector3(transform.localScale.x, Mathf.Abs(transform.localScale.y) * flipMultiplier, transform.localScale.z);
        }

    }
}
