using DG.Tweening;

using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

namespace Defiance
{
    public static class ExtensionMethodsUnity
    {
        /* Editor Extension Methods */

        /// <summary> Logs a message to the Unity console. </summary>
        /// <param name="message"> The message to print. </param>
        public static void Log(this object message) => Debug.Log(message);

        /* GameObject Extension Methods */

        /// <summary> Destroys all children from the parent's transform. </summary>
        /// <param name="tran"> The parent transform. </param>
        public static void DestroyAllChildren(this Transform tran)
        {
            // Destroy is deferred until the end of the frame, so iterating the live child list
            // while destroying is allowed here. The children still exist for the rest of this
            // frame.
            foreach (Transform child in tran)
                Object.Destroy(child.gameObject);
        }

        /// <summary> Converts a number of type integer to a keycode. </summary>
        /// <param name="number"> The number. </param>
        /// <returns> The corresponding keycode. </returns>
        public static KeyCode ToKeyCode(this int number) => number switch
        {
            0 => KeyCode.Alpha0,
            1 => KeyCode.Alpha1,
            2 => KeyCode.Alpha2,
            3 => KeyCode.Alpha3,
            4 => KeyCode.Alpha4,
            5 => KeyCode.Alpha5,
            6 => KeyCode.Alpha6,
            7 => KeyCode.Alpha7,
            8 => KeyCode.Alpha8,
            9 => KeyCode.Alpha9,
            _ => KeyCode.None,
        };

        /* RectTransform Extension Methods */
        

        /// <summary> Gets the world width. </summary>
        /// <param name="rectTransform"> The rect transform. </param>
        /// <returns> The width in world space. </returns>
        public static float GetWorldWidth(this RectTransform rectTransform)
        {
            Vector3[] corners = new Vector3[4];
            rectTransform.GetWorldCorners(corners);
            // GetWorldCorners fills the corners clockwise from bottom-left, so index 3 is
            // bottom-right and index 0 is bottom-left.
            return corners[3].x - corners[0].x;
        }

        /// <summary> Gets the world height. </summary>
        /// <param name="rectTransform"> The rect transform. </param>
        /// <returns> The height in world space. </returns>
        public static float GetWorldHeight(this RectTransform rectTransform)
        {
            Vector3[] corners = new Vector3[4];
            rectTransform.GetWorldCorners(corners);
            // Index 1 is the top-left corner, so this is the top minus the bottom in world units.
            return corners[1].y - corners[0].y;
        }

        /// <summary> Gets the world rect. </summary>
        /// <param name="rectTransform"> The rect transform. </param>
        /// <returns> The world rect. </returns>
        public static Rect GetWorldRect(this RectTransform rectTransform)
        {
            // get the four corners of the rect transform.
            Vector3[] corners = new Vector3[4];
            rectTransform.GetWorldCorners(corners);

            // calculate width and height.
            float width = corners[3].x - corners[0].x;
            float height = corners[1].y - corners[0].y;

            // calculate position in world space.
            float posX = corners[0].x + (width / 2);
            float posY = corners[0].y + (height / 2);

            // new values for the rect.
            Vector2 newSizeDelta = new Vector2(width, height);
            Vector2 newPos = new Vector2(posX, posY);

            // return a new rect.
            return new Rect(newPos, newSizeDelta);
        }

        /// <summary> Gets a task representing a <see cref="AsyncOperation"/>. </summary>
        /// <param name="asyncOperation"> The async operation. </param>
        /// <returns> A task representing the async operation. </returns>
        public static async Task<AsyncOperation> GetTask(this AsyncOperation asyncOperation, int waitAtLeastXDrawFrames = 2)
        {
            // Polls every 25 ms for at most 5000 rounds, about 125 seconds, before giving up and
            // returning whatever state the operation is in. A null operation ends the wait at
            // once.
            for (int i = 0; i < 5000; i++)
            {
                // Logged on the last round only, so the error appears once per call and the loop
                // still exits normally.
                if (i + 1 == 5000)
                    DLogger.Error(106, "Exceeded max iterations permitted.", ProcessTag.Thread);
                if (asyncOperation is null || asyncOperation.isDone) break;
                await Task.Delay(25);
            }
            // The frame count is taken after the load finishes, so the frames counted below are
            // extra frames drawn after completion. With the default of 2, the method returns once
            // two more frames have passed.
            int initialFrame = Time.frameCount;
            for (int i = 0; i < 5000; i++)
            {
                if (i + 1 == 5000)
                    DLogger.Error(107, "Exceeded max iterations permitted.", ProcessTag.Thread);
                // The frame wait has the same 25 ms polling and 5000-round cap as the load wait,
                // so a stalled frame count cannot hang the task forever.
                if (Time.frameCount - initialFrame >= waitAtLeastXDrawFrames) break;
                await Task.Delay(25);
            }
            return asyncOperation;
        }

