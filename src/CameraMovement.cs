/*
 * Pans an orthographic camera when the player drags with the left mouse button (if useLeftClick is
 * set) or the middle button, and steps its zoom through a fixed list of sizes with the scroll
 * wheel. The view is kept inside the rectangle between two corner transforms. Update does nothing
 * while MoveEnabled is false; otherwise it reads whether the pointer is over UI, then pans and
 * zooms. A drag starts only off UI, but once started it continues until the button is released or
 * CancelDrag runs. Every pan goes through ClampCamera, and OnMove reports the old position minus
 * the new one.
 */
using System;
using System.Collections.Generic;
using Defiance;
using DG.Tweening;
using UnityEngine;

namespace Archmage
{
    public class CameraMovement : MonoBehaviour
    {
        #region Fields

        public Camera cam;
        
        public Transform bottomLeftCorner;
        public Transform topRightCorner;
        
        /// <summary>
        /// Ascending sizes indexed by currentZoomIndex; scrolling in steps toward index 0.
        /// </summary>
        List<float> zoomLevels = new List<float>(){5,8,17};

        private Vector3 dragOrigin;

        public bool MoveEnabled = true;
        public bool useLeftClick = true;
        public Action<Vector3> OnMove;

        float timeToZoomCameraScrolling = 0.1f;

        public Animator spawnAnimator;

        #endregion
        
        [SerializeField] int currentZoomIndex = 0;
        Coroutine zoomCoroutine;
        bool isDragging = false;
        bool mouseOverUI = false;
        [SerializeField] public bool IgnoreMouseOnUi;

        void Update()
        {
            if (!MoveEnabled)
            {
                return;
            }
            
            mouseOverUI = UnityUtility.IsMouseOverUI();
            if (IgnoreMouseOnUi) mouseOverUI = false;
            PanCamera();
            ZoomCamera();
        }

        public void CancelDrag()
        {
            isDragging = false;
        }

        private void PanCamera()
        {
            // Save the position clicked on to move camera 
            if (!mouseOverUI)
            {
                if ((useLeftClick && UnityEngine.Input.GetKeyDown(KeyCode.Mouse0)) || Input.GetKeyDown(KeyCode.Mouse2))
                {
                    isDragging = true;
                    dragOrigin = cam.ScreenToWorldPoint(UnityEngine.Input.mousePosition);
                }
            }

            if (isDragging)
            {
                // check if the player is dragging the camera around
                if ((useLeftClick && UnityEngine.Input.GetKey(KeyCode.Mouse0)) || Input.GetKey(KeyCode.Mouse2))
                {
                    // Moving by the origin minus the current world point keeps the grabbed point
                    // under the cursor. If the cursor's world point drifts from (3,2) to (1,2),
                    // the camera moves +2 in x.
                    Vector3 difference = dragOrigin - cam.ScreenToWorldPoint(UnityEngine.Input.mousePosition);
                    
                    TryToMoveTo(cam.transform.position + difference);
                }
            }

            // Player has released the mouse, stop the drag
            if (isDragging)
            {
                if ((useLeftClick && Input.GetKeyUp(KeyCode.Mouse0)) || Input.GetKeyUp(KeyCode.Mouse2))
                {
                    CancelDrag();
                }
            }
        }

        void TryToMoveTo(Vector3 pos)
        {
            Vector3 oldPosition = cam.transform.position;
            cam.transform.position = ClampCamera(pos);
            // Going from (0,0) to (2,1) reports (-2,-1); clamping can make the move shorter than
            // requested.
            OnMove?.Invoke(oldPosition - cam.transform.position);
        }

        void ZoomCamera()
        {
            if (!mouseOverUI && Input.mouseScrollDelta.y > 0)
            {
                DoZoom(true);
            }

            if (!mouseOverUI && Input.mouseScrollDelta.y < 0)
            {
                DoZoom(false);
            }

            // Re-clamped every frame because ClampCamera's range depends on the current
            // orthographic size and aspect, which can change without any pan.
            if (cam.transform.position != ClampCamera(cam.transform.position))
            {
                cam.transform.position = ClampCamera(cam.transform.position);
            }
        }

        void DoZoom(bool zoomingIn)
        {
            int increaseOrDecreaseIndex = zoomingIn ? -1 : 1;
            ZoomToIndex(currentZoomIndex + (increaseOrDecreaseIndex), timeToZoomCameraScrolling);
        }

        void ZoomToIndex(int newZoomIndex, float timeToZoomPerIndexChange)
        {
            // Out-of-range indices are ignored, so scrolling in at index 0 or out at the last
            // index does nothing. The duration scales with the number of steps; one step here
            // takes 0.1 seconds.
            if (newZoomIndex >= 0 && newZoomIndex < zoomLevels.Count && currentZoomIndex != newZoomIndex)
            {
                ZoomToLevel(zoomLevels[newZoomIndex], (Mathf.Abs(currentZoomIndex - newZoomIndex)) * timeToZoomPerIndexChange);
                currentZoomIndex = newZoomIndex;
            }
        }

        void ZoomToLevel(float zoomLevelAmount, float totalTimeToZoom)
        {
            if (zoomCoroutine != null)
            {
                // Stopping the running zoom first keeps two coroutines from animating the camera
                // at once.
                StopCoroutine(zoomCoroutine);
            }

            zoomCoroutine = StartCoroutine(UnityUtility.ZoomCamera(cam, zoomLevelAmount, totalTimeToZoom));
        }

        public Vector3 ClampCamera(Vector3 targetPosition)
        {
            float camHeight = cam.orthographicSize;
            float camWidth = cam.orthographicSize * cam.aspect;

            // Clamp the camera so that it can't go beyond the bounds of the map
            float minX;
            Vector2 minXY =
                new Vector2(bottomLeftCorner.position.x + camWidth,
                    bottomLeftCorner.position.y + camHeight);

            Vector2 maxXY =
                new Vector2(topRightCorner.position.x - camWidth,
                    topRightCorner.position.y - camHeight);

            // When the view is wider than the map, no centre fits, so it is pinned to the
            // midpoint. For example, corners at x 0 and 10 with camWidth 6 give bounds 6 and 4,
            // and x becomes 5.
            if (minXY.x > maxXY.x)
            {
                minX = (minXY.x + maxXY.x) / 2;
            }
            else
            {
                minX = Mathf.Clamp(targetPosition.x, minXY.x, maxXY.x);
            }

            float minY;

            if (minXY.y > maxXY.y)
            {
                minY = (minXY.y + maxXY.y) / 2;
            }
            else
            {
                minY = Mathf.Clamp(targetPosition.y, minXY.y, maxXY.y);
            }

            return new Vector3(minX, minY, targetPosition.z);
        }
    }
}
