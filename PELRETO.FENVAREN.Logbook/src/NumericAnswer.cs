using System;
using System.Globalization;

namespace PELRETO.FENVAREN.Logbook
{
	/// <summary>
	/// Represents an answer entered in the context of its question.
	/// </summary>
	[Serializable]
	public sealed class NumericAnswer : Answer
	{
		internal NumericAnswer(global::PELRETO.FENVAREN.Logbook.Data.Answer fields)
			: base(fields)
		{}

		/// <summary>
		/// Gets or sets the value.
		/// </summary>
		/// <value>The value.</value>
		public double Value
		{
			get
			{
				double dblValue;

				// Unparseable or empty text reads as 0.
				if (!double.TryParse(Text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dblValue))
					dblValue = 0;
				
				return dblValue;
			}
			set
			{
				// Written invariantly so the stored text does not depend on the device locale.
				Text = value.ToString(CultureInfo.InvariantCulture);
			}
		}
	}
}
