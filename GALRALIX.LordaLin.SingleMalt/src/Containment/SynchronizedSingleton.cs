using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using GALRALIX.LordaLin.SingleMalt.Persistence;

namespace GALRALIX.LordaLin.SingleMalt.Containment;

public static class SynchronizedSingleton<T>
{
    #region Temporal helper class
    private static readonly Object Lock = new();
    [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification = "This field is used in debug builds and is harmless in release builds.")]
    private static readonly String TypeName = typeof(SynchronizedSingleton<T>).Namespace + "." + typeof(SynchronizedSingleton<T>).Name;

    #endregion
    #region Repository

    /// <summary>
    /// Versions are stored per session, so every session sees its own data.
    /// </summary>
    private static List<Temporal<T>> Repository => SessionContext<List<Temporal<T>>>.Item ??= [];

    #endregion

    #region Initialization and Reloading

    private static Func<T, T> _load;

    /// <summary>
    /// Each call registers Reload and InvalidateUpdates again; because the handlers are kept in
    /// sets, a repeated registration adds nothing.
    /// </summary>
    public static void Initialize(T initialData, Func<T, T> load, DateTimeOffset? overrideTimestamp = null)
    {
        if (load == null) throw new ArgumentNullException(nameof(load));

        lock (Lock)
        {
            // The initial data becomes the first, and therefore current, version.
            Func<T> loadInitial = () => initialData;
            var temporal = Temporal<T>.Create(loadInitial, overrideTimestamp);
            _load = load;
            Repository.Add(temporal);
            SynchronizationManager.Current.LoadTasks += Reload;
            SynchronizationManager.Current.SaveQueued += InvalidateUpdates;
        }

    }

    public static IEnumerable<Exception> Refresh(T initialData, Func<T, T> load)
    {
        if (load == null) throw new ArgumentNullException(nameof(load));

        // flush outstanding exceptions
        SynchronizationManager.RemoveExceptions();

        Initialize(initialData, load);

        // invoke Reload()
        SynchronizationManager.ReloadSynchronously();

        // get most recent errors
        IEnumerable<Exception> errors = SynchronizationManager.RemoveExceptions(); // returns an empty list if nothing

        // if there were errors, revert to old data
        if (errors.Any())
        {
            // On any error, the freshly loaded version is discarded and the current version is
            // kept.
            InvalidateUpdates();
        }

        // promote the new data to Current
        GetUpdate();

        return errors;
    }

    [Obsolete("Replace with SynchronizationManager.Shutdown?")]
    public static void Reset()
    {
        lock (Lock)
        {
            SynchronizationManager.Current.LoadTasks -= Reload;
            SynchronizationManager.Current.SaveQueued -= InvalidateUpdates;
            Repository.Clear();
        }
    }

    #endregion
    #region Get operations

    /// <summary>
    /// Gets the oldest data item in the repository.
    /// </summary>
    private static Temporal<T> Oldest
    {
        get
        {
            Temporal<T> result;
            lock (Lock)
            {
                // Min and Max rely on how Temporal orders its instances; the oldest version is the
                // one being displayed.
                result = Repository.Any() ? Repository.Min() : null;
            }
            return result;
        }
    }

    /// <summary>
    /// Gets the newest data item in the repository.
    /// </summary>
    private static Temporal<T> Newest
    {
        get
        {
            Temporal<T> result;
            lock (Lock)
            {
                result = Repository.Any() ? Repository.Max() : null;
            }
            return result;
        }
    }

    /// <summary>
    /// Returns default(T) when the repository is empty.
    /// </summary>
    public static T Current
    {
        get
        {
            var oldest = Oldest;
            return oldest == null
                ? default(T)
                : oldest.Data;
        }
    }

    /// <summary>
    /// Gets the <see cref="DateTimeOffset"/> of the data in the repository.
    /// </summary>
    /// <returns>the <see cref="DateTimeOffset"/> of the currently displayed data.</returns>
    public static DateTimeOffset? CurrentTimestamp
    {
        get
        {
            var oldest = Oldest;
            return oldest == null
                ? null
                : (DateTimeOffset?)oldest.Timestamp;
        }
    }

    /// <summary>
    /// Gets the Age of the data in the repository.
    /// </summary>
    /// <returns>the <see cref="System.TimeSpan"/> Age of the currently displayed data.</returns>
    public static TimeSpan? CurrentAge
    {
        get
        {
            var oldest = Oldest;
            return oldest == null
                ? null
                : (TimeSpan?)oldest.Age;
        }
    }

    private static void Reload()
    {
        // Loads outside the lock, starting from the newest version; Newest is null when the
        // repository is empty.
        var data = Temporal<T>.Create(() => _load(Newest.Data));
        lock (Lock)
        {
            var current = Oldest;
            // Keeps the current version and replaces any earlier pending update with the new one,
            // leaving at most two versions.
            Repository.RemoveAll(t => t != current);
            Repository.Add(data);
        }
    }
    #endregion
    #region Update operations

    /// <summary>
    /// Gets a value indicating whether this instance has an update waiting.
    /// </summary>
    /// <value>
    ///		<c>true</c> if this instance has an update waiting; otherwise, <c>false</c>.
    /// </value>
    public static bool IsUpdateAvailable
    {
        get
        {
            bool result;
            lock (Lock)
            {
                // More than one version means a newer version is waiting behind the displayed one.
                result = Repository.Count > 1;
            }
            return result;
        }
    }

    /// <summary>
    /// Retrieves the latest data, marks it as current, and discards any intermediate versions.
    /// </summary>
    /// <returns>The latest data.</returns>
    [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "This is a method to indicate that it may change object state.  The Current property returns the same data but does not change the object state.")]
    public static T GetUpdate()
    {
        T result;
        lock (Lock)
        {
            var latest = Newest;
            // Promoting the newest version discards the older ones, so it becomes both Oldest and
            // Newest.
            Repository.RemoveAll(t => t != latest);
            result = latest.Data;
        }
        return result;
    }

    // discards all versions except the current one
    private static void InvalidateUpdates()
    {
        lock (Lock)
        {
            var latest = Oldest;
            Repository.RemoveAll(t => t != latest);
        }
    }
    #endregion
    #region Debug

    [Conditional("DEBUG")]
    private static void Debug(String text)
    {
    }

    private static String DebugRepository(Func<Temporal<T>, Boolean> predicate = null)
    {
        String result = String.Join(";", Repository.Where(predicate ?? (x => true)));
        if (!String.IsNullOrWhiteSpace(result))
        {
            return result;
        }
        return "nothing";
    }
    #endregion
}
