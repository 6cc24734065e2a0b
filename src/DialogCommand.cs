/*
 * Parses and runs a single dialog command made of a target, an operator and a number, such as
 * "$GOLD+50". Execute finds the operator, splits the text around it and parses the amount. If the
 * target is $GOLD, it adds or removes that much gold from the player's inventory and logs the
 * balance before and after.
 */
using UnityEngine;
using UnityEngine.UI;
using Defiance;

namespace Archmage
{
    public class DialogCommand
    {
        private string commandText;
        private Symbol symbol;
        private InputField field;

        public DialogCommand(string _commandText)
        {
            commandText = _commandText;
        }

        public void Execute()
        {
            LoggerEx.Log("Execute {0}", commandText);
            int symbIndex = -1, targetLocation = -1, num = 0;
            // Operators are checked in the order -, +, *, /, and each match overwrites the
            // previous one. The last-checked operator present therefore decides both the symbol
            // and the split point.
            symbIndex = commandText.IndexOf("-");
            if (symbIndex != -1)
            {
                symbol = Symbol.Minus;
                targetLocation = symbIndex;
            }
            symbIndex = commandText.IndexOf("+");
            if (symbIndex != -1)
            {
                symbol = Symbol.Plus;
                targetLocation = symbIndex;
            }
            symbIndex = commandText.IndexOf("*");
            if (symbIndex != -1)
            {
                symbol = Symbol.Multiply;
                targetLocation = symbIndex;
            }
            symbIndex = commandText.IndexOf("/");
            if (symbIndex != -1)
            {
                symbol = Symbol.Divide;
                targetLocation = symbIndex;
            }
            // "$GOLD+50" splits into the target "$GOLD" and the number 50.
            string target = commandText.Substring(0, targetLocation);
            num = utility.ParseIntSafely(commandText.Substring(targetLocation + 1));
            // The target is matched without regard to case.
            if(target.ToUpper() == "$GOLD")
            {
                field = InputField.Gold;
            }
            // field is an instance field, so once it is set to Gold it stays set for later Execute
            // calls on this object.
            if(field == InputField.Gold)
            {
                Player player = Game.Instance.player;
                LoggerEx.Log("Gold before {0}", player.inventory.Gold);
                if (symbol == Symbol.Minus)
                {
                    player.inventory.RemoveGold(num);
                }
                if (symbol == Symbol.Plus)
                {
                    player.inventory.AddGold(num);
                }
                LoggerEx.Log("Gold after {0}", player.inventory.Gold);
            }
        }
    }
}
