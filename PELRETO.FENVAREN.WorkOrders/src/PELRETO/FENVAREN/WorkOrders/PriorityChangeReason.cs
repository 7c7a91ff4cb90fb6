/*
 * Records a priority change as values that are read-only from outside this class: the new priority
 * ID, who made it, when and why, with the description looked up in Codes.Priorities on each read.
 */
using System;

namespace PELRETO.FENVAREN.WorkOrders
{
	[Serializable]
	public sealed class PriorityChangeReason
	{
		internal PriorityChangeReason(byte newPriorityID, string who, DateTime when, string reason)
		{
			NewPriorityID = newPriorityID;
			Who = who;
			When = when;
			Reason = reason;
		}

		public byte NewPriorityID { get; private set; }
		public string NewPriority_Desc { get { return Codes.Priorities[NewPriorityID]; } }
		public string Who { get; private set; }
		public DateTime When { get; private set; }
		public string Reason { get; private set; }
	}
}