        /* Tween Extension Methods */

        /// <summary> Preserve GUI Layout changes from a tween's action, by using a placeholder. </summary>
        /// <typeparam name="T"> The tween type. </typeparam>
        /// <param name="t"> The tween to execute. </param>
        /// <returns> The modified tween. </returns>
        public static T PreserveGUILayout<T>(this T t) where T : Tween
        {
            // The target may be a GameObject or a Transform. A RectTransform also satisfies the
            // Transform check, so both resolve to the owning GameObject.
            GameObject target = null;
            if (t.target is GameObject) target = t.target as GameObject;
            else if (t.target is Transform) target = (t.target as Transform).gameObject;
            else if (t.target is RectTransform) target = (t.target as RectTransform).gameObject;

            // Elements already outside the layout need no placeholder, and the tween is returned
            // unchanged.
            if (target == null || target.GetComponent<LayoutElement>() == null || target.GetComponent<LayoutElement>().ignoreLayout) return t;

            // The placeholder is created now but parented only when the tween starts. This means a
            // tween that never starts leaves it at the scene root.
            GameObject placeholder = new GameObject("TweenPlaceholder");
            placeholder.AddComponent<RectTransform>();
            LayoutElement placeholderLayoutElement = placeholder.AddComponent<LayoutElement>();

            // The placeholder takes the target's slot and size on start, and the target leaves the
            // layout. The target's movement then cannot shift its siblings, and on completion the
            // target rejoins.
            t
            .OnStart(() =>
            {
                Vector3[] corners = new Vector3[4];
                target.GetComponent<RectTransform>().GetWorldCorners(corners);
                RectTransform targetRectTransform = target.GetComponent<RectTransform>();
                LayoutElement targetLayoutElement = target.GetComponent<LayoutElement>();

                // Sizes are copied from the target's LayoutElement. The world width and height are
                // used only where that component reference is null.
                placeholderLayoutElement.minWidth = targetLayoutElement?.minWidth ?? targetRectTransform.GetWorldWidth();
                placeholderLayoutElement.preferredWidth = targetLayoutElement?.preferredWidth ?? targetRectTransform.GetWorldWidth();
                placeholderLayoutElement.minHeight = targetLayoutElement?.minHeight ?? targetRectTransform.GetWorldHeight();
                placeholderLayoutElement.preferredHeight = targetLayoutElement?.preferredHeight ?? targetRectTransform.GetWorldHeight();

                placeholder.transform.SetParent(target.transform.parent);
                placeholder.transform.localScale = new Vector3(1, 1, 1);
                // The placeholder takes the target's current index, which pushes the target one
                // index later for the length of the tween.
                placeholder.transform.SetSiblingIndex(target.transform.GetSiblingIndex());

                // This is set last, after the placeholder is in place, so the layout never sees a
                // gap where the target was.
                target.GetComponent<LayoutElement>().ignoreLayout = true;
            }).OnComplete(() =>
            {
                // OnComplete does not run for a killed tween, so in that case the placeholder
                // stays and the target keeps ignoring layout.
                Object.Destroy(placeholder);

                target.GetComponent<LayoutElement>().ignoreLayout = false;
            });

            return t;
        }

        /* Component Extension Methods */

        /// <summary> Gets the hierarchy path as a string. </summary>
        /// <typeparam name="T"> Object type derived from <see cref="Component"/>. </typeparam>
        /// <param name="component"> The component to get the path. </param>
        /// <returns> The path in form of a string. </returns>
        public static string GetHierarchyAsString<T>(this T component)
            where T : Component
        {
            // Unity's overloaded null check also catches destroyed components, so a missing
            // reference prints "NULL" instead of throwing.
            if (component == null) return "NULL";
            return string.Concat(component.gameObject.GetHierarchyAsString(), ".(component)", component.name);
        }

