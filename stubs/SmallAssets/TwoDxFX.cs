// Stand-in for 2DxFX (global _2dxFX_* components): sprite effects; their settings are held, nothing is drawn.
using UnityEngine;

public class _2dxFX_EdgeColor : MonoBehaviour
{
	public Color _Color = Color.white;
}

public class _2dxFX_Liquid : MonoBehaviour { }
