/*
 * Marks a class or struct whose repository is shared across threads and survives registry-wide
 * clearing.
 */
using System;

namespace GALRALIX.LordaLin.SingleMalt.Containment
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
    public sealed class PersistentAttribute : Attribute
    {
        public PersistentAttribute() {}
    }
}
