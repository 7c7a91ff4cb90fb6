/*
 * Starts caller-supplied work on a BackgroundWorker and runs a continuation once it finishes,
 * passing along the worker's sender and completion arguments. An exception thrown by the work
 * arrives in the completion arguments' Error, not at the caller.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Threading;

namespace GALRALIX.LordaLin.SingleMalt.Containment
{
    public static class Synchronization
    {
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "BackgroundWorker does not implement IDisposable on iOS (since it's based on the Silverlight/Moonlight API set).")]
        public static void DoWorkAndContinue(DoWorkEventHandler backgroundWork, object doWorkArgs, RunWorkerCompletedEventHandler continueWith)
        {
            if (backgroundWork == null)
            {
                throw new ArgumentNullException("backgroundWork");
            }

            if (continueWith == null)
            {
                throw new ArgumentNullException("continueWith");
            }

            var backgroundWorker = new BackgroundWorker();

            backgroundWorker.DoWork += backgroundWork;

            // SynchronizationContext.Current is read when the completion event fires, not when
            // this method is called; if it is null there, the base context runs continueWith directly.
            backgroundWorker.RunWorkerCompleted += (sender, e) => (SynchronizationContext.Current ?? new SynchronizationContext()).Send(argument => continueWith(sender, e), null);

            // Returns immediately; the work runs on another thread and receives doWorkArgs as its
            // Argument.
            backgroundWorker.RunWorkerAsync(doWorkArgs);
        }
    }
}
