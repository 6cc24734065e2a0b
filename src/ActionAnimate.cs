using Defiance;
using DG.Tweening;
using UnityEngine;


namespace Archmage
{
	public class ActionAnimate:ISequence
	{
		enum AnimationType 
		{
			UnityAnimation,
			SpineAnimation,
			DOTween
		};

		AnimationType animationType;
		Animator anim;
		string animationName;
		float ticks;

		Sequence sequence;

		public bool Blocking {get;set;}
		public bool BlockingAllTimelines { get; set; }
		public bool HasStarted { get; set; }
		public (float, float) startTime { get; set; }
		public (float, float) completeTime { get; set; }
		public Timeline timeline { get; set; }


		/// <summary>
		/// Wraps a DOTween sequence as a timeline step. The step's length in seconds decides when
		/// it ends, not the tween itself.
		/// </summary>
		public ActionAnimate(Sequence sequence, bool _blocking = true,float? ticks = null)
		{
			//Assumed that default is the tween method.

			animationType = AnimationType.DOTween;

			this.sequence = sequence;

			Blocking = _blocking;

			// The sequence's own length, counting its start delay.
			var duration = sequence.Duration() + sequence.Delay();

			//If ticks is unassigned, set the sequence duration.
			if (ticks == 0)
			{
				this.ticks = 0;
				return;
			}

			if (!ticks.HasValue)
				this.ticks = duration;

			//Otherwise set ticks to default, and adjust the sequence's tween speed based on ticks remaining over sequence speed.
			if (ticks.HasValue)
			{
				this.ticks = ticks.Value;
				// Stretches or squeezes playback to fit the ticks. A 2 s sequence given 1 tick
				// plays at timeScale 2.
				float animationRatio = duration / this.ticks;
				sequence.timeScale = animationRatio;
			}
		}

		//Invokes the animation to occur
		public void Begin()
		{
			switch (animationType)
			{
				case AnimationType.UnityAnimation:
					if (!anim)
					{
						Blocking = false;

						//If animation isn't found, animation will end immediately once this method is called.
						return;
					}
					// The Unity animation path needs anim and animationName, which this
					// constructor does not set.
					anim.SetTrigger(animationName);
					break;
				case AnimationType.DOTween:
					sequence.Play();
					break;
			}

		}

		//Update method that monitors countdown if animation is if/for a ticks duration or returns a bool on if done playing.
		//Though countdown between animation and action should be controlled within sequence/timeline class, this exists to
		//countdown if animation has no true end.
		public void Execute()
		{
			// Counts down in scaled time, so pausing Time.timeScale holds the step.
			ticks -= Time.deltaTime;
		}

		public void End()
		{
			if (animationType == AnimationType.DOTween)
				sequence.Kill(true);

		}

		public bool IsDone()
		{
			//Return true if ticks run out.

			if (ticks <= 0)
			{
				return true;
			}

			//If animation destroyed.
			if ((animationType == AnimationType.UnityAnimation) && anim == null)
			{
				return true;
			}

			//Or return bool if animation is completed.
			return false;

		}

	}
}
