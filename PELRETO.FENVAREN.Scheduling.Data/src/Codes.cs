/*
 * Codes and its nested Identifier are value types with no fields, and their equality makes every
 * instance equal to every other of its type. Equals(object) returns true only when the argument is
 * the same struct type. GetHashCode returns a constant 0, which keeps equal values hashing alike.
 */
namespace PELRETO.FENVAREN.Scheduling.Data
{
	using System;

	public struct Codes : IEquatable<Codes>
	{
        public struct Identifier : IEquatable<Identifier>
        {
            /// <summary>
            /// All returns the default Identifier, and since every Identifier is equal, it matches
            /// any other one.
            /// </summary>
            public static Identifier All
            {
                get { return new Identifier(); }
            }

            public override int GetHashCode()
            {
                return 0;
            }

            public override bool Equals(object obj)
            {
                // The as cast to a nullable yields null for a null argument or any other type, so
                // those compare unequal.
                var binder = obj as Identifier?;
                return binder.HasValue && Equals(binder.Value);
            }

            public bool Equals(Identifier other)
            {
                return true;
            }

            public static bool operator ==(Identifier left, Identifier right)
            {
                return left.Equals(right);
            }

            public static bool operator !=(Identifier left, Identifier right)
            {
                return !left.Equals(right);
            }
        }

        public override int GetHashCode()
        {
            return 0;
        }

        public override bool Equals(object obj)
        {
            var binder = obj as Codes?;
            return binder.HasValue && Equals(binder.Value);
        }

        public bool Equals(Codes other)
        {
            return true;
        }

        public static bool operator ==(Codes left, Codes right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(Codes left, Codes right)
        {
            return !left.Equals(right);
        }

	}
}
