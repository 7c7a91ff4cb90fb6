/*
 * Pairs a NumericQuestion with a NumericAnswer and exposes the base Entry's Question and Answer
 * under those narrower types by casting.
 */
using System;

namespace PELRETO.FENVAREN.Logbook
{
	[Serializable]
	public sealed class NumericEntry : Entry
	{
		internal NumericEntry ( NumericQuestion question, NumericAnswer answer ): base ( question, answer ) { }

		public new NumericQuestion Question { get { return ( NumericQuestion ) base.Question; } }
		public new NumericAnswer Answer { get { return ( NumericAnswer ) base.Answer; } }
	}
}
