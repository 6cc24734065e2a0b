/*
 * Maps text to an EnemyAbilityTargetTypes value ignoring case, so "AnyEnemy" and "anyenemy" both
 * give anyEnemy.
 */
namespace Archmage.TypeConversion
{
    public class StringToAbilityTargetType : TypeConverter
    {
        public StringToAbilityTargetType()
        {
            typeIn = typeof(string);
            typeOut = typeof(EnemyAbilityTargetTypes);
        }

        /// <summary>
        /// Expects a non-null string, since ToLower is called on it directly.
        /// </summary>
        public override object Convert(object input)
        {
            string str = (string)input;
            str = str.ToLower();

            switch (str)
            {
                case "player":
                    return EnemyAbilityTargetTypes.player;
                case "companion":
                    return EnemyAbilityTargetTypes.companion;
                case "battleobject":
                    return EnemyAbilityTargetTypes.battleobject;
                case "ally":
                    return EnemyAbilityTargetTypes.ally;
                case "anyenemy":
                    return EnemyAbilityTargetTypes.anyEnemy;
                case "self":
                    return EnemyAbilityTargetTypes.self;
            }

            // Unrecognised text, including an empty string, throws NotImplementedException naming
            // the lowercased input instead of returning a default.
            throw new System.NotImplementedException("No EnemyAbilityTargetType found for " + str);
        }
    }
}
