using System;
using System.Collections.Generic;
using System.Linq;
using GALRALIX.LordaLin.SingleMalt.Lifetime;

namespace PELRETO.FENVAREN.WorkOrders
{
	[Serializable]
	public sealed class Stakeholder : IStateful, IEquatable<Stakeholder>, IComparable<Stakeholder>, ICloneable
	{
		PELRETO.FENVAREN.WorkOrders.Data.Stakeholder _fields;

		Stakeholder(PELRETO.FENVAREN.WorkOrders.Data.Stakeholder fields)
		{
			_fields = fields;
		}

		public Stakeholder(string emailAddress) : this(new PELRETO.FENVAREN.WorkOrders.Data.Stakeholder(0, emailAddress)) { }

		IEnumerable<object> IStateful.State {
			get { yield return _fields; }
			set { throw new NotSupportedException(); }
		}

		public bool Equals(Stakeholder other)
		{
			// Equals and GetHashCode both ignore case ordinally, so equal stakeholders hash alike
			// in sets and dictionaries.
			return other != null && string.Equals(other.EmailAddress, EmailAddress, StringComparison.OrdinalIgnoreCase);
		}

		public override bool Equals(object obj)
		{
			return this.Equals(obj as Stakeholder);
		}

		public override int GetHashCode()
		{
			return StringComparer.OrdinalIgnoreCase.GetHashCode(EmailAddress);
		}

		public override string ToString()
		{
			return EmailAddress;
		}

		object ICloneable.Clone()
		{
			return new Stakeholder(_fields);
		}

		public int CompareTo(Stakeholder other)
		{
			// A null other returns int.MaxValue, placing null before every instance, as the
			// operators below do.
			return other == null ? int.MaxValue : string.Compare(this.EmailAddress, other.EmailAddress, StringComparison.OrdinalIgnoreCase);
		}

		public static bool operator ==(Stakeholder lhs, Stakeholder rhs)
		{
			// ReferenceEquals avoids recursing into this operator, so two nulls are equal and a
			// null left side never calls Equals.
			return object.ReferenceEquals(lhs, null) ? object.ReferenceEquals(rhs, null) : lhs.Equals(rhs);
		}

		public static bool operator !=(Stakeholder lhs, Stakeholder rhs)
		{
			return !(lhs == rhs);
		}

		public static bool operator <(Stakeholder lhs, Stakeholder rhs)
		{
			if (object.ReferenceEquals(rhs, null)) return false;
			if (object.ReferenceEquals(lhs, null)) return true;
			return string.Compare(lhs.EmailAddress, rhs.EmailAddress, StringComparison.OrdinalIgnoreCase) < 0;
		}

		public static bool operator >(Stakeholder lhs, Stakeholder rhs)
		{
			if (object.ReferenceEquals(lhs, null)) return false;
			if (object.ReferenceEquals(rhs, null)) return true;
			return string.Compare(lhs.EmailAddress, rhs.EmailAddress, StringComparison.OrdinalIgnoreCase) > 0;
		}

		public static bool operator <=(Stakeholder lhs, Stakeholder rhs)
		{
			if (object.ReferenceEquals(lhs, null)) return true;
			if (object.ReferenceEquals(rhs, null)) return false;
			return string.Compare(lhs.EmailAddress, rhs.EmailAddress, StringComparison.OrdinalIgnoreCase) <= 0;
		}

		public static bool operator >=(Stakeholder lhs, Stakeholder rhs)
		{
			if (object.ReferenceEquals(rhs, null)) return true;
			if (object.ReferenceEquals(lhs, null)) return false;
			return string.Compare(lhs.EmailAddress, rhs.EmailAddress, StringComparison.OrdinalIgnoreCase) >= 0;
		}

		/// <summary>
		/// Setting the address changes equality and the hash code, so an instance should not be
		/// changed while it is held in a hashed collection.
		/// </summary>
		public string EmailAddress { get { return _fields.EmailAddress; } set { _fields.EmailAddress = value; } }

		/// <summary>
		/// The filter is lazy: validation runs only when the result is enumerated, and a null
		/// address throws ArgumentNullException at that point.
		/// </summary>
		public static IEnumerable<Stakeholder> ValidateEmails(ICollection<Stakeholder> emails)
		{
			// We want to return a filtered list containing the emails that fail validation
			return emails.Where(e => !IsValidEmail(e.EmailAddress));
		}

		static bool IsValidEmail(string emailAddress)
		{
			if (emailAddress == null) throw new ArgumentNullException("emailAddress");

			var atPos = emailAddress.IndexOf('@');
			// dotPos is the first dot, so a dot before the @ passes the dot check; the last-dot
			// test below is what requires a dot after the @.
			var dotPos = emailAddress.IndexOf('.');

			// Consider email addresses malformed if contains a @ at the wrong location
			if (atPos <= 0 || atPos >= emailAddress.Length - 1) return false;

			// Consider email addresses malformed if dot is missing or in invalid location
			if (dotPos <= 0 || dotPos >= emailAddress.Length - 1) return false;

			// Consider email addresses malformed if @ appears too soon before the last dot
			if (atPos >= emailAddress.LastIndexOf('.') - 1) return false;

			// Consider email addresses malformed if there is more than one @ symbol
			if (atPos != emailAddress.LastIndexOf('@')) return false;

			return true;
		}
	}
}
