/*
 * Gives the display name for a subject. A person with an id other than -1 is looked up by id for
 * their full name; a person with id -1, and every other category, uses the stored subjectName.
 */
using Archmage.UI.SubjectPanel;
using Archmage.NPCs;

namespace Archmage
{
    public static class UISubjectNoun
    {
        public static string GetSubjectName(this SubjectNoun subjectNoun)
        {
            if (subjectNoun.subjectCategory == SubjectCategory.Person)
            {
                if (subjectNoun.subjectId == -1)
                    return subjectNoun.subjectName;
                else
                    return Characters.GetCharacterById(subjectNoun.subjectId).FullName;
            }
            else
            {
                return subjectNoun.subjectName;
            }
        }
    }
}
