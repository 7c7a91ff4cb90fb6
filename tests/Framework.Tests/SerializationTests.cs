/*
 * Round-trips object graphs through the JSON and XML formatters from FormatterBase.Create. The
 * tests check the type names written (mapped prefixes or full CLR names), the date form, and that
 * typed objects come back with their values. Other tests check that registering again adds no
 * mapping, that unmapped types and malformed replies throw, and that an empty array reads as an
 * empty list. The constructor registers the mappings before each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using GALRALIX.Data.ChangeTracking;
using GALRALIX.LordaLin.SingleMalt.Lifetime;
using GALRALIX.LordaLin.SingleMalt.Persistence;
using GALRALIX.LordaLin.SingleMalt.Serialization;
using Xunit;

namespace Framework.Tests
{
	public class SerializationTests
	{
		/// <summary>
		/// xUnit builds a new instance for every test, so this runs before each one. That works
		/// only because registering again keeps the mapping count, as
		/// RegisteringAMappingAgainKeepsTheCount checks.
		/// </summary>
		public SerializationTests()
		{
			Mappings.Register();
		}

		/// <summary>
		/// The text holds quotes, a backslash, a newline and non-ASCII characters to test escaping.
		/// The time carries 250 milliseconds, and Count is null.
		/// </summary>
		private static readonly Sample Sample = new Sample(12, "Pipe \"A\\B\"\n1/2 ∅ Ü", new DateTime(2012, 5, 1, 10, 30, 15, 250, DateTimeKind.Utc), null);

		[Theory]
		[InlineData(true, "\"__type\": \"ChangeTracking:Snapshot`1 Tests:Sample\"")]
		[InlineData(false, "\"__type\": \"GALRALIX.Data.ChangeTracking.Snapshot`1[[Framework.Tests.Sample, Framework.Tests")]
		public void JsonRoundTripKeepsTypedObjects(bool useTypeMapping, string typeText)
		{
			// With mapping on, the expected type text uses the short prefixes; with mapping off,
			// it uses the full assembly-qualified generic name.
			var formatter = FormatterBase.Create(SerializationFormat.Json, useTypeMapping);
			// The graph mixes an untyped dictionary, a generic snapshot, a generic identifier, a
			// decimal array and a string holding a literal backslash-slash.
			var graph = new object[]
			{
				new Dictionary<string, object> { { "TotalCount", 3 } },
				Snapshot.Create(Mappings.Transaction(4, 0), Transaction.Never, Sample),
				new ReplacementIdentifier<Sample>(2147483646, 17),
				new[] { 1.5m, 2m },
				"Shelf A\\/B",
			};
			var stream = new MemoryStream();

			formatter.Serialize(stream, graph);
			var text = Encoding.UTF8.GetString(stream.ToArray());
			// Serialize leaves the stream at its end, so it must be rewound before reading.
			// ToArray above ignores the position.
			stream.Position = 0;
			var result = formatter.Deserialize<IList<object>>(stream);

			Assert.Contains(typeText, text);
			// Dates are written as \/Date(milliseconds)\/. The value ends in 250, which is the
			// Sample's millisecond part, so this date is Sample.WhenUtc and not the transaction's,
			// which falls on a whole minute.
			Assert.Contains("\\/Date(1335868215250)\\/", text);
			Assert.Equal(3, ((Dictionary<string, object>)result[0])["TotalCount"]);
			var snapshot = (Snapshot<Sample>)result[1];
			Assert.Equal(Sample, snapshot.Entity);
			Assert.Equal(Mappings.Transaction(4, 0).WhenUtc, snapshot.CreatedTransaction.WhenUtc);
			// The retired transaction must come back as Transaction.Never under ==, not merely as
			// an equal-looking value.
			Assert.True(snapshot.RetiredTransaction == Transaction.Never);
			var replacement = (ReplacementIdentifier<Sample>)result[2];
			// 2147483646 is one below int.MaxValue, so the offline ID must survive without
			// overflow or rounding.
			Assert.Equal((2147483646, 17), (replacement.OfflineID, replacement.OnlineID));
			// The decimal array comes back as object[]: 1.5m stays a decimal, while the whole
			// value 2m is expected back as the int 2.
			Assert.Equal(new object[] { 1.5m, 2 }, (object[])result[3]);
			// The literal backslash-slash must not be confused with the \/ escape used around
			// dates.
			Assert.Equal("Shelf A\\/B", result[4]);
		}

		[Fact]
		public void XmlRoundTripKeepsTypedObjects()
		{
			// No mapping flag is passed here, yet the assertion below expects the mapped
			// "ChangeTracking:" prefix.
			var formatter = FormatterBase.Create(SerializationFormat.Xml);
			var transaction = Mappings.Transaction(9, 5);

			var text = formatter.Serialize(new object[] { transaction, 5, "x" });
			var result = formatter.Deserialize<IList<object>>(text);

			Assert.StartsWith("<list><ChangeTracking:Transaction ", text);
			var read = (Transaction)result[0];
			Assert.Equal((9L, transaction.WhenUtc, "Ann"), (read.TransactionID, read.WhenUtc, read.WhoFirstName));
			// The int and the string after the transaction keep their types and order.
			Assert.Equal(new object[] { 5, "x" }, result.Skip(1));
		}

		[Fact]
		public void RegisteringAMappingAgainKeepsTheCount()
		{
			var count = RemotingManager.TypeMappingCount();
			Mappings.Register();
			Assert.Equal(count, RemotingManager.TypeMappingCount());
		}

		[Fact]
		public void TypesOutsideTheMappedAssembliesAreRejected()
		{
			var formatter = FormatterBase.Create(SerializationFormat.Json, true);

			// System.Version lies outside every mapped assembly, so writing it throws. On reading,
			// both an unknown prefix ("Nowhere") and an unknown type under a known prefix
			// ("Tests:Nothing") throw.
			Assert.Throws<InvalidOperationException>(() => formatter.Serialize(new Version(1, 2)));
			Assert.Throws<InvalidOperationException>(() => formatter.Deserialize("{\"__type\": \"Nowhere:Sample\"}"));
			Assert.Throws<InvalidOperationException>(() => formatter.Deserialize("{\"__type\": \"Tests:Nothing\"}"));
		}

		[Theory]
		[InlineData(" ", typeof(ArgumentOutOfRangeException))]
		[InlineData("[{\"TotalCount\": 1}", typeof(System.Text.Json.JsonException))]
		[InlineData("{\"__type\": \"Tests\"}", typeof(FormatException))]
		public void BlankOrMalformedRepliesAreRejected(string reply, Type exceptionType)
		{
			var formatter = FormatterBase.Create(SerializationFormat.Json, true);
			// Record.Exception returns null when nothing is thrown, which makes IsAssignableFrom
			// fail. Subclasses of the expected type pass. A blank reply gives
			// ArgumentOutOfRangeException, an unclosed array gives JsonException, and a type name
			// without a colon gives FormatException.
			Assert.IsAssignableFrom(exceptionType, Record.Exception(() => formatter.Deserialize<IList<object>>(reply)));
		}

		[Fact]
		public void AnEmptyReplyIsAnEmptyList()
		{
			var formatter = FormatterBase.Create(SerializationFormat.Json, true);
			// "[]" must read as an empty list, not as null or an error.
			Assert.Empty(formatter.Deserialize<IList<object>>("[]"));
		}
	}
}
