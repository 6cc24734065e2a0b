/*
 * Moves its object each time game hours pass. While enabled it listens for PassHours, and for each
 * event it glides the transform by direction times speed times hours over Constants.mapTravelTime
 * seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Archmage
{

    public class MoveBasedOnTimePassage : MonoBehaviour
    {
        public Vector3 direction = Vector3.right;
        public float speed;

        private void OnEnable()
        {
            // Paired with the removal in OnDisable, so a disabled object stops reacting.
            Messenger<float>.AddListener(Events.PassHours, MoveOnTimePass);
        }

        private void OnDisable()
        {
            Messenger<float>.RemoveListener(Events.PassHours, MoveOnTimePass);
        }

        private void MoveOnTimePass(float hrsPassed)
        {
            // With speed 2, direction right and 3 hours, the target is 6 units to the right of the
            // current position.
            StartCoroutine(SmoothMove(this.transform, this.transform.position + direction * speed * hrsPassed, Constants.mapTravelTime));
        }

        private IEnumerator SmoothMove(Transform bodyTransform, Vector3 endpos, float seconds)
        {
            Vector3 startpos = bodyTransform.position;
            float t = 0;
            // t can overshoot 1 on the last frame, but SmoothStep clamps it, so the loop ends
            // exactly at endpos.
            while (t <= 1.0)
            {
                t += Time.deltaTime / seconds; // sweeps from 0 to 1 in time seconds
                bodyTransform.position = Vector3.Lerp(startpos, endpos, Mathf.SmoothStep(0f, 1f, t)); // set position proportional to t
                yield return null;
            }
        }
    }
}
