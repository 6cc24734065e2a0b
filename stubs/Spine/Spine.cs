// Stand-in for the spine-unity runtime (Spine, Spine.Unity). Nothing is drawn or animated: skeleton data read from no
// file knows an animation by any name, of zero length, so a track entry is complete as soon as it is set.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
	public class ExposedList<T>
	{
		public T[] Items = new T[0];
		public int Count;

		public void Add(T item)
		{
			if (Count == Items.Length) System.Array.Resize(ref Items, Count * 2 + 1);
			Items[Count++] = item;
		}
	}

	public class Animation
	{
		public Animation(string name, float duration)
		{
			Name = name;
			Duration = duration;
		}

		public string Name { get; }

		public float Duration { get; set; }
	}

	public class SkeletonData
	{
		public ExposedList<Animation> Animations { get; } = new();

		public Animation FindAnimation(string animationName)
		{
			for (int i = 0; i < Animations.Count; i++)
			{
				if (Animations.Items[i].Name == animationName) return Animations.Items[i];
			}

			// spine-unity's FindAnimation returns null for a name it does not know; this stub adds
			// a new animation under that name and returns it.
			var animation = new Animation(animationName, 0f);
			Animations.Add(animation);
			return animation;
		}
	}

	public class Skeleton
	{
		public float A { get; set; } = 1f;
	}

	public delegate void TrackEntryDelegate(TrackEntry trackEntry);

	public class TrackEntry
	{
		internal TrackEntry(Animation animation, bool loop)
		{
			Animation = animation;
			Loop = loop;
		}

		public Animation Animation { get; }

		public bool Loop { get; }

		public float TimeScale { get; set; } = 1f;

		public float TrackTime { get; set; }

		// Zero-length animations have played through once by the time the entry is set.
		public bool IsComplete => true;

#pragma warning disable CS0067 // complete before anyone can subscribe: callers check IsComplete
		public event TrackEntryDelegate Complete;
#pragma warning restore CS0067

		public event TrackEntryDelegate Interrupt;

		internal void OnInterrupt() => Interrupt?.Invoke(this);
	}

	public class AnimationState
	{
		private readonly Dictionary<int, TrackEntry> tracks = new();

		public float TimeScale { get; set; } = 1f;

		// Replacing a track's entry interrupts the old one.
		public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
		{
			tracks.TryGetValue(trackIndex, out TrackEntry old);
			var entry = new TrackEntry(animation, loop);
			tracks[trackIndex] = entry;
			old?.OnInterrupt();
			return entry;
		}

		/// <summary>
		/// This stub ignores mixDuration, while spine-unity uses it as the new entry's mix
		/// duration.
		/// </summary>
		public TrackEntry SetEmptyAnimation(int trackIndex, float mixDuration) => SetAnimation(trackIndex, new Animation("<empty>", 0f), false);
	}
}

namespace Spine.Unity
{
	public class SkeletonDataAsset : ScriptableObject
	{
		private SkeletonData skeletonData;

		public SkeletonData GetSkeletonData(bool quiet) => skeletonData ??= new SkeletonData();
	}

	public class SkeletonRenderer : MonoBehaviour
	{
		public SkeletonDataAsset skeletonDataAsset;
		public string initialSkinName;

		public Skeleton skeleton { get; private set; } = new Skeleton();

		public virtual void Initialize(bool overwrite)
		{
			if (overwrite) skeleton = new Skeleton();
		}
	}

	public class SkeletonAnimation : SkeletonRenderer
	{
		public AnimationState state = new AnimationState();
		public bool loop;

		public AnimationState AnimationState => state;

		public override void Initialize(bool overwrite)
		{
			base.Initialize(overwrite);
			if (overwrite) state = new AnimationState();
		}
	}
}
