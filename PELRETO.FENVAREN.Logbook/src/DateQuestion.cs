/*
 * A date question created by Question.Construct. The constructor passes only the template, shared
 * and optional parent grid records to the base Question, which supplies every member it exposes.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using PELRETO.FENVAREN.Logbook.Data;

namespace PELRETO.FENVAREN.Logbook
{
	[Serializable]
	public sealed class DateQuestion : Question
	{
		[SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "dateFields", Justification = "FUTURE: Use the date question fields.")]
		internal DateQuestion(TemplateRevisionQuestion fields, Data.Question sharedFields, Data.DateQuestion dateFields, Data.GridDimension parentGridFields = null) :
			base(fields, sharedFields, parentGridFields)
		{
		}
	}
}
