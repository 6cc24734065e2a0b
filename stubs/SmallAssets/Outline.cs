// Stand-in for Quick Outline (the global Outline component): the outline settings are held, nothing is drawn.
using UnityEngine;

public class Outline : MonoBehaviour
{
	public enum Mode { OutlineAll }

	public Mode OutlineMode { get; set; }

	public Color OutlineColor { get; set; } = Color.white;

	public float OutlineWidth { get; set; } = 2f;
}
