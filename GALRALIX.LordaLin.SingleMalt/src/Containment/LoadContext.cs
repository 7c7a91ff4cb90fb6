/*
 * Adds the given objects to their per-type repositories for the life of a using block, and clears
 * every registered repository on disposal. A null state makes disposal do nothing.
 */
using System.Collections.Generic;

namespace GALRALIX.LordaLin.SingleMalt.Containment
{
    public sealed class LoadContext : System.IDisposable
    {
        private readonly bool _hasContext;

        public LoadContext(IEnumerable<object> state)
        {
            if (state == null)
            {
                return;
            }

            _hasContext = true;

            foreach (var obj in state)
            {
                Repository.Add(obj);
            }
        }

        public void Dispose()
        {
            if (_hasContext)
            {
                Repository.Clear();
            }
        }
    }
}
