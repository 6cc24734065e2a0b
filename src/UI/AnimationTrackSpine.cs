/*
 * Adapts a Spine TrackEntry. Its Complete event finishes the track with true and its Interrupt
 * event finishes it with false, after which both handlers are removed. An entry that is already
 * complete when wrapped finishes immediately.
 */
using Spine;

namespace Archmage.UI
{
    public class AnimationTrackSpine : AnimationTrack
    {
        TrackEntry trackEntry;

        public AnimationTrackSpine(TrackEntry trackEntry)
        {
            this.trackEntry = trackEntry;

            trackEntry.Interrupt += TrackEntryOnCancel;
            trackEntry.Complete += TrackEntryOnComplete;

            // This covers an entry whose Complete event has already fired, which the handlers just
            // attached would not see.
            if (trackEntry.IsComplete)
            {
                OnComplete();
            }
        }

        protected override void DisposeInternal()
        {
            trackEntry.Interrupt -= TrackEntryOnCancel;
            trackEntry.Complete -= TrackEntryOnComplete;
        }

        void TrackEntryOnComplete(TrackEntry trackEntry)
        {
            OnComplete();
        }

        void TrackEntryOnCancel(TrackEntry trackEntry)
        {
            OnCancel();
        }
    }
}
