/*
 * Question subtype with no members of its own; only this assembly can create it, and all three
 * field sets go straight to the base.
 */
using PELRETO.FENVAREN.Logbook.Data;
using System;

namespace PELRETO.FENVAREN.Logbook
{
	[Serializable]
	public sealed class NumericQuestion : Question
	{
		internal NumericQuestion ( TemplateRevisionQuestion fields, Data.Question sharedFields, GridDimension parentGridFields = null ): base ( fields, sharedFields, parentGridFields ) { }
	}
}
