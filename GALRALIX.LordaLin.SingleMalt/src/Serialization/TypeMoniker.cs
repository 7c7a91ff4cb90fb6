/*
 * An immutable description of a type as a namespace, a local name and an ordered list of generic
 * parameter monikers, used for the interoperable JSON type names. Mapping to and from actual types
 * is left to TypeMapper, reached through FromComponents and FromType. The constructor rejects null
 * parts and keeps a read-only copy of the parameters, so later changes to the passed sequence do
 * not show.
 */
namespace GALRALIX.LordaLin.SingleMalt.Serialization
{
    #region Imports

    using System;
    using System.Linq;
    using System.Collections.Generic;

    #endregion

    sealed class TypeMoniker
    {
        readonly string _namespace;
        readonly string _localName;
        readonly IList<TypeMoniker> _parameters;

        internal TypeMoniker(string nameSpace, string localName, IEnumerable<TypeMoniker> parameters)
        {
            if (nameSpace == null)
            {
                throw new ArgumentNullException("nameSpace");
            }

            if (localName == null)
            {
                throw new ArgumentNullException("localName");
            }

            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }

            _namespace = nameSpace;
            _localName = localName;
            _parameters = parameters.ToList().AsReadOnly();
        }

        public string Namespace
        {
            get { return _namespace; }
        }

        public string LocalName
        {
            get { return _localName; }
        }

        public ICollection<TypeMoniker> Parameters
        {
            // The list is read-only, so Add or Remove through this collection throw
            // NotSupportedException.
            get { return _parameters; }
        }

        public static Type FromComponents(string nameSpace, string localName)
        {
            // The moniker has no parameters, so the result is whatever TypeMapper maps the bare
            // name to; JsonTypeMoniker closes generic definitions itself.
            return TypeMapper.Map(new TypeMoniker(nameSpace, localName, new TypeMoniker[0]));
        }

        public static TypeMoniker FromType(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            return TypeMapper.Map(type);
        }
    }
}
