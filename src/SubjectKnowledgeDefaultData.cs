/*
 * Serializable container for the default list of subject nouns.
 */
using System;
using System.Collections.Generic;
using Archmage.UI;

namespace Archmage
{
    [Serializable]
    public class SubjectKnowledgeDefaultData
    {
        public List<UI.SubjectPanel.SubjectNoun> nouns;
    }
}
