/*
 * Sealed Question subtype with no members of its own; its internal constructor forwards both field
 * sets and the optional grid fields to the base.
 */
using PELRETO.FENVAREN.Logbook.Data;
using System;

namespace PELRETO.FENVAREN.Logbook
{
	[Serializable]
	public sealed class InstructionQuestion : Question
	{
		internal InstructionQuestion(TemplateRevisionQuestion fields, Data.Question sharedFields, GridDimension parentGridFields = null) : base(fields, sharedFields, parentGridFields) {}
	}
}
