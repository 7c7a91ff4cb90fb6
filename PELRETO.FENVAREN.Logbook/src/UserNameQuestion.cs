/*
 * Question subtype with no members of its own; its internal constructor forwards the revision,
 * shared and optional grid fields to the base.
 */
using PELRETO.FENVAREN.Logbook.Data;
using System;

namespace PELRETO.FENVAREN.Logbook
{
	[Serializable]
	public sealed class UserNameQuestion : Question
	{
		internal UserNameQuestion ( TemplateRevisionQuestion fields, Data.Question sharedFields, GridDimension parentGridFields = null ): base ( fields, sharedFields, parentGridFields ) { }
	}
}
