/*
 * Pans and zooms an orthographic camera from pointer events on this object. Pointer-down records
 * the world point under the mouse, and each drag moves the camera so that point stays under the
 * pointer. Scrolling steps through zoomLevels with a timed coroutine. Moves go through
 * TryToMoveTo, which clamps to the corner bounds when ClampCamera is set and reports movement
 * through OnMove. MoveToAsync tweens along the same path, and a new pointer-down kills that tween.
 */
using Defiance;
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Archmage.Tower.ChunkyMageTower
{
    public class DragMover : MonoBehaviour,
        IDragHandler, IPointerClickHandler, IPointerDownHandler, IScrollHandler
    {
        [UnityEngine.SerializeField]
        public Camera targetCamera;
        [UnityEngine.SerializeField]
        private bool ClampCamera;
        [UnityEngine.SerializeField]
        private Transform bottomLeftCorner;
        [UnityEngine.SerializeField]
        private Transform topRightCorner;
        [UnityEngine.SerializeField]
        private List<float> zoomLevels = new List<float>();
        [UnityEngine.SerializeField]
        private float startZoomLevel = 5;

        [UnityEngine.SerializeField]
        private float timeToZoomCameraScrolling = 0.1f;

        /// <summary>
        /// World point under the mouse at pointer-down, the fixed reference for the whole drag.
        /// </summary>
        [NonSerialized] private Vector3 dragOrigin;

        [NonSerialized] public Action<Vector3> OnMove;

        [NonSerialized] private Coroutine zoomCoroutine;

        /// <summary>
        /// The last MoveToAsync tween, kept so OnPointerDown can stop it when the user grabs the
        /// view.
        /// </summary>
        [NonSerialized] private Tween tween;

        private void Start()
        {
            targetCamera.orthographicSize = startZoomLevel;
        }

        public Vector3 GetPosition()
        {
            return targetCamera.transform.position;
        }

        public void SetPosition(Vector3 pos)
        {
            TryToMoveTo(pos);
        }

        public void OnScroll(PointerEventData data)
        {
            ZoomCamera();
        }

        private void ZoomCamera()
        {
            // A positive scroll moves to the previous zoomLevels entry and a negative one to the
            // next. The clamp below uses the orthographic size at this moment.
            if (Input.mouseScrollDelta.y > 0)
            {
                DoZoomOut(-1);
            }
            else if (Input.mouseScrollDelta.y < 0)
            {
                DoZoomOut(1);
            }

            var cameraClamped = DoClampCamera(targetCamera.transform.position);
            if (targetCamera.transform.position != cameraClamped)
            {
                targetCamera.transform.position = cameraClamped;
            }
        }

        private void DoZoomOut(int zoomLevelChange)
        {
            // Exact float lookup: if the current size equals no entry, for example when
            // startZoomLevel is not in the list, scrolling does nothing.
            int currentZoomIndex = zoomLevels.IndexOf(targetCamera.orthographicSize);
            if (currentZoomIndex == -1)
            {
                return;
            }

            ZoomToIndex(currentZoomIndex, currentZoomIndex + zoomLevelChange);
        }

        private void ZoomToIndex(int currentZoomIndex, int newZoomIndex)
        {
            Debug.Log("Zoom to index: " + newZoomIndex.ToString());
            if (newZoomIndex >= 0 && newZoomIndex < zoomLevels.Count &&
                currentZoomIndex != newZoomIndex)
            {
                // Duration grows with the step count, so two steps at 0.1 take 0.2 seconds;
                // out-of-range or unchanged indices are ignored.
                int difference = Mathf.Abs(currentZoomIndex - newZoomIndex);
                ZoomToLevel(zoomLevels[newZoomIndex], difference * timeToZoomCameraScrolling);
            }
        }

        private void ZoomToLevel(float zoomLevelAmount, float totalTimeToZoom)
        {
            // Stopping the running zoom first keeps two coroutines from driving the size at once.
            if (zoomCoroutine != null)
            {
                StopCoroutine(zoomCoroutine);
            }

            zoomCoroutine = StartCoroutine(UnityUtility.ZoomCamera(targetCamera, zoomLevelAmount, totalTimeToZoom));
        }

        public void OnDrag(PointerEventData eventData)
        {
            PanCamera(eventData);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (tween != null && tween.active)
                tween.Kill();

            dragOrigin = targetCamera.ScreenToWorldPoint(Input.mousePosition);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
        }

        public void OnPointerClick(PointerEventData data)
        {
        }

        private void PanCamera(PointerEventData eventData)
        {
            // Keeps the grabbed point under the cursor: if it was at x 2 and the mouse now maps to
            // x 3, diff is -1 and the camera moves left by 1.
            Vector3 diff = dragOrigin - targetCamera.ScreenToWorldPoint(Input.mousePosition);
            TryToMoveTo(targetCamera.transform.position + diff);
        }

        private void TryToMoveTo(Vector3 pos)
        {
            Vector3 origin = targetCamera.transform.position;
            targetCamera.transform.position = DoClampCamera(pos);

            // Sends the negated movement after clamping: a move from x 0 to x 2 sends (-2, 0, 0),
            // and a fully clamped move sends zero.
            OnMove?.Invoke(origin - targetCamera.transform.position);
        }

        public Vector3 DoClampCamera(Vector3 targetPosition)
        {
            if (!ClampCamera)
                return targetPosition;

            // orthographicSize is half the view height, and times aspect it gives half the width,
            // so the allowed centre is the corner box shrunk by those amounts. With corners at x 0
            // and 20, size 5 and aspect 2, the centre x is held at 10.
            float camHeight = targetCamera.orthographicSize;
            float camWidth = targetCamera.orthographicSize * targetCamera.aspect;

            Vector2 bottomLeft = new Vector2(bottomLeftCorner.position.x + camWidth, bottomLeftCorner.position.y + camHeight);
            Vector2 topRight = new Vector2(topRightCorner.position.x - camWidth, topRightCorner.position.y - camHeight);

            float newX;
            if (bottomLeft.x > topRight.x)
            {
                //This situation means your camera is so zoomed out that it can see the whole thing
                newX = (bottomLeft.x + topRight.x) / 2;
            }
            else
            {
                newX = Mathf.Clamp(targetPosition.x, bottomLeft.x, topRight.x);
            }

            float newY;
            if (bottomLeft.y > topRight.y)
            {
                newY = (bottomLeft.y + topRight.y) / 2;
            }
            else
            {
                newY = Mathf.Clamp(targetPosition.y, bottomLeft.y, topRight.y);
            }

            return new Vector3(
                newX,
                newY,
                targetPosition.z
                );
        }

        public async Task MoveToAsync(GameObject targetGameObject, float time)
        {
            var padding = 1.1f;

            var position = targetCamera.FocusOn(targetGameObject, padding, 0f);
            await this.MoveToAsync(position, time);
        }

        public async Task MoveToAsync(Vector3 position, float time)
        {
            var newPos = position;
            // z is forced to -10, and SetPosition routes every tween step through clamping and
            // OnMove.
            newPos.z = -10;

            tween = DOTween.To(() =>
            {
                return GetPosition();
            }, x => SetPosition(x), newPos, time);
            await tween.AsyncWaitForCompletion();
        }
    }
}
