/*
 * Records an enemy ability use and plays it out in two phases. Dispatch shows a yellow name banner
 * through the ability owner's context, starts the ability's cooldown and raises the ability event;
 * DispatchUX raises the UX event and then plays the caster's animation.
 */
using System;
using System.Threading.Tasks;
using Archmage.Combat.UI;
using Archmage.DataStructure;
using Archmage.UI;
using Defiance;

namespace Archmage.Combat
{
    public class AbilityPerformed : BattleRecord
    {
        public EnemyAbility ability;
        public BattleObject caster;

        public override async Task Dispatch()
        {
	        string abilityName = $"<color=yellow>{ability.name}</color>";
	        await ability.GetOwnerContext().RecordAndDispatch(new CombatBannerRecord(abilityName, 0));
	        
	        // A template cooldown of zero or less leaves turnsOnCooldown as it was; a cooldown of
	        // 2 sets it to 2.
	        if (ability.template.cooldown > 0)
	        {
		        ability.turnsOnCooldown = ability.template.cooldown;
	        }
	        
	        await EventAbility.Dispatch(ability, caster, target);
        }

        public override async Task DispatchUX()
        {
            await EventAbilityUX.Dispatch(ability, caster, target);
            
            
            GraphicBattleObject graphicBattleObject = GraphicBattleObjectManager.GetGraphicBattleObject(caster);

            string animationName = ability.template.GetAnimationName();
            if (!animationName.IsEmpty())
            {
	            graphicBattleObject.PlayAnimation(animationName);
	            await 0.5f.AwaitTimescaledSeconds();
            }

            
        }

        public override bool IsOfType(Type type)
        {
	        return type == typeof(AbilityPerformed);
        }
    }
}
