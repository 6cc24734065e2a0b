// Stand-in for ProBuilder 2 (ProBuilder2.Common): the generated shapes are objects with faces and no mesh.
using UnityEngine;

namespace ProBuilder2.Common
{
	public class pb_UV
	{
		public enum Anchor { LowerLeft }

		public Anchor anchor;
	}

	public class pb_Face
	{
		public Material material { get; set; }

		public pb_UV uv { get; set; } = new pb_UV();
	}

	public class pb_Object : MonoBehaviour
	{
		public pb_Face[] faces { get; private set; } = new pb_Face[0];

		/// <summary>
		/// Empty in this stub, like Refresh; in ProBuilder, ToMesh rebuilds the Unity mesh from the
		/// shape's data.
		/// </summary>
		public void ToMesh() { }

		public void Refresh() { }

		internal static pb_Object Create(string name, int faceCount)
		{
			pb_Object shape = new GameObject(name).AddComponent<pb_Object>();
			shape.faces = new pb_Face[faceCount];
			for (int i = 0; i < faceCount; i++) shape.faces[i] = new pb_Face();
			return shape;
		}
	}

	public static class pb_ShapeGenerator
	{
		public static pb_Object CubeGenerator(Vector3 size) => pb_Object.Create("Cube", 6);

		// One face per radial cut.
		public static pb_Object ArchGenerator(float angle, float radius, float width, float depth, int radialCuts) =>
			pb_Object.Create("Arch", radialCuts);
	}
}
