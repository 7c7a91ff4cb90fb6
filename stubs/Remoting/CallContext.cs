// Stands in for System.Runtime.Remoting.Messaging.CallContext of the .NET Framework, which .NET
// lacks: named data that flows with the logical call (AsyncLocal), as ThreadContextProvider uses it.
using System.Collections.Concurrent;
using System.Threading;

namespace System.Runtime.Remoting.Messaging;

public static class CallContext
{
    private static readonly ConcurrentDictionary<string, AsyncLocal<object>> Slots = new();

    public static object GetData(string name) => Slots.GetOrAdd(name, _ => new AsyncLocal<object>()).Value;

    public static void SetData(string name, object data) => Slots.GetOrAdd(name, _ => new AsyncLocal<object>()).Value = data;
}
