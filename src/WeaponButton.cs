/*
 * Player action button for the current weapon, falling back to a fists weapon created once on
 * demand when the player holds none. Awake applies the starting weapon and subscribes to weapon
 * changes and battle start. Once a battle starts, the button follows the player's action points
 * and is enabled only when they cover the weapon's cost. SetWeapon disposes the triggers of the
 * old context and sets the button up from the weapon template's cast button data, and
 * RemoveHookups drops these subscriptions.
 */
using Archmage.Combat;
using Archmage.DataStructure;
using Archmage.UI;
using UnityEngine;

namespace Archmage;

public class WeaponButton : UIButton
{
    private Sprite defaultIcon;
    private Weapon weapon;
    private Weapon fists;

    public override string Prefab => "UI/Buttons/WeaponButton";

    private void Awake()
    {
        uiTag = UIElementTag.PlayerAction;
        // The prefab's starting sprite is kept so the button can fall back to it when there is no
        // weapon or no button data.
        defaultIcon = image.sprite;

        var player = Game.Instance.player;
        var startingWeapon = player.CurrentWeapon;

        SetWeapon(startingWeapon);
        
        player.OnChangeWeapon += SetWeapon;
        SceneCombat.instance.BattleStarted += SetupBattleListeners;
    }

    private Weapon GetFists()
    {
        if (fists == null)
        {
            // Created once and cached, so switching back to no weapon reuses the same fists
            // object.
            fists = Weapon.CreateWeaponByGuid("Fists", Game.Instance.player.GetOwnerContext());
        }

        return fists;
    }

    private void SetupBattleListeners()
    {
        SceneCombat.battle.Player.OnAPChanged += UpdateInteractability;
    }

    public void UpdateInteractability(PayloadNumberData payload)
    {
        if (!Game.IsInCombat)
        {
            return;
        }

        // Example: 3 AP against a weapon cost of 4 disables the button, while 4 AP or more enables
        // it.
        if (SceneCombat.battle.Player.ap >= weapon.APCost)
        {
            EnableLocally();
        }
        else
        {
            DisableLocally();
        }
    }

    protected override void SetupInternal()
    {
        // Without button data, the icon and tooltip are reset and no triggers are added.
        if (evaluateValue == null)
        {
            image.sprite = defaultIcon;
            evaluateValueTooltip = null;
            return;
        }
        
        var buttonData = evaluateValue.Get<UIButtonData>(context);

        image.sprite = SpriteCache.GetIcon(buttonData.image);

        // Triggers are attached to the current context, which is what SetWeapon disposes before
        // the next setup.
        foreach (var triggerGuid in buttonData.triggerGuids)
        {
            TriggerManager.AddTriggerTo(triggerGuid, context);
        }

        evaluateValueTooltip = buttonData.tooltipEvaluate;
    }

    protected override void UpdateVisualDisplayInternal()
    {
        if (weapon == null)
        {
            image.sprite = defaultIcon;
            return;
        }

        image.sprite = SpriteCache.GetIcon(weapon.GetIcon());
    }

    public void SetWeapon(Weapon setWeapon)
    {
        weapon = setWeapon ?? GetFists();

        // Triggers from the previous setup are disposed first, keyed by the context still held
        // from it, so they do not pile up across weapon changes.
        TriggerManager.Dispose(context);

        if (weapon?.weaponTemplate != null)
        {
            Setup(weapon.weaponTemplate.castButton, weapon.GetOwnerContext());
        }
        else
        {
            var playerContext = Game.Instance.player.GetOwnerContext();
            Setup(null, playerContext);
        }
    }

    protected override void RemoveHookups()
    {
        base.RemoveHookups();

        var player = Game.Instance.player;

        if (player != null)
        {
            player.OnChangeWeapon -= SetWeapon;
        }

        if (SceneCombat.instance != null)
        {
            SceneCombat.instance.BattleStarted -= SetupBattleListeners;
        }

        if (SceneCombat.battle != null)
        {
            SceneCombat.battle.Player.OnAPChanged -= UpdateInteractability;
        }
    }

    /// <summary>
    /// A click is always reported as handled, but the Clicked event fires only when there is a
    /// weapon.
    /// </summary>
    public override bool OnClickedLeft()
    {
        if (weapon != null)
        {
            Clicked.Dispatch(this);
        }

        return true;
    }

    public override string GetTooltip()
    {
        return null;
    }
}
