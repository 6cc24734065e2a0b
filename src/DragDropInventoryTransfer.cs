/*
 * Moves items between two inventory slots after a drag and drop. When the move isn't free, it runs
 * a stealth theft sequence. The sequence is a confirm dialog, then a skill-check roll, then an
 * event card, and closing the card either completes the transfer or applies the consequences of a
 * failed theft. The slots, item and amount are kept in fields because each stage runs later as a
 * callback.
 */
using Defiance;
using UnityEngine;

namespace Archmage
{
    public class DragDropInventoryTransfer
    {
        private Inventory targetInventory;

        //cache references for steal retry
        private InventorySlot previousSlot, targetSlot;
        private Item item;

        public int cacheTransferAmount;
        private int stealDC;


        /// <summary>
        /// The slots and the item are cached before the null check, so the steal callbacks can read
        /// them later.
        /// </summary>
        public void DoTransfer(InventorySlot previousSlot, InventorySlot targetSlot, int? amount = null)
        {
            this.previousSlot = previousSlot;
            this.targetSlot = targetSlot;

            item = previousSlot.ItemStack.FirstItem;

            if (targetSlot == null) return;
            
            targetInventory = targetSlot.inventory;
            
            // A locked target stops the drop outright. As a result, CanTransferFreely can only
            // return false for a locked source.
            if (targetSlot.inventory.locked) return;

            var maxAmountTransferred = previousSlot.ItemStack.Count;
            var maxAmountThatCanBeAdded = targetSlot.AmountOfItemThatCanBeAdded(item);

            // The default amount is the smaller of the stack size and what the target accepts: a
            // stack of 10 into a slot that takes 4 moves 4. An explicit amount is used as given.
            if (maxAmountThatCanBeAdded < maxAmountTransferred) maxAmountTransferred = maxAmountThatCanBeAdded;

            var itemAmountToTransfer = amount ?? maxAmountTransferred;

            var canTransfer = CanTransferFreely(previousSlot, targetSlot);

            // Opens the amount slider only when more than one item would move and the key is held.
            // The slider callback then runs the same transfer.
            if (itemAmountToTransfer > 1 && Input.GetKey(Keys.ShowTransferAmount))
            {
                Messenger<string, float, System.Action<float>>.Broadcast(Events.StartSliderTransfer,
                    item.location,
                    maxAmountTransferred,
                    (float transferAmt) => ItemTransfer(transferAmt, canTransfer)
                );

            }
            else
            {
                ItemTransfer(itemAmountToTransfer, canTransfer);
            }
        }

        private bool CanTransferFreely(InventorySlot previousSlot, InventorySlot targetSlot)
        {
            var previousAllow = !previousSlot.inventory.locked;

            var targetAllow = !targetSlot.inventory.locked;

            return previousAllow && targetAllow;
        }

        public void ItemTransfer(float transferAmt, bool canTransfer)
        {
            if (canTransfer)
            {
                DoTransfer(transferAmt);
                GenerateTransferToNpcReaction();
            }
            else
            {
                HandleLockedInventory(transferAmt);
            }
        }

        /// <summary>
        /// The float amount is truncated for the steal sequence, so 2.7 becomes 2.
        /// </summary>
        private void HandleLockedInventory(float transferAmt)
        {
            cacheTransferAmount = (int) transferAmt;
            StealCheck();
        }

        private void DoTransfer(float transferAmt)
        {
            targetInventory.MoveSlotContentsToSlot(previousSlot, targetSlot, (int) transferAmt);
            
            Messenger<string>.Broadcast(Events.PlaySound, "ActionOpenBag");
        }

        /// <summary>
        /// Replies only for a locked target with an NPC present, and only on a d20 roll of 8 or
        /// more. A second d20 showing 1 replaces the reply with the angry line.
        /// </summary>
        private void GenerateTransferToNpcReaction()
        {
            if (!targetInventory.locked) return;

            if (Game.Instance.CurrentNPC == null) return;

            if (utility.d20() < 8) return;

            var reactString = utility.ChooseWeighted(
                "Thanks.",
                "Thanks for the gift.",
                "I'll use that later.",
                "Why did you do that?"
            );

            if (utility.d20() == 1)
                reactString =
                    "What?! Were you born in a barn?! You can't just throw your crap anywhere you want!  I'm not cleaning up after you!";

            SystemConversation.SetPrimaryConversationText(reactString, true);
        }

        static readonly string[] FailedTheftResponses = new string[]
        {
            "You {0}! How dare you!",
            "Hey {0}! What are you doing?!",
            "Thief! Thief! {0}'n thief!",
        };

        /// <summary>
        /// The difficulty grows with item value and amount: an item worth 100 gold gives 100/20 =
        /// 5, and taking 3 gives 10 + 5 * 3 = 25. The clamp adds at least 1 per item for cheap
        /// items.
        /// </summary>
        private void StealCheck()
        {
            var baseThievesDifficulty = 10;

            stealDC = baseThievesDifficulty +
                      (utility.Clamp(item.GetGoldValue() / 20, 1, 999) * cacheTransferAmount);

            Game.Dialog("Steal?", Stat.Stealth.ToString(), "Stealth Difficulty: " + stealDC, "Steal Items", "Cancel",
                Steal);
        }

        private void Steal(object payload)
        {
            EventCardManager.CardSkillCheck(Stat.Stealth, stealDC, StealRoll);
        }

        /// <summary>
        /// Adds the cover-of-darkness modifier only while the sun is down. The card carries the
        /// result as payload so StealFinal can read it when the card closes.
        /// </summary>
        private void StealRoll(int roll)
        {
            var coverOfDarknessModifier = 0;
            if (!Game.Instance.Now.IsSunUp())
                coverOfDarknessModifier = StatsModifier.CoverOfDarkness;

            var result = Game.Instance.player.SkillCheck(Stat.Stealth, stealDC, coverOfDarknessModifier, roll, false);
            var title = "Success!";
            if (result.Fail)
                title = "Fail";

            EventCardManager.QueueEventCard(new EventCardData(
                title: title,
                imageName: "stealth",
                description: "",
                eventCardAction: EventCardAction.None,
                skillCheckResult: true,
                resultRight: result.resultString,
                totalRight: result.total.ToString(),
                resultLeft: result.resultLabels,
                difficulty: result.DisplayDifficulty
            )
            {
                onClose = StealFinal,
                payload = result
            });
        }

	    /// <summary>
	    /// On success, the transfer is forced through with canTransfer true, bypassing the lock. On
	    /// failure, every person at the location records a witnessed theft at -400, the current NPC
	    /// shouts an insult, and the town logs a theft crime.
	    /// </summary>
	    private void StealFinal(object payload = null)
        {
            SkillTestResult result = (SkillTestResult) payload;

            if (result.Success)
            {
                ItemTransfer(cacheTransferAmount, true);
            }
            else
            {
                foreach (var person in Game.Instance.player.currentLocation.GetAllPeopleHere())
                {
                    person.Interact(MemoryType.SawTheft, "Witnessed theft", Game.Instance.player, -400f,
                        true, 0, item);
                }

                if (Game.Instance.CurrentNPC != null)
                    SystemConversation.SetPrimaryConversationText(
                        string.Format(utility.Choose(FailedTheftResponses), InsultEngine.Generate(Game.Instance.player)), true);

                Game.Instance.player.currentLocation.GetTownAtLocation().CommitCrime(Crime.Theft);
            }
        }
    }
}
