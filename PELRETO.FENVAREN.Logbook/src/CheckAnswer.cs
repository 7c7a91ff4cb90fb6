/*
 * Shows a check-off answer as a bool: any non-empty Text reads as true, and setting true stores
 * bool.TrueString.
 */
using System;

namespace PELRETO.FENVAREN.Logbook
{
	[Serializable]
	public sealed class CheckAnswer : Answer
	{
		internal CheckAnswer(Data.Answer fields) :
			base(fields)
		{
		}

		public bool Value
		{
			get
			{
				return !string.IsNullOrEmpty(this.Text);
			}
			set
			{
				this.Text = value ? bool.TrueString : string.Empty;
			}
		}
	}
}
