/*
 * Lazily loads category, priority and status code tables once and serves them from static
 * properties that call EnsureLoaded first. The static constructor registers StateSurrogate as the
 * factory for Codes. EnsureLoaded asks PersistenceManager to load the Codes entity, and
 * ConstructAll sorts the records it receives into the static fields by type. Clear empties them so
 * the next read reloads.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;

using GALRALIX.LordaLin.SingleMalt.Lifetime;
using GALRALIX.LordaLin.SingleMalt.Persistence;

using PELRETO.FENVAREN.WorkOrders.Data;

namespace PELRETO.FENVAREN.WorkOrders
{

	/// <summary>
	/// Provides access to enumeration and code-based data related to the Work Order Management component.
	/// </summary>
	public sealed class Codes
	{

		#region Constructors

		[SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline",
			Justification = "This static constructor is not initializing a field.")]
		static Codes()
		{
			// Static constructors run before any static member is used, so the factory exists
			// before the first load.
			EntityFactory.Register<Codes>(new StateSurrogate());
		}

		private Codes()
		{
		}

		#endregion

		#region Impl

		#region Fields

		private static readonly Object Lock = new Object();

		private static Boolean _isLoaded;
		private static IList<Data.Category> _categories;
		private static IDictionary<Byte, String> _statuses;
		private static IDictionary<Byte, String> _priorities;

		#endregion

		#region Methods

		public static void EnsureLoaded()
		{
			if (_isLoaded)
				return;

			lock (Lock)
			{
				// Rechecked under the lock so that threads waiting behind the first loader do not
				// load again.
				if (_isLoaded)
					return;

				PersistenceManager<Codes>.LoadEntity<Data.Codes.Identifier>(default(Data.Codes.Identifier), null);
				// Set only after the load returns, so a load that throws leaves the flag false and
				// the next call retries.
				_isLoaded = true;
			}
		}

		internal static void Clear()
		{
			lock (Lock)
			{
				_categories = null;
				_priorities = null;
				_statuses = null;
				_isLoaded = false;
			}
		}

		#endregion

		#region Nested

		private sealed class StateSurrogate : IEntityFactory<Codes>
		{

			public ICollection<Codes> ConstructAll(IEnumerable<Object> data, PersistenceOptions options)
			{
				if (data == null)
					throw new ArgumentNullException("data");

				_categories = data.OfType<Data.Category>().ToList();
				// ToDictionary throws on duplicate IDs, such as two Priority records with ID 1.
				_priorities = data.OfType<Priority>().ToDictionary(p => p.PriorityID, p => p.Name);
				_statuses = data.OfType<Status>().ToDictionary(s => s.StatusID, s => s.Name);

				// Returns no instances, because the results live only in the static fields.
				return new Codes[0];
			}

		}

		#endregion

		#endregion

		#region API

		#region Properties

		/// <summary>
		/// Gets the collection of categories.
		/// </summary>
		[Obsolete("FUTURE: Make this internal again if possible (needs to be public on Android).")]
		public static IList<Data.Category> Categories
		{
			get
			{
				EnsureLoaded();
				return _categories;
			}
		}

		/// <summary>
		/// Gets the collection of ticket statuses.
		/// </summary>
		public static IDictionary<Byte, String> Statuses
		{
			get
			{
				EnsureLoaded();
				return _statuses;
			}
		}

		/// <summary>
		/// Gets the collection of ticket priorities.
		/// </summary>
		public static IDictionary<Byte, String> Priorities
		{
			get
			{
				EnsureLoaded();
				return _priorities;
			}
		}

		#endregion

		#endregion

	}

}
