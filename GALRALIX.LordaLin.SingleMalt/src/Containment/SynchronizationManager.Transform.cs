/*
 * Runs a transformer over every queued save operation, pending and additional alike. It copies
 * both lists while holding their locks and calls Transform only after releasing them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALRALIX.LordaLin.SingleMalt.Persistence;

namespace GALRALIX.LordaLin.SingleMalt.Containment;

public sealed partial class SynchronizationManager
{
    private void TransformSaveQueue<T>(Func<T, T> transformer)
        where T : struct
    {
        List<SaveOperation> allOperations;
        lock (_pendingSaveOperations)
        lock (_additionalSaveOperations)
        {
            allOperations = _pendingSaveOperations.Concat(_additionalSaveOperations).ToList();
        }
        allOperations.ForEach(op => op.Transform(transformer));
    }
}
