/*
 * Base for one selectable option: subclasses set name in their constructor and implement Apply.
 */
namespace Archmage
{
    public abstract class SettingOption
    {
        protected string name;

        public virtual string GetName()
        {
            return name;
        }

        public abstract bool Apply();
    }
}
