/*
 * Holds one character's TextMeshPro info, reveal delay, display type and animation list, and
 * writes relative colour, position and scale changes straight into the text component's mesh
 * arrays at that character's four vertices. Init must run after the mesh is built so colours are
 * read from current data, and the edits only show once the caller pushes vertex data.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Lanbera.TextAnimator
{
    public class CharData
    {
        public List<Animation> animations = new List<Animation>();
        public bool active;

        public TextAnimator.TextDisplayType displayType;
        public TMP_CharacterInfo info;
        public char character;
        public float delay;

        public TMP_Text textComponent;

        /// <summary>
        /// Unclamped float copies of each vertex colour channel, so relative changes add up beyond
        /// 0–255: alpha 255 lowered by -255 twice sits at -255 and shows 0 until +255 has been
        /// added twice.
        /// </summary>
        public float[] vertexR = new float[4];
        public float[] vertexG = new float[4];
        public float[] vertexB = new float[4];
        public float[] vertexA = new float[4];

        public void Init(TMP_CharacterInfo info)
        {
            this.info = info;
            int vertexIndex = info.vertexIndex;
            Color32[] colors = textComponent.textInfo.meshInfo[info.materialReferenceIndex].colors32;
            for (int i = 0, c = 4; i < c; i++)
            {
                Color32 color = colors[vertexIndex + i];
                vertexR[i] = color.r;
                vertexG[i] = color.g;
                vertexB[i] = color.b;
                vertexA[i] = color.a;
            }

            //Do init for all animations
            for (int i = 0, c = animations.Count; i < c; i++)
            {
                // Animation Init runs after the colour copy, so hiding through SetRelativeColor
                // starts from the real colours.
                animations[i].Init();
            }
        }

        public Vector3[] GetVectors()
        {
            Vector3[] vectors = new Vector3[4];
            int vertexIndex = info.vertexIndex;
            Vector3[] vertices = textComponent.textInfo.meshInfo[info.materialReferenceIndex].vertices;
            for (int i = 0, c = 4; i < c; i++)
            {
                vectors[i] = vertices[vertexIndex + i];
            }
            return vectors;
        }


        public void SetRelativeColor(float r, float g, float b, float a)
        {
            int vertexIndex = info.vertexIndex;
            Color32[] colors = textComponent.textInfo.meshInfo[info.materialReferenceIndex].colors32;
            for (int i = 0, c = 4; i < c; i++)
            {
                vertexR[i] += r;
                vertexG[i] += g;
                vertexB[i] += b;
                vertexA[i] += a;
                // Each channel is clamped only when written to the mesh, leaving the float totals
                // intact.
                colors[vertexIndex + i] = new Color32((byte)Mathf.Clamp(vertexR[i], 0f, 255f), (byte)Mathf.Clamp(vertexG[i], 0f, 255f), (byte)Mathf.Clamp(vertexB[i], 0f, 255f), (byte)Mathf.Clamp(vertexA[i], 0f, 255f));
            }
        }

        public void SetRelativeVerticesPositions(Vector3[] positionsRelative)
        {
            int vertexIndex = info.vertexIndex;
            Vector3[] vertices = textComponent.textInfo.meshInfo[info.materialReferenceIndex].vertices;
            for (int i = 0, c = 4; i < c; i++)
            {
                vertices[vertexIndex + i] += positionsRelative[i];
            }
        }

        public void SetRelativeScale(float scale)
        {
            int vertexIndex = info.vertexIndex;
            Vector3[] vertices = textComponent.textInfo.meshInfo[info.materialReferenceIndex].vertices;

            // Moves each corner a fixed distance along its direction away from the centre of the
            // four vertices; a negative scale pulls the corners inward.
            Vector3 middle = new Vector3();
            for (int i = 0, c = 4; i < c; i++)
            {
                middle += vertices[vertexIndex + i];
            }
            middle /= 4f;

            for (int i = 0, c = 4; i < c; i++)
            {
                var target = middle - vertices[vertexIndex + i];
                target.Normalize();
                target *= -scale;
                vertices[vertexIndex + i] += target;
            }
        }
    }
}
