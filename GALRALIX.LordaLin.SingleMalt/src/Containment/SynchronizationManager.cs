/*
 * Runs one background worker per session that drains queued saves and then runs registered load
 * tasks, every fifteen minutes or whenever it is signalled. Under the synchronous policy, callers
 * save on their own thread. Under the asynchronous policy, they stage saves in a side queue that
 * the worker merges into its pending queue. Three wait handles link callers and worker: one wakes
 * the loop, one marks that saves have drained and one marks that a reload has finished. Failures
 * go into a shared exception list that callers drain, and a network fault stops the drain so the
 * remaining saves are retried on the next pass.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using GALRALIX.LordaLin.SingleMalt.Diagnostics;
using GALRALIX.LordaLin.SingleMalt.Persistence;

namespace GALRALIX.LordaLin.SingleMalt.Containment;

public sealed partial class SynchronizationManager : IDisposable
{
    private enum SaveStatus
    {
        Saved,
        ConnectionFailure,
        Error,
    }

    private static readonly string TypeName = typeof(SynchronizationManager).FullName;
    private static readonly Object Lock = new();
    /// <summary>
    /// _forceReload is auto-reset, so each Set wakes the loop for one pass. The other two handles
    /// are manual-reset, so every waiter stays released until the next Reset.
    /// </summary>
    private readonly AutoResetEvent _forceReload = new(false);
    private readonly ManualResetEvent _saveComplete = new(false);
    private readonly ManualResetEvent _upgradeComplete = new(false);

    private readonly HashSet<Action> _loadTasks = new();
    private readonly TimeSpan _refreshInterval = TimeSpan.FromMinutes(15);
    private readonly Queue<SaveOperation> _pendingSaveOperations = new();
    /// <summary>
    /// QueueSave stages operations here rather than in _pendingSaveOperations. The worker holds
    /// that lock while it runs saves, but it holds this one only briefly while it moves items
    /// across.
    /// </summary>
    private readonly Queue<SaveOperation> _additionalSaveOperations = new();
    /// <summary>
    /// Holds operations that failed with a non-network error; they have already been dequeued, so
    /// they are not retried.
    /// </summary>
    private readonly IList<SaveOperation> _saveOperationErrors = new List<SaveOperation>();
    private readonly HashSet<Action> _saveQueued = new();
    private readonly IList<Exception> _exceptions = new List<Exception>();

    private bool _reloadOccurring;
    private bool _fireSaveQueueEvents;
    private readonly Thread _thread;
    private bool _isDisposing;
    private bool _hasRecentSaveException;
    private bool _isOnline;

    public enum SaveStrategy
    {
        Synchronous,
        Asynchronous,
    }

    public static SaveStrategy SavePolicy { get; set; } = SaveStrategy.Synchronous;

    internal static void Save<TIdentifier>(ISaver<TIdentifier> saver, TIdentifier identifier, ICollection<object> state, PersistenceOptions options, SaveEventHandler callback)
    {
        if (saver == null) throw new ArgumentNullException(nameof(saver));
        if (state == null) throw new ArgumentNullException(nameof(state));
        if (options == null) throw new ArgumentNullException(nameof(options));

        // The synchronous path runs the callback only if both the callback and the result are
        // non-null. The asynchronous path goes through Current, which creates the session manager
        // if there is none.
        switch (SavePolicy)
        {
            case SaveStrategy.Synchronous:
                var result = saver.Save(identifier, state, options);
                if (callback != null && result != null)
                {
                    callback(result, options);
                }
                break;
            case SaveStrategy.Asynchronous:
                Current.QueueSave(saver, identifier, state, options, callback);
                break;
            default:
                var ex = new InvalidOperationException("An unexpected save policy type was encountered.");
                ex.Data.Add("SavePolicy", SavePolicy);
                throw ex;
        }
    }

    public static void WaitForPendingSaveOperations()
    {
        // WeakCurrent never creates a manager, so a session without one returns at once.
        WeakCurrent?.WaitForQueuedSaveOperations();
    }

    public static void ReloadSynchronously()
    {
        // Current starts a manager if needed; the call then blocks until a full pass, saves and
        // Reload, has run.
        Current.ForceReloadAndBlock();
    }

    public static ICollection<Exception> RemoveExceptions()
    {
        // Returns an empty array when the session has no manager.
        return WeakCurrent?.RetrieveExceptions() ?? new Exception[0];
    }

    public static void Shutdown()
    {
        WeakCurrent?.Dispose();
    }

    public static void TransformPendingSaveOperations<TIdentifier>(TIdentifier offlineID, TIdentifier onlineID)
        where TIdentifier : struct
    {
        WeakCurrent?.TransformSaveQueue(offlineID, onlineID);
    }

    public static void TransformPendingSaveOperations<T>(Func<T, T> transformer)
        where T : struct
    {
        if (transformer == null) throw new ArgumentNullException(nameof(transformer));

        WeakCurrent?.TransformSaveQueue(transformer);
    }

    public static bool HasRecentSaveFailure
    {
        get
        {
            var current = WeakCurrent;
            return current != null && current.HasRecentSaveException;
        }
    }

    [Conditional("DEBUG")]
    private static void Debug(string text)
    {
    }

    private SynchronizationManager()
    {
        // A background thread does not keep the process alive.
        _thread = new(BackgroundSynchronizationLoop)
        {
            Name = TypeName,
            IsBackground = true,
        };
        _thread.Start();
    }

    public void Dispose()
    {
        // Signal background thread to shutdown
        lock (Lock)
        {
            _isDisposing = true;
            _forceReload?.Set();
            _saveComplete?.Set();
            _upgradeComplete?.Set();
        }
        // Handles are closed only after the join, so the loop never waits on a closed handle. The
        // Sets above make sure it wakes and sees _isDisposing.
        _thread?.Join();

        lock (Lock)
        {
            lock (_loadTasks)
            {
                _loadTasks.Clear();
            }
            lock (_saveQueued)
            {
                _saveQueued.Clear();
            }

            // release unmanaged resources
            _forceReload?.Close();
            _saveComplete?.Close();
            _upgradeComplete?.Close();
            SessionContext<SynchronizationManager>.Item = null;
        }
    }

    // lazy instantiation, per session
    internal static SynchronizationManager Current
    {
        get
        {
            SynchronizationManager instance;
            lock (Lock)
            {
                // If storing the new instance fails, it is disposed so the thread its constructor
                // started is stopped.
                if ((instance = SessionContext<SynchronizationManager>.Item) == null)
                {
                    instance = new();
                    try
                    {
                        SessionContext<SynchronizationManager>.Item = instance;
                    }
                    catch (Exception)
                    {
                        instance.Dispose();
                        throw;
                    }
                }
                return instance;
            }
        }
    }

    private static SynchronizationManager WeakCurrent
    {
        get
        {
            lock (Lock)
            {
                return SessionContext<SynchronizationManager>.Item;
            }
        }
    }

    private void BackgroundSynchronizationLoop()
    {
        // The worker registers itself in its own thread's session context and clears it on exit.
        SessionContext<SynchronizationManager>.Item = this;
        while (!_isDisposing)
        {
            // Returns after the interval or as soon as _forceReload is set, whichever comes first.
            _forceReload.WaitOne(_refreshInterval);
            if (_isDisposing) break;
            _reloadOccurring = true;

            // save only if the queue isn't empty
            lock (_pendingSaveOperations)
            {
                lock (_additionalSaveOperations)
                {
                    while (_additionalSaveOperations.Count > 0)
                    {
                        _pendingSaveOperations.Enqueue(_additionalSaveOperations.Dequeue());
                    }
                }
                while (_pendingSaveOperations.Count > 0)
                {
                    // The head is only peeked, and it is dequeued once the outcome is known. With
                    // A, B, C queued, if A saves and B hits a network fault, B and C stay queued
                    // in order and B is tried first on the next pass.
                    var operation = _pendingSaveOperations.Peek();
                    var saveStatus = InvokeSave(operation);
                    if (saveStatus == SaveStatus.Saved)
                    {
                        _pendingSaveOperations.Dequeue();
                        continue;
                    }
                    if (saveStatus == SaveStatus.ConnectionFailure)
                    {
                        break;
                    }
                    _saveOperationErrors.Add(operation);
                    _pendingSaveOperations.Dequeue();
                    _hasRecentSaveException = true;
                }
                // Set even after a connection-failure break, so WaitForQueuedSaveOperations
                // returns after the pass even if saves remain queued.
                _saveComplete.Set();
            }

            Reload();
            _reloadOccurring = false;
            // QueueSave sets this flag when a save arrives while a pass is running. The SaveQueued
            // handlers then run again after that pass's Reload.
            if (_fireSaveQueueEvents)
            {
                foreach (var action in SaveQueuedSnapshot())
                {
                    action.Invoke();
                }
                _fireSaveQueueEvents = false;
            }
        }
        SessionContext<SynchronizationManager>.Item = null;
    }

    #region Load Tasks for Reload()

    internal event Action LoadTasks
    {
        add { lock (_loadTasks) { _loadTasks.Add(value); } }
        remove { lock (_loadTasks) { _loadTasks.Remove(value); } }
    }

    /// <summary>
    /// Returns a copy taken under the lock, so handlers can subscribe or unsubscribe while the loop
    /// iterates.
    /// </summary>
    private Action[] LoadTasksSnapshot()
    {
        lock (_loadTasks)
        {
            return _loadTasks.ToArray();
        }
    }

    private void Reload()
    {
        foreach (var loadTask in LoadTasksSnapshot())
        {
            var success = NetworkFaultIsolation.TryCommunicate(loadTask, out var ex, out var isNetworkFault);
            if (!success)
            {
                AddException(ex);
            }
            // Assigned after every task, so the last task run decides the flag; a later success
            // clears an earlier network fault.
            IsOnline = !isNetworkFault;
        }
        _upgradeComplete.Set();
    }

    internal void ForceReload()
    {
        _forceReload.Set();
    }

    private void ForceReloadAndBlock()
    {
        // Resetting first keeps a signal left over from an earlier pass from releasing this wait
        // before the forced reload runs.
        _upgradeComplete.Reset();
        _forceReload.Set();
        _upgradeComplete.WaitOne();
    }
    #endregion

    #region SaveOperations for Reload()

    internal event Action SaveQueued
    {
        add { lock (_saveQueued) { _saveQueued.Add(value); } }
        remove { lock (_saveQueued) { _saveQueued.Remove(value); } }
    }

    private Action[] SaveQueuedSnapshot()
    {
        lock (_saveQueued)
        {
            return _saveQueued.ToArray();
        }
    }

    private void QueueSave<TIdentifier>(ISaver<TIdentifier> provider, TIdentifier identifier, ICollection<object> data, PersistenceOptions options, SaveEventHandler callback)
    {
        if (provider == null) throw new ArgumentNullException(nameof(provider));
        if (options == null) throw new ArgumentNullException(nameof(options));

        lock (_additionalSaveOperations)
        {
            _additionalSaveOperations.Enqueue(SaveOperation.Create(provider, identifier, data, options, callback));
            // Handlers run while the staging lock is held, so other callers of QueueSave wait
            // until they finish.
            foreach (var action in SaveQueuedSnapshot())
            {
                action.Invoke();
            }
            if (_reloadOccurring)
            {
                _fireSaveQueueEvents = true;
            }
        }
        _forceReload.Set();
    }

    private SaveStatus InvokeSave(SaveOperation operation)
    {
        if (operation == null) throw new ArgumentNullException(nameof(operation));

        // A network fault wins over the result: it yields ConnectionFailure, so the save stays
        // queued.
        var success = NetworkFaultIsolation.TryCommunicate(operation.Method, out var ex, out var isNetworkFault);
        if (!success)
        {
            AddException(ex);
        }
        IsOnline = !isNetworkFault;

        if (isNetworkFault)
        {
            return SaveStatus.ConnectionFailure;
        }
        return success
            ? SaveStatus.Saved
            : SaveStatus.Error;
    }

    private void WaitForQueuedSaveOperations()
    {
        // Reset before Set so only the pass triggered here can release the wait.
        _saveComplete.Reset();
        _forceReload.Set();
        _saveComplete.WaitOne();
    }

    private void TransformSaveQueue<TIdentifier>(TIdentifier offlineID, TIdentifier onlineID)
        where TIdentifier : struct
    {
        List<SaveOperation> allOperations;
        // The locks are taken in the same order as in the loop. The combined list is built under
        // both locks, and the identifiers are replaced after the locks are released.
        lock (_pendingSaveOperations)
        lock (_additionalSaveOperations)
        {
            allOperations = _pendingSaveOperations.Concat(_additionalSaveOperations).ToList();
        }
        allOperations.ForEach(op => op.TryReplaceIdentifier(offlineID, onlineID));
    }
    #endregion

    #region Exceptions for Reload()
    private void AddException(Exception ex)
    {
        if (ex == null) throw new ArgumentNullException(nameof(ex));

        lock (_exceptions)
        {
            _exceptions.Add(ex);
        }
    }

    private IList<Exception> RetrieveExceptions()
    {
        Exception[] exceptions;
        lock (_exceptions)
        {
            // The list is copied and cleared under one lock, so each exception is handed out once.
            exceptions = _exceptions.ToArray();
            _exceptions.Clear();
        }
        return exceptions;
    }

    internal bool HasRecentSaveException
    {
        get
        {
            // The finally block clears the flag after its value is read, so each failure is
            // reported once.
            try
            {
                return _hasRecentSaveException;
            }
            finally
            {
                _hasRecentSaveException = false;
            }
        }
    }
    #endregion

    public bool IsOnline
    {
        get => _isOnline;
        private set
        {
            if (value == _isOnline)
            {
                return;
            }

            _isOnline = value;
        }
    }
}
