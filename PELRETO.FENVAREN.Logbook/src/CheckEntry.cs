/*
 * Pairs a CheckQuestion with a CheckAnswer, both passed to the internal constructor, and exposes
 * them again through properties that cast the base Entry values to those types.
 */
using System;

namespace PELRETO.FENVAREN.Logbook
{
    [Serializable]
    public sealed class CheckEntry : Entry
    {
        internal CheckEntry(CheckQuestion question, CheckAnswer answer)
            : base(question, answer)
        {

        }

        public new CheckQuestion Question
        {
            get
            {
                return (CheckQuestion)base.Question;
            }
        }

        public new CheckAnswer Answer
        {
            get
            {
                return (CheckAnswer)base.Answer;
            }
        }
    }
}
