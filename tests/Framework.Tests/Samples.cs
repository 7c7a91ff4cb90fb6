/*
 * Defines the test types that the serialization tests send through the framework's formatters: an
 * ISerializable record class and struct, a string list compared by content, and an entity with
 * change notification and cloning. Mappings.Register links three short prefixes to assemblies so
 * that formatters can write prefixed type names, and the tests call it before serializing.
 * Mappings.Transaction builds transactions at a fixed UTC hour that differ only in ID and minute.
 * All xUnit tests in the assembly run one at a time because of the assembly attribute below.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using GALRALIX.Data.ChangeTracking;
using GALRALIX.LordaLin.SingleMalt.Lifetime;
using GALRALIX.LordaLin.SingleMalt.Serialization;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Framework.Tests
{
	/// <summary>A wire record as the data folders write them: ISerializable, read back through the extensions.</summary>
	[Serializable]
	public sealed class Sample : IEquatable<Sample>, ISerializable
	{
		/// <summary>
		/// Both callers use this constructor: code that builds a Sample directly, and the private
		/// deserialization constructor.
		/// </summary>
		public Sample(int id, string text, DateTime whenUtc, int? count)
		{
			ID = id; Text = text; WhenUtc = whenUtc; Count = count;
		}

		/// <summary>
		/// Reads the same four keys that GetObjectData writes, so a key renamed on one side must be
		/// renamed on the other or the read fails.
		/// </summary>
		private Sample(SerializationInfo info, StreamingContext context)
			: this(info.GetInt32("ID"), info.GetString("Text"), info.GetDateTimeUtc("WhenUtc"), info.GetNullableInt32("Count"))
		{
		}

		public int ID { get; }
		public string Text { get; }
		public DateTime WhenUtc { get; }
		public int? Count { get; }

		/// <summary>
		/// Count is written even when it is null, and the reader takes it back through
		/// GetNullableInt32.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("ID", ID);
			info.AddValue("Text", Text);
			info.AddValue("WhenUtc", WhenUtc);
			info.AddValue("Count", Count);
		}

		/// <summary>
		/// Every field is compared, so a round-tripped copy equals its original. DateTime ==
		/// compares ticks only, so a WhenUtc that came back with another Kind would still match.
		/// </summary>
		public bool Equals(Sample other) => other != null && other.ID == ID && other.Text == Text && other.WhenUtc == WhenUtc && other.Count == Count;
		public override bool Equals(object obj) => Equals(obj as Sample);
		/// <summary>
		/// Hashing by ID alone stays consistent with Equals, because equal samples always share an
		/// ID.
		/// </summary>
		public override int GetHashCode() => ID;
	}

	/// <summary>An identifier struct as the data folders write them.</summary>
	[Serializable]
	public struct SampleID : ISerializable
	{
		public SampleID(int id) { ID = id; }
		/// <summary>
		/// Reads the single "ID" key that GetObjectData below writes.
		/// </summary>
		private SampleID(SerializationInfo info, StreamingContext context) : this(info.GetInt32("ID")) { }
		public int ID { get; }
		public void GetObjectData(SerializationInfo info, StreamingContext context) => info.AddValue("ID", ID);
	}

	/// <summary>A child list that compares by content, as the entities' child lists do.</summary>
	public sealed class Parts : List<string>
	{
		/// <summary>
		/// Two lists are equal only with the same strings in the same order. Hashing by Count is
		/// consistent with this, because equal lists have equal lengths. ToString of ["a", "b"]
		/// gives "a, b".
		/// </summary>
		public override bool Equals(object obj) => obj is Parts other && this.SequenceEqual(other);
		public override int GetHashCode() => Count;
		public override string ToString() => string.Join(", ", this);
	}

	/// <summary>An entity with tracked fields and a child list, identified by its ID.</summary>
	public sealed class Item : IEquatable<Item>, ICloneable, INotifyPropertyChanged
	{
		/// <summary>
		/// This backing field lets the Name setter raise PropertyChanged, and it lets Clone copy
		/// the name without raising it.
		/// </summary>
		private string _name;

		public Item(int id, string name) { ID = id; _name = name; }

		/// <summary>
		/// ID is marked NonTracked, and it is also the only field used by Equals and GetHashCode.
		/// </summary>
		[NonTracked]
		public int ID { get; }

		/// <summary>
		/// DisplayName gives Name the label "Title", which differs from the property name.
		/// </summary>
		[DisplayName("Title")]
		public string Name
		{
			get => _name;
			// The event is raised on every set, even when the value does not change.
			set { _name = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Name")); }
		}

		/// <summary>
		/// Each instance creates its own list, and the property has no setter, so Clone must copy
		/// the contents instead of the reference.
		/// </summary>
		public Parts Parts { get; } = new Parts();

		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Identity is the ID only: two items with the same ID but different names or parts are
		/// equal.
		/// </summary>
		public bool Equals(Item other) => other != null && other.ID == ID;
		public override bool Equals(object obj) => Equals(obj as Item);
		public override int GetHashCode() => ID;

		/// <summary>
		/// The copy gets its own Parts list holding the same strings, so changing one list leaves
		/// the other alone. PropertyChanged subscribers are not carried over to the copy.
		/// </summary>
		public object Clone()
		{
			var clone = new Item(ID, _name);
			clone.Parts.AddRange(Parts);
			return clone;
		}
	}

	public static class Mappings
	{
		/// <summary>The registrations the app makes at login, with this assembly standing in for the data folders.</summary>
		public static void Register()
		{
			// The prefixes "ChangeTracking", "Common" and "Tests" are what the formatters write,
			// as in "ChangeTracking:Snapshot`1 Tests:Sample".
			GALRALIX.LordaLin.SingleMalt.Persistence.RemotingManager.RegisterTypeMapping("ChangeTracking", typeof(FieldChange).Assembly);
			GALRALIX.LordaLin.SingleMalt.Persistence.RemotingManager.RegisterTypeMapping("Common", typeof(ReplacementIdentifier<>).Assembly);
			GALRALIX.LordaLin.SingleMalt.Persistence.RemotingManager.RegisterTypeMapping("Tests", typeof(Sample).Assembly);
		}

		/// <summary>
		/// Only the ID and the minute vary: Transaction(4, 0) and Transaction(9, 5) share the date,
		/// hour and person fields.
		/// </summary>
		public static Transaction Transaction(long id, int minute) =>
			GALRALIX.Data.ChangeTracking.Transaction.Create(id, new DateTime(2012, 5, 1, 10, minute, 0, DateTimeKind.Utc), 7, "Ann", "Lee");
	}
}
