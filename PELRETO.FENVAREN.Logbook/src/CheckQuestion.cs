/*
 * Marks a Question as a check question, adding nothing of its own beyond passing revision fields,
 * shared fields and an optional grid dimension to the base.
 */
using System;
using PELRETO.FENVAREN.Logbook.Data;

namespace PELRETO.FENVAREN.Logbook
{
    [Serializable]
    public sealed class CheckQuestion : Question
    {
        internal CheckQuestion(TemplateRevisionQuestion fields, Data.Question sharedFields, GridDimension parentGridFields = null)
            : base(fields, sharedFields, parentGridFields)
        {

        }
    }
}
