/*
 * Keeps keyed values in the current application domain's data slots, which every thread in that
 * domain can see.
 */
using System;

namespace GALRALIX.LordaLin.SingleMalt.Containment
{
    internal sealed class AppDomainContextProvider : IMinimalDictionary
    {
        public object this[string key]
        {
            get
            {
                return AppDomain.CurrentDomain.GetData(key);
            }
            set
            {
                AppDomain.CurrentDomain.SetData(key, value);
            }
        }
    }
}
