/*
 * Captures rendered frames into a texture. After StartRecording, every camera that finishes
 * rendering copies its pixel area into a screen-sized texture and passes it to the callback, until
 * StopRecording clears the flag.
 */
using UnityEngine;
using UnityEngine.Rendering;

using Defiance;

namespace Archmage
{
	public class ScreenPNGRecorder : MonoBehaviour
	{
		/// <summary>
		/// Set in Awake, so it points to the most recently woken recorder.
		/// </summary>
		private static ScreenPNGRecorder instance;

		public static ScreenPNGRecorder Instance
		{
			get { return instance; }
		}


		public int captureWidth;
		public int captureHeight;

		public int captureX;
		public int captureY;

		public int imageWidth;
		public int imageHeight;

		private int xPosToWriteTo;
		private int yPosToWriteTo;
		private bool updateMipMapsAutomatically = false;

		public bool IsPerformingScreenGrab { get; private set; }
		private Texture2D destinationTexture;

		System.Action<Texture2D> callback;

		void Awake()
		{
			instance = this;

			// Sized to the screen when Awake runs.
			destinationTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false);
		}

		// Use this for initialization
		void Start()
		{
			RenderPipelineManager.endCameraRendering += OnPostRenderCallback;
		}

		void OnPostRenderCallback(ScriptableRenderContext context, Camera cam)
		{
			if (!IsPerformingScreenGrab)
				return;


			// The capture area is taken from each camera's pixel size; captureX and captureY are
			// the read origin, and pixels are written at (0, 0) of the texture.
			captureWidth = cam.pixelWidth;
			captureHeight = cam.pixelHeight;

			imageWidth = this.captureWidth;
			imageHeight = this.captureHeight;

			Vector2 resizeRatio = new Vector2((float)imageWidth, (float)imageHeight);
			Rect regionToReadFrom = new Rect(captureX, captureY, captureWidth, captureHeight);
			destinationTexture.ReadPixels(regionToReadFrom, xPosToWriteTo, yPosToWriteTo, updateMipMapsAutomatically);

			// The same texture instance is reused on every call.
			callback(destinationTexture);
		}

		public void StartRecording(System.Action<Texture2D> callback)
		{
			DLogger.Log("Queueing next draw frame for a screenshot.",ProcessTag.RECORDING);

			this.callback = callback;
			this.IsPerformingScreenGrab = true;
		}

		public void StopRecording()
		{
			DLogger.Log("Stopped recording.", ProcessTag.RECORDING);
			IsPerformingScreenGrab = false;

		}
	}
}
