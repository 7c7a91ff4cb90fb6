/*
 * An Entry for a ChoiceQuestion whose answer stays a plain Answer, so only Question is narrowed,
 * by casting the base value.
 */
using System;

namespace PELRETO.FENVAREN.Logbook
{
    [Serializable]
    public sealed class ChoiceEntry : Entry
    {
        internal ChoiceEntry(ChoiceQuestion question, Answer answer)
            : base(question, answer)
        {

        }

        public new ChoiceQuestion Question
        {
            get
            {
                return (ChoiceQuestion)base.Question;
            }
        }
    }
}