        /// <summary> Gets the hierarchy path as a string. </summary>
        /// <param name="obj"> The game object to get the path. </param>
        /// <returns> The path in form of a string. </returns>
        public static string GetHierarchyAsString(this GameObject obj)
        {
            if (obj == null) return "NULL";
            List<string> hierarchyStringList = new List<string>();
            Transform currTransform = obj.transform;
            // The walk is capped at 1000 ancestors so it ends even on a very deep hierarchy. The
            // error is logged only if the cap is reached before the root.
            for (int i = 0; i < 1000; i++)
            {
                hierarchyStringList.Add("(obj)" + currTransform.name);
                currTransform = currTransform.transform.parent;
                if (currTransform == null) break;
                if (i == 1000 - 1)
                    DLogger.Error(108, "Maxed out loop while searching for a parent.");
            }
            // The scene name is added last and then the list is reversed, which gives a root-first
            // path, for example "(Scene)Main > (obj)Canvas > (obj)Button".
            hierarchyStringList.Add("(Scene)" + obj.scene.name);
            hierarchyStringList.Reverse();
            StringBuilder builder = new StringBuilder();
            for (int i = 0, count = hierarchyStringList.Count; i < count; i++)
            {
                if (i > 0) builder.Append(" > ");
                builder.Append(hierarchyStringList[i]);
            }
            return builder.ToString();
        }

        /// <summary> Sets the left offset of a rect transformation. </summary>
        /// <param name="rt"> The rect transform to change. </param>
        /// <param name="left"> The new left offset. </param>
        public static void SetLeft(this RectTransform rt, float left)
        { rt.offsetMin = new Vector2(left, rt.offsetMin.y); }

        /// <summary> Sets the right offset of a rect transformation. </summary>
        /// <param name="rt"> The rect transform to change. </param>
        /// <param name="right"> The new right offset. </param>
        public static void SetRight(this RectTransform rt, float right)
        { rt.offsetMax = new Vector2(-right, rt.offsetMax.y); }

        /// <summary> Sets the top offset of a rect transformation. </summary>
        /// <param name="rt"> The rect transform to change. </param>
        /// <param name="top"> The new top offset. </param>
        public static void SetTop(this RectTransform rt, float top)
        { rt.offsetMax = new Vector2(rt.offsetMax.x, -top); }

        /// <summary> Sets the bottom offset of a rect transformation. </summary>
        /// <param name="rt"> The rect transform to change. </param>
        /// <param name="bottom"> The new bottom offset. </param>
        public static void SetBottom(this RectTransform rt, float bottom)
        { rt.offsetMin = new Vector2(rt.offsetMin.x, bottom); }

        /* MonoBehaviour Extension Methods */

        /// <summary> Executes an action next frame via a coroutine. </summary>
        /// <param name="behaviour"> The monobehaviour to start the coroutine. </param>
        /// <param name="action"> The action to execute next frame. </param>
        public static void DoNextFrame(this MonoBehaviour behaviour, System.Action action)
            => behaviour.StartCoroutine(WaitOneFrame(action));

        /// <summary> Waits one frame. </summary>
        /// <param name="action"> The action to execute next frame. </param>
        private static IEnumerator WaitOneFrame(System.Action action)
        {
            // Yielding null resumes on the next frame's update, and the action runs only if the
            // behaviour is still active then.
            yield return null;
            action?.Invoke();
        }

        /* Color Extension Methods */
                /// <summary> Returns a new colour with a new alpha blending value. </summary>
        /// <param name="color"> This colour. </param>
        /// <param name="alpha"> The new alpha blending value. </param>
        /// <returns> A new colour with the new alpha blending value. </returns>
        public static Color WithNewAlpha(this Color color, float alpha) => new Color(color.r, color.g, color.b, alpha);

        /* Camera Extension Methods */

        /// <summary> Zooms the orthographic camera to fit the target's renderers, with padding. </summary>
        /// <returns> The position that centres the camera on the target, moved by offset on z. </returns>
        public static Vector3 FocusOn(this Camera camera, GameObject target, float padding, float offset)
        {
            var bounds = new Bounds(target.transform.position, Vector3.zero);
            foreach (var renderer in target.GetComponentsInChildren<Renderer>())
                bounds.Encapsulate(renderer.bounds);

            camera.orthographicSize = Mathf.Max(bounds.extents.y, bounds.extents.x / camera.aspect) * padding;
            return bounds.center + new Vector3(0f, 0f, offset);
        }
    }
}
