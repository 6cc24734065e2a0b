/*
 * Moves the map sun and the day/night strip leftwards as game hours pass, positioning each by the
 * fraction of the day reached. Each PassHours event is split into one-hour steps. Each step runs
 * as a delayed SmoothMove coroutine, and together the steps fill Constants.mapTravelTime seconds.
 * lastHour records where the previous event ended so the next one continues from there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Archmage
{
    public class CelestialManager : MonoBehaviour
    {
        public float globeWidth = 10000;
        public GameObject SunSprite, DayNightGo;
        public float DayNightWidth, DayNightRight;
        /// <summary>
        /// Half of globeWidth. Position x is this value minus the distance travelled, so the day
        /// starts at the right edge.
        /// </summary>
        private float globeRight;
        /// <summary>
        /// Hour at the end of the last MoveBodies call. It starts at 0.
        /// </summary>
        private float lastHour;

        // Start is called before the first frame update
        private void Start()
        {
            SunSprite.transform.position = Vector3.zero;
            globeRight = globeWidth / 2;

            DayNightWidth = DayNightGo.GetComponent<RectTransform>().rect.width;
            DayNightRight = DayNightWidth / 2;

            // Scaling the sun to two thirds of the globe width ties its size to the width setting.
            SunSprite.transform.localScale = new Vector3(globeWidth / 1.5f, globeWidth / 1.5f, 1);

            if (!Constants.dayNightCycleOn)
            {
                // With the cycle turned off, the sun's parent object is deactivated, but the
                // PassHours listener still runs.
                SunSprite.transform.parent.gameObject.SetActive(false);
            }
        }

        private void OnEnable()
        {
            Messenger<float>.AddListener(Events.PassHours, MoveBodies);
        }

        private void OnDisable()
        {
            Messenger<float>.RemoveListener(Events.PassHours, MoveBodies);
        }

        /// <summary>
        /// lastHour is updated after both moves, since they compute every step from the hour before
        /// the event.
        /// </summary>
        private void MoveBodies(float hoursPassed)
        {
            if (lastHour < 0) lastHour = Game.Instance.Now.Hour;

            MoveMapSun(hoursPassed);
            MoveDayNightImage(hoursPassed);
            lastHour = Game.Instance.Now.Hour;
        }

        private void MoveMapSun(float hoursPassed)
        {
            var now = Game.Instance.Now;
            // Splits the animation time evenly across the steps. If mapTravelTime were 3 and 3
            // hours passed, each step would take 1 second and start after 0, 1 and 2 seconds. With
            // fractional hours, 2.5 hours gives three steps.
            var perHour = Constants.mapTravelTime / hoursPassed;
            for (var i = 0; i < hoursPassed; i++)
            {
                // Uses the fraction of the day after step i. With globeWidth 10000, an hour at
                // half of WorldDate.hoursPerDay gives 5000 - 10000 * 0.5 = 0, the center. At the
                // end of a day the modulo gives 0, so x jumps back to +5000.
                var moveDistance = globeWidth * (((lastHour + i + 1) % WorldDate.hoursPerDay) / WorldDate.hoursPerDay);
                var newPos = new Vector3(globeRight - moveDistance, 0, 0);
                StartCoroutine(SmoothMove(SunSprite.transform, newPos, perHour, perHour * i));
            }
        }

        private void MoveDayNightImage(float hoursPassed)
        {
            var now = Game.Instance.Now;
            var perHour = Constants.mapTravelTime / hoursPassed;
            for (var i = 0; i < hoursPassed; i++)
            {
                // Uses the same formula against the strip's measured width and half-width, applied
                // to its local position.
                var moveDistance = DayNightWidth * (((lastHour + i + 1) % WorldDate.hoursPerDay) / WorldDate.hoursPerDay);
                var newPos = new Vector3(DayNightRight - moveDistance, 0, 0);
                StartCoroutine(SmoothMove(DayNightGo.transform, newPos, perHour, perHour * i, true));
            }
        }

        private IEnumerator SmoothMove(Transform bodyTransform, Vector3 endpos, float seconds, float delay,
            bool localPosition = false)
        {
            // The start position is read only after the delay, so each step begins from wherever
            // the earlier steps left the body.
            yield return new WaitForSeconds(delay);

            var startpos = bodyTransform.position;
            if (localPosition)
                startpos = bodyTransform.localPosition;

            // A move to the right happens only when the day wraps around. The body snaps there
            // without animation, so it doesn't sweep back across the view.
            if (startpos.x < endpos.x)
            {
                if (localPosition)
                    bodyTransform.localPosition = endpos;
                else
                    bodyTransform.position = endpos;

                yield break; // Don't animate it moves left -> right
            }

            var t = 0f;
            // Mathf.SmoothStep clamps t to 0 to 1, so the final frame, where t passes 1, lands
            // exactly on endpos before the loop ends.
            while (t <= 1.0)
            {
                t += Time.deltaTime / seconds;
                if (localPosition)
                    bodyTransform.localPosition =
                        Vector3.Lerp(startpos, endpos, Mathf.SmoothStep(0f, 1f, t));
                else
                    bodyTransform.position =
                        Vector3.Lerp(startpos, endpos, Mathf.SmoothStep(0f, 1f, t));
                yield return null;
            }
        }
    }
}
