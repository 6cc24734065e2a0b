/*
 * Answers only the details question about a history subject. Both the action path and the text
 * path use the shared prompt generator, with the subject name passed as both the lookup key and
 * the subject.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Archmage
{
    public class SubjectNounOptionsHistory : SubjectNounOptions
    {
        public SubjectNounOptionsHistory(string subjectName, int subjectId) : base(subjectName, subjectId)
        {
        }

        protected override DataType GetDataType()
        {
            return DataType.History;
        }

        protected override List<(Question, Action)> GetQuestionsAndResponses()
        {
            List<(Question, Action)> dictionary = new List<(Question, Action)>
            {
                (Question.Details, TellAboutHistory)
            };
            return dictionary;
        }

        protected override List<(Question, IEnumerable<string>)> GetQuestionsAndResponsesText()
        {
            List<(Question, IEnumerable<string>)> dictionary = new List<(Question, IEnumerable<string>)>
            {
                (Question.Details, TellAboutHistoryText())
            };
            return dictionary;
        }

        private IEnumerable<string> TellAboutHistoryText()
        {
            IEnumerable<string> answers = GeneratePromptResponseCandidatesText(DataType.History, Question.Details, subjectName, subjectName);
            // Each candidate goes through TransformAnswerToText with the subject name and a false
            // flag, so this path returns prepared strings rather than raw candidates.
            return answers.Select(x => TransformAnswerToText(x, subjectName, false));
        }

        private void TellAboutHistory()
        {
            GeneratePromptResponse(DataType.History, Question.Details, subjectName, subjectName);
        }
    }
}
