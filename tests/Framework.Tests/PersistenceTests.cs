/*
 * Tests persistence through an in-memory Store, registered as persister for SampleID and entity
 * factory for Sample. The tests cover loading sets and single entities, saving with echoed state,
 * and queued offline saves whose identifiers are rewritten before retry. They also cover offline
 * identifier numbering, telling connectivity failures from server errors, and PersistenceOptions.
 * The constructor registers the store for each test. Dispose shuts synchronization down, restores
 * synchronous saves and clears the persister so later tests start clean.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using GALRALIX.LordaLin.SingleMalt.Containment;
using GALRALIX.LordaLin.SingleMalt.Diagnostics;
using GALRALIX.LordaLin.SingleMalt.Lifetime;
using GALRALIX.LordaLin.SingleMalt.Persistence;
using Xunit;

namespace Framework.Tests
{
	public class PersistenceTests : IDisposable
	{
		/// <summary>Answers loads from a fixed store and saves by echoing the state, as a server would.</summary>
		private sealed class Store : IPersister<SampleID>, IEntityFactory<Sample>
		{
			/// <summary>
			/// Holds a copy of the identifier and state for each save that got through.
			/// </summary>
			public readonly List<(SampleID ID, object[] State)> Saves = new List<(SampleID, object[])>();
			/// <summary>
			/// When set, Save throws a WebException that wraps a refused socket connection.
			/// </summary>
			public bool Offline;

			public IEnumerable<object> Load(SampleID criteria, PersistenceOptions options)
			{
				// Reports a total of 2 whatever the filter; it is stored as long and read back
				// through Get<int>.
				options["TotalCount"] = 2L;
				// Keeps the non-Sample "noise" and Samples with ID >= criteria: ID 0 keeps both,
				// ID 2 keeps only "b".
				return new object[] { new Sample(1, "a", DateTime.UtcNow, 4), new Sample(2, "b", DateTime.UtcNow, null), "noise" }.Where(s => !(s is Sample x) || x.ID >= criteria.ID);
			}

			public IEnumerable<object> Save(SampleID identifier, ICollection<object> state, PersistenceOptions options)
			{
				if (Offline)
					throw new WebException("Connection refused", new HttpRequestException("Connection refused", new SocketException((int)SocketError.ConnectionRefused)));
				Saves.Add((identifier, state.ToArray()));
				// Echoes the state plus a new identifier of ID + 1000; for example, 7 becomes
				// 1007.
				return state.Append(new SampleID(identifier.ID + 1000)).ToArray();
			}

			public ICollection<Sample> ConstructAll(IEnumerable<object> data, PersistenceOptions options)
			{
				// Copies to a list inside the scope, because the repository empties when the
				// context is disposed.
				using (new LoadContext(data))
					return Repository<Sample>.All().ToList();
			}
		}

		private sealed class Record : IStateful<SampleID>
		{
			public SampleID Identifier { get; set; }
			public IEnumerable<object> State { get; set; }
		}

		private readonly Store _store = new Store();

		public PersistenceTests()
		{
			PersisterFactory<SampleID>.Persister = _store;
			EntityFactory.Register<Sample>(_store);
		}

		public void Dispose()
		{
			SynchronizationManager.Shutdown();
			SynchronizationManager.SavePolicy = SynchronizationManager.SaveStrategy.Synchronous;
			PersisterFactory<SampleID>.Persister = null;
		}

		[Fact]
		public void EntitiesAreLoadedAndSavedThroughTheRegisteredPersister()
		{
			var options = new PersistenceOptions { { "IsMobile", true } };
			var record = new Record { Identifier = new SampleID(7), State = new object[] { "x" } };

			var all = PersistenceManager<Sample>.LoadSet(new SampleID(0), options).ToList();
			var one = PersistenceManager<Sample>.LoadEntity(new SampleID(2));
			// Raw data for ID 2 is Sample 2 plus "noise", so 2 objects.
			var raw = PersistenceManager.LoadData(new SampleID(2));
			PersistenceManager.Save(record, new PersistenceOptions { { "IsNew", true } });

			Assert.Equal(new[] { 1, 2 }, all.Select(s => s.ID));
			Assert.Equal(2, options.Get<int>("TotalCount"));
			Assert.Equal("b", one.Text);
			Assert.Equal(2, raw.Count());
			Assert.Equal(7, _store.Saves.Single().ID.ID);
			// The record's state is replaced by the echoed response.
			Assert.Equal(1007, record.State.OfType<SampleID>().Single().ID);
		}

		[Fact]
		public void OfflineSavesWaitAndGoOutUnderTheOnlineIdentifier()
		{
			// Under the asynchronous policy a failed save waits in the queue instead of throwing.
			SynchronizationManager.SavePolicy = SynchronizationManager.SaveStrategy.Asynchronous;
			_store.Offline = true;
			var offlineID = new SampleID(OfflineIdentifier.Next());
			var results = new List<IEnumerable<object>>();

			// The identifier also sits inside the state, so the transform below can rewrite both.
			PersistenceManager.Save(offlineID, new List<object> { offlineID, "x" }, (data, o) => results.Add(data));
			SynchronizationManager.WaitForPendingSaveOperations();
			// Rewrites the queued identifier and the SampleID inside its state to 55.
			SynchronizationManager.TransformPendingSaveOperations<SampleID>(id => id.ID == offlineID.ID ? new SampleID(55) : id);
			_store.Offline = false;
			// With the store back online, the queued save is retried.
			SynchronizationManager.WaitForPendingSaveOperations();

			Assert.True(offlineID.ID > 1000000);
			Assert.Empty(results.Skip(1));
			var save = Assert.Single(_store.Saves);
			Assert.Equal(55, save.ID.ID);
			// The state as sent holds the rewritten identifier; Store records it before appending
			// the echo.
			Assert.Equal(new object[] { new SampleID(55), "x" }, save.State);
			Assert.False(SynchronizationManager.HasRecentSaveFailure);
		}

		[Fact]
		public void OfflineIdentifiersCountDown()
		{
			// Each Next returns one less than the last: from 100 it gives 99, then 98.
			OfflineIdentifier.SetIdentifier(100);
			Assert.Equal(new[] { 99, 98 }, new[] { OfflineIdentifier.Next(), OfflineIdentifier.Next() });
			// Restores a high start so later offline identifiers stay above 1,000,000.
			OfflineIdentifier.SetIdentifier(int.MaxValue - 10);
		}

		[Fact]
		public void ConnectivityFailuresAreToldFromServerErrors()
		{
			Exception refused;
			using (var client = new WebClient())
				refused = Assert.ThrowsAny<WebException>(() => client.DownloadString("http://127.0.0.1:1/"));
			var timeout = new WebException("The operation has timed out.", WebExceptionStatus.Timeout);
			var serverError = new WebException("(500) Internal Server Error.", null, WebExceptionStatus.ProtocolError, null);

			Assert.True(NetworkFaultIsolation.IsConnectivityException(refused));
			Assert.True(NetworkFaultIsolation.IsConnectivityException(timeout));
			// A protocol error means the server answered, so it is not a connectivity failure.
			Assert.False(NetworkFaultIsolation.IsConnectivityException(serverError));
		}

		[Fact]
		public void OptionsAreReadConvertedAndWrittenAsAQuery()
		{
			var options = new PersistenceOptions { { "IsNew", true }, { "Name", "a b&c" }, { "ChainID", null } };

			// Get throws for a missing key, while TryGetOrDefault returns the type's default of 0.
			Assert.Throws<KeyNotFoundException>(() => options.Get<int>("TotalCount"));
			Assert.Equal(0, options.TryGetOrDefault<int>("TotalCount"));
			options.Get("IsNew", out bool isNew);
			Assert.True(isNew);
			// The query keeps insertion order, escapes a space as %20 and & as %26, and writes
			// null as empty.
			Assert.Equal("IsNew=True&Name=a%20b%26c&ChainID=", options.ToString());
		}
	}
}
