/*
 * Converts between Type and TypeMoniker using two maps kept in step under one lock: namespace to a
 * lookup of an assembly's types by local name, and assembly to namespace. An assembly must be
 * registered before either Map is called, or that Map throws InvalidOperationException. Map(Type)
 * maps generic arguments recursively and Map(TypeMoniker) rebuilds them with MakeGenericType, so
 * the assembly of every argument needs a mapping too.
 */
namespace GALRALIX.LordaLin.SingleMalt.Serialization
{
    #region Imports

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    #endregion

    /// <summary>
    /// Names types by a short namespace registered for their assembly and their name inside it
    /// (nested types as <c>Outer.Inner</c>, generic definitions with their arity), for example
    /// <c>WorkOrders</c> and <c>Ticket.Identifier</c>.
    /// </summary>
    static class TypeMapper
    {
        static readonly object Lock = new object();
        /// <summary>
        /// A lookup because local names leave out the CLR namespace: classes named Item in two
        /// namespaces of one assembly share the key Item, and mapping that name back then fails in
        /// SingleOrDefault.
        /// </summary>
        static readonly IDictionary<string, ILookup<string, Type>> TypesByNamespace = new Dictionary<string, ILookup<string, Type>>();
        /// <summary>
        /// An assembly registered under a second namespace maps to the newer one here, while the
        /// older namespace still resolves monikers through its own lookup.
        /// </summary>
        static readonly IDictionary<Assembly, string> Namespaces = new Dictionary<Assembly, string>();

        /// <summary>
        /// Registering a namespace again replaces its assembly.
        /// </summary>
        public static void RegisterMapping(string @namespace, Assembly assembly)
        {
            if (@namespace == null)
            {
                throw new ArgumentNullException("namespace");
            }

            if (assembly == null)
            {
                throw new ArgumentNullException("assembly");
            }

            lock (Lock)
            {
                // GetTypes and ToLookup run before either map changes, so an assembly whose types
                // fail to load leaves both maps as they were.
                TypesByNamespace[@namespace] = assembly.GetTypes().ToLookup(LocalName);
                Namespaces[assembly] = @namespace;
            }
        }

        public static int TypeMappingCount()
        {
            lock (Lock)
            {
                return TypesByNamespace.Count;
            }
        }

        public static TypeMoniker Map(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            var definition = type.IsGenericType ? type.GetGenericTypeDefinition() : type;
            string @namespace;
            lock (Lock)
            {
                if (!Namespaces.TryGetValue(type.Assembly, out @namespace))
                {
                    throw new InvalidOperationException("The type's assembly has no type mapping.").Annotate("Type", type);
                }
            }

            // An open definition such as List`1 is generic but not constructed, so it gets no
            // parameters, and Map(TypeMoniker) then returns the definition itself.
            var parameters = type.IsConstructedGenericType ? type.GetGenericArguments().Select(Map) : Enumerable.Empty<TypeMoniker>();
            return new TypeMoniker(@namespace, LocalName(definition), parameters);
        }

        public static Type Map(TypeMoniker moniker)
        {
            if (moniker == null)
            {
                throw new ArgumentNullException("moniker");
            }

            ILookup<string, Type> types;
            lock (Lock)
            {
                if (!TypesByNamespace.TryGetValue(moniker.Namespace, out types))
                {
                    throw new InvalidOperationException("The type moniker's namespace has no type mapping.").Annotate("Namespace", moniker.Namespace);
                }
            }

            var type = types[moniker.LocalName].SingleOrDefault();
            if (type == null)
            {
                throw new InvalidOperationException("The type moniker names no type of the mapped assembly.").Annotate("LocalName", moniker.LocalName);
            }

            // MakeGenericType throws when the number of parameters does not match the definition's
            // arity.
            return moniker.Parameters.Count == 0 ? type : type.MakeGenericType(moniker.Parameters.Select(Map).ToArray());
        }

        static string LocalName(Type type)
        {
            return type.IsNested ? LocalName(type.DeclaringType) + "." + type.Name : type.Name;
        }
    }
}
