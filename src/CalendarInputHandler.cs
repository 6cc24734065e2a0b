/*
 * Reads input every frame to zoom and pan the calendar's time bar. Mouse wheel or the equals and
 * minus keys change CalendarUI.timeBarLength, and a left-button drag shifts its pivot, with a
 * redraw after each change. The component expects a CalendarUI on the same GameObject.
 */
using UnityEngine;

namespace Archmage
{
    public class CalendarInputHandler : MonoBehaviour
    {
        /// <summary>
        /// timeBarLength is kept between 2 and 365, and each zoom input changes it by 5.
        /// </summary>
        const int zoomMin = 2;
        const int zoomMax = 365;
        const int zoomTick = 5;
        const int dragThreashold = 20;

        Vector3 dragOrigin;
        bool isDragging;

        CalendarUI calendarUI;

        void Start()
        {
            calendarUI = GetComponent<CalendarUI>();
        }

        void Update()
        {
            Zoom();
            Drag();
        }

        /// <summary>
        /// Clears drag state so a drag does not resume after the component is re-enabled.
        /// </summary>
        void OnEnable()
        {
            isDragging = false;
        }

        void Zoom()
        {
            // Scrolling up or holding equals shortens the bar, which zooms in. Held keys repeat
            // every frame, and holding both keys cancels out except at the clamp limits.
            if(Input.GetAxis("Mouse ScrollWheel") > 0f || Input.GetKey(KeyCode.Equals))
            {
                ChangeZoom(-zoomTick);
            }

            if (Input.GetAxis("Mouse ScrollWheel") < 0f || Input.GetKey(KeyCode.Minus))
            {
                ChangeZoom(+zoomTick);
            }
        }

        void ChangeZoom(int zoomDiff)
        {
            int newZoom = calendarUI.timeBarLength + zoomDiff;

            // For example, a length of 4 minus 5 gives -1, which clamps to 2.
            calendarUI.timeBarLength = Mathf.Clamp(newZoom, zoomMin, zoomMax);

            calendarUI.UpdateTimeBar();
        }

        void Drag()
        {
            if(Input.GetMouseButtonDown(0))
            {
                dragOrigin = Input.mousePosition;
                isDragging = true;
            }

            if(Input.GetMouseButtonUp(0))
            {
                isDragging = false;
            }

            if(isDragging)
            {
                float xDiff = Input.mousePosition.x - dragOrigin.x;
                
                // Once the mouse moves 20 pixels from the origin, the pivot shifts by length + 1,
                // forward when dragging left. The origin then resets, so each further shift needs
                // another 20 pixels. For example, with length 30, a 20-pixel left drag adds 31.
                if(Mathf.Abs(xDiff) >= dragThreashold)
                {
                    int increment = 1 + calendarUI.timeBarLength;
                    if (xDiff < 0)
                        calendarUI.IncrementTimeBarPivot(increment);
                    else
                        calendarUI.IncrementTimeBarPivot(-increment);

                    dragOrigin = Input.mousePosition;

                    calendarUI.UpdateTimeBar();
                }
            }
        }
    }
}
