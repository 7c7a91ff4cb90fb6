/*
 * Pairs a task instance ID with an asset ID as an immutable, serializable value whose equality
 * compares both numbers. In the 2011 form, serialization stores the asset under ItemID and,
 * outside remoting, has the formatter rebuild the entries as TaskInstanceItem. The old form keeps
 * the AssetID name.
 */
using System;
using System.Runtime.Serialization;

namespace PELRETO.FENVAREN.Scheduling.Data {
    [Serializable]
    public struct TaskInstanceAsset: IEquatable<TaskInstanceAsset>, ISerializable {
        readonly int _taskInstanceID;
        readonly int _assetID;

        public TaskInstanceAsset(int taskInstanceID, int assetID) {
            _taskInstanceID = taskInstanceID;
            _assetID = assetID;
        }

        public int TaskInstanceID { get { return _taskInstanceID; } }
        public int AssetID { get { return _assetID; } }


        #region Value semantics

        /// <summary>
        /// This is the XOR of both IDs, e.g. (3, 5) gives 6. The swapped pair (5, 3) shares that
        /// hash, but Equals still tells the two apart.
        /// </summary>
        public override int GetHashCode() {
            return TaskInstanceID ^ AssetID;
        }

        public override bool Equals(object obj) {
            // The as-cast yields null unless obj is a boxed TaskInstanceAsset, so null and other
            // types compare unequal.
            var other = obj as TaskInstanceAsset?;
            return other != null  &&  Equals(other.Value);
        }

        public bool Equals(TaskInstanceAsset other) {
            return other.TaskInstanceID == TaskInstanceID  &&  other.AssetID == AssetID;
        }

        public static bool operator==(TaskInstanceAsset left, TaskInstanceAsset right) {
            return left.Equals(right);
        }

        public static bool operator !=(TaskInstanceAsset left, TaskInstanceAsset right) {
            return !left.Equals(right);
        }

        #endregion

        #region Serialization

        TaskInstanceAsset(SerializationInfo info, StreamingContext context) {
            if (info == null)
                throw new ArgumentNullException("info");

            if (Versioning.IsServing2011Interface) {
                _taskInstanceID = info.GetInt32("TaskInstanceID");
                // In the 2011 layout the asset ID is named ItemID, while TaskInstanceID keeps the
                // same name in both layouts.
                _assetID = info.GetInt32("ItemID");
            }
            else {  // old server version
                _taskInstanceID = info.GetInt32("TaskInstanceID");
                _assetID = info.GetInt32("AssetID");
            }
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context) {
            if (info == null)
                throw new ArgumentNullException("info");

            if (Versioning.IsServing2011Interface) {
                // SetType makes the deserializer construct TaskInstanceItem from these entries
                // instead of this struct. A remoting context skips it and keeps this type, so the
                // receiver reads the entries back through the ItemID branch of the constructor.
                if (context.State != StreamingContextStates.Remoting) {
                    info.SetType(typeof(TaskInstanceItem));
                }
                info.AddValue("TaskInstanceID", _taskInstanceID);
                info.AddValue("ItemID", _assetID);
            }
            else {  // old server version
                info.AddValue("TaskInstanceID", _taskInstanceID);
                info.AddValue("AssetID", _assetID);
            }
        }

        #endregion
    }
}
