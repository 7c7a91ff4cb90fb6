/*
 * Entry that pairs a TemperatureQuestion with a plain Answer; only Question is narrowed, so Answer
 * keeps the base Entry's type.
 */
using System;

namespace PELRETO.FENVAREN.Logbook
{
	[Serializable]
	public sealed class TemperatureEntry : Entry
	{
		internal TemperatureEntry ( TemperatureQuestion question, Answer answer ) : base ( question, answer ) { }

		public new TemperatureQuestion Question { get { return ( TemperatureQuestion ) base.Question; } }
	}
}
