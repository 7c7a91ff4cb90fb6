// Stands in for the Java.Lang classes and the Android.Runtime types of Mono.Android that 001 and 002 use.
using System;

namespace Java.Lang
{
    public class Object
    {
    }

    public sealed class Boolean : Object
    {
        /// <summary>
        /// The value is discarded in this stub, unlike Java's Boolean, which holds it.
        /// </summary>
        public Boolean(bool value)
        {
        }
    }

    public sealed class Integer : Object
    {
        private readonly int value;

        public Integer(int value)
        {
            this.value = value;
        }

        public static explicit operator int(Integer i)
        {
            return i.value;
        }
    }

    public sealed class Class : Object
    {
        private Class(Type type)
        {
            Type = type;
        }

        internal Type Type { get; }

        public static Class FromType(Type type)
        {
            return new Class(type);
        }
    }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
    }

    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }

    public class RaiseThrowableEventArgs : EventArgs
    {
        internal RaiseThrowableEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; }
    }

    public static class AndroidEnvironment
    {
        public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;

        internal static void Raise(Exception exception)
        {
            UnhandledExceptionRaiser?.Invoke(null, new RaiseThrowableEventArgs(exception));
        }
    }
}
