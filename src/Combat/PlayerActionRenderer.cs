/*
 * Plays back a player action's recorded battle events in a fixed order. Resource use comes first,
 * then the cast sound and start notice, tagged visuals, damage in buckets and buffs. Events not
 * yet handled come last, then the completion notice and the combat log. Awaited calls act as
 * barriers, while Simultaneous calls left unawaited overlap with the steps after them.
 */
using System.Linq;
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class PlayerActionRenderer : BattleStrandRenderer
    {
        private Context firingContext;

        public PlayerActionRenderer(Context firingContext, Context eventContext) : base(eventContext)
        {
            this.firingContext = firingContext;
        }

        public override async Task Execute()
        {
            // Ties run before any playback so that each corpse spawn is handled together with its
            // death record.
            TieCorpseSpawningToSkeletonDeathEvents();

            await HandleEvents(OfType(usedAP));
            await HandleEvents(OfType(usedAra));

            // Not awaited, so the spell lookup and sound run alongside the steps that follow.
            PlayTemplateSFX();

            await PlayerActionStartedUX.Dispatch(firingContext, context.parentContext);

            await HandleEvents(WithTag("Starting Visuals"));

            // Unbucketed and Bucket 1 damage are started without waiting, so the primary-completed
            // event fires while they still play.
            HandleEvents(OfType(onDamaged), WithoutTags("Bucket 1", "Bucket 2"), Style.Simultaneous);
            HandleEvents(OfType(onDamaged), WithTag("Bucket 1"), Style.Simultaneous);
            await PlayerActionPrimaryCompletedUX.Dispatch(firingContext, context.parentContext);

            await HandleEvents(OfType(onDamaged), WithTag("Bucket 2"));

            HandleEvents(OfType(onBuffAdded), Style.Simultaneous);
            await HandleEvents(OfType(onBuffAdded), ToPlayer);

            // Unused spawn records are played before the general sweep of whatever is left unused.
            await HandleEvents ( OfType(onBattleObjectSpawned), ThatAreUnused() );
            
            await HandleEvents(ThatAreUnused());

            await PlayerActionCompletedUX.Dispatch(firingContext, context.parentContext);

            await CombatLog(firingContext);
        }

        private void TieCorpseSpawningToSkeletonDeathEvents()
        {
            // ToList collects the corpse spawns before the loop, so ties made inside it do not
            // change which records are visited.
            foreach (var record in records.OfType<SpawnBattleObjectRecord>().Where(x => x.battleObject.IsCorpse()).ToList())
            {
                // Only the first death at the same spot is tied; a corpse with no death record
                // there is left untied.
                var skeletonDied = records.OfType<BattleObjectDied>().Where(x => x.spot == record.spot).FirstOrDefault();
                skeletonDied?.Tie(record);
            }
        }

        protected async Task PlayTemplateSFX()
        {
            var spell = await firingContext.Get<ValueFunctionMySpell, Spell>();
            if (spell != null)
            {
                var sfx = spell.GetCastSFX();
                // An empty sound name means the spell has no cast sound, so nothing is played.
                if (sfx == "")
                {
                    return;
                }

                MasterAudioObjectController.PlaySoundDirect(sfx);
            }
        }
    }
}
