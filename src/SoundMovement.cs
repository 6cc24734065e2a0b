/*
 * Chooses footstep and boat sound triggers from the destination location, and wraps MasterAudio
 * play results for waiting: SoundAwaiter turns one sound's finished event into an awaitable task,
 * and SoundEffectQueue counts how many added sounds are still playing.
 */
using DarkTonic.MasterAudio;
using Defiance.SaveSystem;
using UnityEngine;
using System.Threading.Tasks;

namespace Archmage
{
    public class SoundMovement
    {
        public Location movingFrom;
        public Location movingTo;

        [Design]
        private string dirtWalkSound = "MovementDirt";

        [Design]
        private string snowWalkSound = "MovementSnow";

        [Design]
        private string bogWalkSound = "MovementBog";

        [Design]
        private string roadWalkSound = "MovementRoad";

        public virtual string GetSoundTrigger()
        {
            // With no destination the dirt sound is used.
            if ( movingTo == null )
            {
                return dirtWalkSound;
            }

            // Priority order: a road beats terrain, a mountain feature beats a bog base, and
            // anything else falls back to dirt.
            if ( movingTo.HasRoad )
            {
                return roadWalkSound;
            }

            if ( movingTo.features.Contains(EnvironmentFeatures.Mountain) )
            {
                return snowWalkSound;
            }

            if ( movingTo.baseEnvironment == BaseEnvironments.Bog )
            {
                return bogWalkSound;
            }

            return dirtWalkSound;
        }
    }

    public class SoundMovementBoat : SoundMovement
    {
        private Boat boat;

        public SoundMovementBoat(Boat boat)
        {
            this.boat = boat;
        }

        public override string GetSoundTrigger()
        {
            // A boat's own trigger replaces the terrain choice; without a boat the location rules
            // apply.
            if ( boat != null )
            {
                return boat.movementSoundTrigger;
            }

            return base.GetSoundTrigger();
        }
    }

    public class SoundAwaiter
    {
        private PlaySoundResult playSoundResult;
        private TaskCompletionSource<bool> soundTcs = new TaskCompletionSource<bool>();

        public SoundAwaiter(PlaySoundResult playSoundResult)
        {
            this.playSoundResult = playSoundResult;
            // The task completes when this variation reports it has finished; the handler
            // unsubscribes itself before setting the result.
            playSoundResult.ActingVariation.SoundFinished += OnSoundCompleted;
        }

        public async Task Await()
        {
            await soundTcs.Task;
        }

        public void Cancel(float fadeOutTime = 0.5f)
        {
            playSoundResult.ActingVariation.FadeOutNow(fadeOutTime);
        }

        private void OnSoundCompleted()
        {
            playSoundResult.ActingVariation.SoundFinished -= OnSoundCompleted;
            soundTcs.SetResult(true);
        }
    }

    public class SoundEffectQueue
    {
        public int activeSounds;

        public SoundEffectQueue()
        {
            activeSounds = 0;
        }

        public void AddSoundEffect(PlaySoundResult sound)
        {
            // A null result is logged and not counted.
            if ( sound == null )
            {
                Defiance.DLogger.Error(351, "SoundEffectQueue tried to add a null PlaySoundResult to the queue", new Defiance.ProcessTag[] { Defiance.ProcessTag.SOUND});
                return;
            }
            activeSounds++;
            // Each finished event lowers the count by one, so AreSoundsPlaying stays true while
            // any added sound has not yet reported finishing.
            sound.ActingVariation.SoundFinished += () => { activeSounds--; };
        }

        public bool AreSoundsPlaying()
        {
            return ( activeSounds > 0 );
        }
    }

}
