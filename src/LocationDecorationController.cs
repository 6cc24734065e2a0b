/*
 * Puts a decoration's sprite on a hex and, for decorations sized Small or Medium, shifts it by a
 * random offset. The offset is drawn once, kept on the LocationDecoration with fudgeSet, and
 * reused on every later setup, so the decoration keeps its place.
 */
using System;
using System.Linq;
using Defiance;
using UnityEngine;

namespace Archmage
{
    public class LocationDecorationController : MonoBehaviour
    {
        public SpriteRenderer centerPosition;
        public Transform edgeOfHex;

        private float maxFudgePercentSmall = 80f;
        private float maxFudgePercentMid = 50f;

        public void SetUp(LocationDecoration locationDecoration)
        {
            var random = utility.NewRandom();

            // Takes the first of the four size tags; with none present, FirstOrDefault gives the
            // enum's default value.
            var sizeTag = locationDecoration.decorationData.tags.FirstOrDefault(t =>
                t.IsOneOf(
                    LocationDecorationTag.ExtraLarge,
                    LocationDecorationTag.Large,
                    LocationDecorationTag.Medium,
                    LocationDecorationTag.Small
                ));
            var decorationData = WorldGenerator.GetLocationDecoration(locationDecoration);
            // Without resolved data the sprite is left unset and no offset is drawn.
            if (decorationData == null)
            {
                return;
            }

            var imagePath = decorationData.DecorationImagePath;
            centerPosition.sprite = Resources.Load<Sprite>(imagePath);

            if (sizeTag == LocationDecorationTag.Small || sizeTag == LocationDecorationTag.Medium)
            {
                if (!locationDecoration.fudgeSet)
                {
                    SetFudgeValue(random, locationDecoration);
                }

                // Only x and y move; the sprite keeps its z.
                centerPosition.gameObject.transform.localPosition = new Vector3(locationDecoration.fudge.x,
                    locationDecoration.fudge.y, centerPosition.gameObject.transform.localPosition.z);
            }
        }

        private void SetFudgeValue(System.Random random, LocationDecoration decorations)
        {
            Vector2 maxFudge;
            if (decorations.decorationData.tags.Contains(LocationDecorationTag.Small))
            {
                // The limit is a fraction of the edge marker's local position, using the Small
                // percentage for Small and the mid percentage for anything else reaching here.
                maxFudge = edgeOfHex.localPosition * maxFudgePercentSmall.ToPercent();
            }
            else
            {
                maxFudge = edgeOfHex.localPosition * maxFudgePercentMid.ToPercent();
            }

            // Each axis is drawn separately between the negated and positive limit, so offsets
            // fill a rectangle around the center.
            var xFudge = random.RandomRangePrecision(-maxFudge.x, maxFudge.x, 1000);
            var yFudge = random.RandomRangePrecision(-maxFudge.y, maxFudge.y, 1000);

            var fudge = new Vector2(xFudge, yFudge);
            decorations.fudge = fudge;
            decorations.fudgeSet = true;
        }
    }
}
