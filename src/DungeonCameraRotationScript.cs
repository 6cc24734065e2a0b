/*
 * Rotates the dungeon camera from mouse drags and rotate keys, and clamps the result each frame.
 * Update checks IsDungeonRoomActive first, then sends the mouse axes to WhileDragging.
 * WhileDragging adds smoothed deltas to _mouseAbsolute and rebuilds the local rotation from it.
 * Key presses nudge yaw directly and keep _mouseAbsolute in step. ClampRotation runs last, so
 * every active frame ends inside a fixed yaw and pitch window, whichever input moved the camera.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Defiance;

namespace Archmage
{
    public class DungeonCameraRotationScript : MonoBehaviour
    {
        public bool lockCursor;
        /// <summary>
        /// Total range in degrees, centred on zero. An axis at 360 or more is left unclamped in
        /// WhileDragging, so with these defaults only pitch is limited, to ±90.
        /// </summary>
        public Vector2 clampInDegrees = new Vector2(360, 180);
        public Vector2 sensitivity = new Vector2(2, 2);
        /// <summary>
        /// Scales mouse input and also sets the lerp factor 1/smoothing; at 3, the smoothed delta
        /// moves a third of the way toward each new sample.
        /// </summary>
        public Vector2 smoothing = new Vector2(3, 3);
        public Vector2 targetDirection;
        public Vector2 targetCharacterDirection;
        /// <summary>
        /// Accumulated yaw (x) and pitch (y) in degrees; WhileDragging rebuilds the whole rotation
        /// from these.
        /// </summary>
        Vector2 _mouseAbsolute;
        Vector2 _smoothMouse;
        const int LEFT_MOUSE_BUTTON = 0;
        const int RIGHT_MOUSE_BUTTON = 1;
        const int MIDDLE_MOUSE_BUTTON = 2;
        private DungeonMinimap map;



        void Start()
        {
            ResetCamera();
        }

        private void Update()
        {
            if (!IsDungeonRoomActive())
            {
                return;
            }

            // Drag look runs while the left button is held, unless left clicks are registered for
            // other use. It also runs while either mouse-look key is held, when the setting allows
            // it.
            if ((Input.GetMouseButton(LEFT_MOUSE_BUTTON) && !ApplicationMaster.Instance.registerLeftClicks)
                || ((Input.GetKey(Keys.EnableMouseLook) || Input.GetKey(Keys.EnableMouseLookAlternative)) && ApplicationMaster.Instance.Settings.altKeyDungeonMouseLook))
            {
                this.WhileDragging(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"));
            }

            if (!ApplicationMaster.Instance.IsUserTypingOrIsConsoleActive)
            {
                if (Input.GetKey(Keys.RotateLeft))
                {
                    transform.Rotate(0, -1.5f, 0);
                    // Kept in step with the direct rotation so that the next WhileDragging, which
                    // rebuilds from _mouseAbsolute, does not snap the yaw back.
                    _mouseAbsolute.x -= 1.5f;
                }
                if (Input.GetKey(Keys.RotateRight))
                {
                    transform.Rotate(0, 1.5f, 0);
                    _mouseAbsolute.x += 1.5f;
                }
            }

            ClampRotation();
        }

        public void ResetCamera()
        {
            _mouseAbsolute = Vector2.zero;
            this.WhileDragging(0, 0);
        }

        private void ClampRotation()
        {
            // This prevents flickheads by stopping the camera going a little past the player focus.
            Vector3 target = this.transform.rotation.eulerAngles;
            // Euler angles come back in 0–360, so yaw can be held between 130 and 225 degrees
            // directly.
            target.y = Mathf.Clamp(target.y, 130, 225);

            // Pitch between 30 and 330 is pushed to the nearer limit: 200 becomes 330 (30 degrees
            // up) and 100 becomes 30 (30 degrees down), keeping pitch within ±30 of level.
            if (target.x < 330 && target.x > 180)
            {
                target.x = 330;
            }
            if (target.x > 30 && target.x < 180)
            {
                target.x = 30;
            }

            // Dropping roll keeps the horizon level once the clamped angles are recombined.
            target.z = 0;
            transform.rotation = Quaternion.Euler(target);
        }


        private void WhileDragging(float mouseX, float mouseY)
        {
            // Ensure the cursor is always locked when set
            if (lockCursor)
            {
                Cursor.lockState = CursorLockMode.Locked;
            }

            Quaternion targetOrientation = Quaternion.Euler(targetDirection);
            Quaternion targetCharacterOrientation = Quaternion.Euler(targetCharacterDirection);

            Vector2 mouseDelta = new Vector2(mouseX, mouseY);
            // Worked example with the defaults: mouseX 1 becomes 1*2*3 = 6. The lerp with t = 1/3
            // then moves _smoothMouse.x from 0 to 2, which is added to _mouseAbsolute.x.
            mouseDelta = Vector2.Scale(mouseDelta, new Vector2(sensitivity.x * smoothing.x, sensitivity.y * smoothing.y));
            _smoothMouse.x = Mathf.Lerp(_smoothMouse.x, mouseDelta.x, 1f / smoothing.x);
            _smoothMouse.y = Mathf.Lerp(_smoothMouse.y, mouseDelta.y, 1f / smoothing.y);
            _mouseAbsolute += _smoothMouse;

            if (clampInDegrees.x < 360)
            {
                _mouseAbsolute.x = Mathf.Clamp(_mouseAbsolute.x, -clampInDegrees.x * 0.5f, clampInDegrees.x * 0.5f);
            }

            if (clampInDegrees.y < 360)
            {
                _mouseAbsolute.y = Mathf.Clamp(_mouseAbsolute.y, -clampInDegrees.y * 0.5f, clampInDegrees.y * 0.5f);
            }

            // Pitch is applied about targetOrientation's right axis first. Yaw is then applied
            // about world up, converted into local space, so yaw stays horizontal however far the
            // camera is pitched.
            transform.localRotation = Quaternion.AngleAxis(-_mouseAbsolute.y, targetOrientation * Vector3.right) * targetOrientation;

            Quaternion yRotation = Quaternion.AngleAxis(_mouseAbsolute.x, transform.InverseTransformDirection(Vector3.up));
            transform.localRotation *= yRotation;
        }

        bool IsDungeonRoomActive()
        {
            if (UnityUtility.IsMouseOffScreen())
            {
                return false;
            }

            if (EventSystem.current != null && EventSystem.current.IsPointerOverGameObject())
            {
                return false;
            }

            if (map == null)
            {
                // The minimap is looked up by scene path and cached; until it is found, the search
                // repeats on every call.
                var go = GameObject.Find("DungeonMap/dungeonMap");
                if (go != null)
                {
                    map = go.GetComponent<DungeonMinimap>();
                }
            }

            // Returns true when there is no minimap, no Game, or the map is hidden. It returned
            // false earlier if the pointer was off screen or over UI.
            return map == null || Game.Instance == null || !Game.Instance.IsDungeonMapShowing;
        }
    }
}
