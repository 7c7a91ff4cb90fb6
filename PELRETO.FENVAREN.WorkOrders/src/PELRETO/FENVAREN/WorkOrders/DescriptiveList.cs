/*
 * A List that sorts, clones and compares by content: ToString prints one line per non-null item in
 * sorted order, Clone copies each item through its own Clone, and Equals compares sorted copies so
 * element order does not matter. GetHashCode XORs the count with each item hash, which is also
 * order-independent and so agrees with Equals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PELRETO.FENVAREN.WorkOrders
{
	[Serializable]
	internal sealed class DescriptiveList<T> : List<T>, IEquatable<DescriptiveList<T>>, ICloneable
		where T : IEquatable<T>, IComparable<T>, ICloneable
	{
		public DescriptiveList()
		{
		}

		public DescriptiveList(Int32 capacity)
			: base(capacity)
		{
		}

		public override String ToString()
		{
			var stringBuilder = new StringBuilder(400);

			// Sorts this list itself, so calling ToString reorders its elements.
			this.Sort();

			foreach (T item in this.Where(item => (item != null)))
				stringBuilder.AppendLine(item.ToString());

			return stringBuilder.ToString();
		}

		public DescriptiveList<T> Clone()
		{
			var other = new DescriptiveList<T>(this.Count);

			other.AddRange(this.Select(item => ((item == null) ? default(T) : (T) item.Clone())));

			return other;
		}

		Object ICloneable.Clone()
		{
			return this.Clone();
		}

		public override Int32 GetHashCode()
		{
			return this.Aggregate(this.Count, (current, item) => (current ^ item.GetHashCode()));
		}

		public override Boolean Equals(Object obj)
		{
			return this.Equals(obj as DescriptiveList<T>);
		}

		public Boolean Equals(DescriptiveList<T> other)
		{
			if (other == null)
				return false;

			if (other.Count != this.Count)
				return false;

			// Comparing sorted clones leaves both original lists in their order.
			var thisCopy = this.Clone();
			var otherCopy = other.Clone();

			thisCopy.Sort();
			otherCopy.Sort();

			for (Int32 i = 0; i < this.Count; ++i)
			{
				if (!Object.Equals(thisCopy[i], otherCopy[i]))
					return false;

				if (Object.ReferenceEquals(thisCopy[i], null) && Object.ReferenceEquals(otherCopy[i], null))
					continue;

				// Items that are Equal but print differently still make the lists unequal.
				if (thisCopy[i].ToString() != otherCopy[i].ToString())
					return false;
			}

			return true;
		}
	}
}
