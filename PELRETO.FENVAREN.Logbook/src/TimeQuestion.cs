/*
 * Question subtype with no added state; construction is internal and delegates the field sets,
 * with grid fields optional, to the base.
 */
using PELRETO.FENVAREN.Logbook.Data;
using System;

namespace PELRETO.FENVAREN.Logbook
{
	[Serializable]
	public sealed class TimeQuestion : Question
	{
		internal TimeQuestion( TemplateRevisionQuestion fields, Data.Question sharedFields, GridDimension parentGridFields = null ) : base ( fields, sharedFields, parentGridFields ) { }
	}
}
