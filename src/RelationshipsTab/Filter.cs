/*
 * Base for the relationship list filters. Each filter carries a display name and an on/off flag,
 * and a disabled filter lets every character through, so subclasses only decide the enabled case.
 */
namespace Archmage.RelationshipsTab
{
    public abstract class Filter
    {
        public string name;
        public bool isEnabled;

        public void Enable()
        {
            isEnabled = true;
        }

        public void Disable()
        {
            isEnabled = false;
        }

        public bool IsCharacterAllowed(Character self, Character other)
        {
            if (!isEnabled)
            {
                return true;
            }

            return IsCharacterAllowedInternal(self, other);
        }

        protected abstract bool IsCharacterAllowedInternal(Character self, Character other);
    }
}
