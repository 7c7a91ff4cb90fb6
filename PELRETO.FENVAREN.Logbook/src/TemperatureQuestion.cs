/*
 * Question subtype with no added members; its internal constructor passes every field set to the
 * base, with grid fields defaulting to null.
 */
using PELRETO.FENVAREN.Logbook.Data;
using System;

namespace PELRETO.FENVAREN.Logbook
{
	[Serializable]
	public sealed class TemperatureQuestion : Question
	{
		internal TemperatureQuestion ( TemplateRevisionQuestion fields, Data.Question sharedFields, GridDimension parentGridFields = null ): base ( fields, sharedFields, parentGridFields ) { }
	}
}
