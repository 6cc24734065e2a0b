// Stand-in for the Unity engine: the small modules the game names (Audio, Video, Playables, Rendering,
// post-processing, Analytics). Value holders and no-ops.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		private readonly Dictionary<string, float> values = new();

		/// <summary>
		/// Always returns true and stores the value, unlike Unity, which returns false when no
		/// exposed parameter has that name.
		/// </summary>
		public bool SetFloat(string name, float value)
		{
			values[name] = value;
			return true;
		}

	}
}

namespace UnityEngine.Video
{
	public sealed class VideoClip : Object
	{
		public uint width { get; set; }
		public uint height { get; set; }
	}

	public sealed class VideoPlayer : Behaviour
	{
		public VideoClip clip { get; set; }
	}
}

namespace UnityEngine.Playables
{
	public class PlayableDirector : Behaviour
	{
		public double time { get; set; }
		public double duration { get; set; }
		public void Play() { }
		public void Pause() { }
		public void Stop() { }
		public void Evaluate() { }
	}
}

namespace UnityEngine.Rendering
{
	public struct ScriptableRenderContext { }

	public static class RenderPipelineManager
	{
		/// <summary>
		/// Handlers are dropped and the event never fires, unlike Unity, which raises it after each
		/// camera renders.
		/// </summary>
		public static event Action<ScriptableRenderContext, Camera> endCameraRendering { add { } remove { } }
	}

	public class VolumeComponent : ScriptableObject
	{
		public bool active { get; set; } = true;
	}

	public sealed class VolumeProfile : ScriptableObject
	{
		// The overrides the profile is given (a scene's volume holds them in its profile).
		public List<VolumeComponent> components = new();

		public bool TryGet<T>(out T component) where T : VolumeComponent
		{
			component = components.OfType<T>().FirstOrDefault();
			return component != null;
		}
	}

	public class Volume : MonoBehaviour
	{
		private VolumeProfile ownProfile;

		public VolumeProfile profile
		{
			get => ownProfile ??= ScriptableObject.CreateInstance<VolumeProfile>();
			set => ownProfile = value;
		}
	}
}

namespace UnityEngine.Rendering.PostProcessing
{
	public sealed class PostProcessProfile : ScriptableObject { }

	public sealed class PostProcessVolume : MonoBehaviour
	{
		public PostProcessProfile profile { get; set; }
	}
}

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok = 0, NotInitialized = 1, AnalyticsDisabled = 2 }

	public static class Analytics
	{
		public static bool enabled { get; set; }
	}

	public static class AnalyticsEvent
	{
		public static AnalyticsResult Custom(string customEventName, IDictionary<string, object> eventData = null) => AnalyticsResult.AnalyticsDisabled;
	}
}
