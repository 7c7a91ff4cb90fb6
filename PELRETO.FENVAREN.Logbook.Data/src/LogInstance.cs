/*
 * Defines a fieldless LogInstance value type whose values all compare equal, and a nested
 * Identifier that wraps a single Int32 task-instance ID. Identifier's equality, hash and implicit
 * Int32 conversion all go through that ID. Identifier also takes part in ISerializable
 * serialization by writing and reading the ID under one named key.
 */
using System;
using System.Diagnostics.Contracts;
using System.Runtime.Serialization;
using GALRALIX.LordaLin.SingleMalt;
using GALRALIX.LordaLin.SingleMalt.Lifetime;

namespace PELRETO.FENVAREN.Logbook.Data
{
    public struct LogInstance : IEquatable<LogInstance>
    {
        #region IEquatable<LogInstance>
        /// <summary>
        /// LogInstance holds no instance fields, so all its values are interchangeable: the hash is
        /// the constant 0 and Equals returns true for any other LogInstance, which keeps hash and
        /// equality consistent.
        /// </summary>
        public override int GetHashCode()
        {
            return 0;
        }
        public override bool Equals(Object obj)
        {
            // A boxed value of another type, or null, fails the type test, so this returns false
            // instead of throwing on the cast.
            return obj is LogInstance && Equals((LogInstance)obj);
        }
        public bool Equals(LogInstance other)
        {
            return true;
        }
        public static bool operator ==(LogInstance lhs, LogInstance rhs)
        {
            return lhs.Equals(rhs);
        }
        public static bool operator !=(LogInstance lhs, LogInstance rhs)
        {
            return !lhs.Equals(rhs);
        }
        #endregion

        [Serializable]
        [IdentifierAttribute("PELRETO.FENVAREN.Logbook.LogInstance, PELRETO.FENVAREN.Logbook, Version=0.0.0.0, Culture=neutral, PublicKeyToken=e3dc26dade2d75c8")]
        public struct Identifier : IEquatable<Identifier>, ISerializable
        {
            private readonly Int32 _taskInstanceID;
            
            public Identifier(Int32 taskInstanceID)
            {
                _taskInstanceID = taskInstanceID;
            }
            public Int32 ToInt32()
            {
                return this.TaskInstanceID;
            }
            /// <summary>
            /// Lets an Identifier be used wherever an Int32 is expected; for example, new
            /// Identifier(42) converts to 42.
            /// </summary>
            public static implicit operator Int32(Identifier value)
            {
                return value.ToInt32();
            }
            public Int32 TaskInstanceID
            {
                get { return _taskInstanceID; }
            }
            public override Int32 GetHashCode()
            {
                // The ID itself serves as the hash, so Identifiers with equal IDs always hash
                // alike, as Equals requires.
                return TaskInstanceID;
            }
            public override Boolean Equals(Object obj)
            {
                return obj is Identifier && Equals((Identifier)obj);
            }
            public Boolean Equals(Identifier other)
            {
                return other.TaskInstanceID == this.TaskInstanceID;
            }
            public static Boolean operator ==(Identifier lhs, Identifier rhs)
            {
                return lhs.Equals(rhs);
            }
            public static Boolean operator !=(Identifier lhs, Identifier rhs)
            {
                return !lhs.Equals(rhs);
            }
            
            /// <summary>
            /// The serialization framework calls this constructor, which reads the "TaskInstanceID"
            /// key that GetObjectData writes, so the two key strings must stay identical.
            /// </summary>
            private Identifier(SerializationInfo info, StreamingContext context)
            {
                if (info == null) throw new ArgumentNullException("info");
                _taskInstanceID = info.GetInt32("TaskInstanceID");
            }
            void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
            {
                if (info == null) throw new ArgumentNullException("info");
                info.AddValue("TaskInstanceID", this.TaskInstanceID);
            }
        }
    }
}
