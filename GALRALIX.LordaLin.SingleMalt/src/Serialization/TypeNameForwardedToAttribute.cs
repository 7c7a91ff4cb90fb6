/*
 * FundamentalTypeConverter.BlendImpl reads this attribute from a distilled object's recorded type
 * and revives TargetType in its place. Only a single, non-inherited use per class or struct is
 * allowed, and a null target is rejected.
 */
namespace GALRALIX.LordaLin.SingleMalt.Serialization
{
    #region Imports
    
    using System;

    #endregion

    /// <summary>
    /// Used to indicate that a type normally forwards its type name to
    /// another type when serialized. This encapsulates hard-coded
    /// behavior we need to complement when deserializing.
    /// </summary>

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, 
                    AllowMultiple = false, Inherited = false)]
    public sealed class TypeNameForwardedToAttribute : Attribute
    {
        readonly Type _targetType;
        public TypeNameForwardedToAttribute(Type targetType)
        {
            if (targetType == null)
            {
                throw new ArgumentNullException("targetType");
            }

            _targetType = targetType;
        }

        public Type TargetType
        {
            get { return _targetType; }
        }
    }
}
