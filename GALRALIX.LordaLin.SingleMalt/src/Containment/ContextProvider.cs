/*
 * Resolves an entity for a context through a provider that supplies a factory, a validator and a
 * storage choice. When the context is current, Get reuses an entity cached in the ambient
 * operation or session store and replaces it if it is missing or fails validation. Otherwise Get
 * builds a fresh entity each time.
 */
using System;

namespace GALRALIX.LordaLin.SingleMalt.Containment
{
    public abstract class Context
    {
        protected Context() {}

        protected abstract bool IsCurrent { get; }

        public TEntity Get<TContext, TEntity>(ContextProvider<TContext, TEntity> provider) where TContext : Context where TEntity : class
        {
            if (provider == null)
            {
                throw new ArgumentNullException("provider");
            }

            // The cast needs the runtime instance to be a TContext; if it is not, it throws
            // InvalidCastException before any lookup happens.
            var context = (TContext)this;

            if (this.IsCurrent)
            {
                // The operation slot is checked before the session slot. Both are keyed by
                // TEntity's full name, so there is one cached entity per entity type, whatever the
                // context instance.
                var entity =
                    OperationContext<TEntity>.Item ??
                    SessionContext<TEntity>.Item;

                if (entity != null && provider.Validate(context, entity))
                {
                    return entity;
                }
                else
                {
                    // A missing or rejected entity is replaced. The new entity is stored in
                    // exactly one slot, chosen by the provider's affinity.
                    entity = provider.CreateEntity(context);

                    if (provider.IsSessionAffinitive)
                    {
                        SessionContext<TEntity>.Item = entity;
                    }
                    else
                    {
                        OperationContext<TEntity>.Item = entity;
                    }

                    return entity;
                }
            }
            else
            {
                // Contexts that are not current never read or write the shared slots, so each call
                // runs the factory again.
                return provider.CreateEntity(context);
            }
        }
    }

    public sealed class ContextProvider<TContext, TEntity> where TContext : class where TEntity : class
    {
        private readonly Func<TContext, TEntity> _factory;
        private readonly Func<TContext, TEntity, bool> _validator;
        private readonly bool _isSessionAffinitive;

        public ContextProvider
            (Func<TContext, TEntity> factory, Func<TContext, TEntity, bool> validator, bool isSessionAffinitive)
        {
            if (factory == null)
            {
                throw new ArgumentNullException("factory");
            }

            if (validator == null)
            {
                throw new ArgumentNullException("validator");
            }

            _factory = factory;
            _validator = validator;
            _isSessionAffinitive = isSessionAffinitive;
        }

        internal TEntity CreateEntity(TContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            return _factory(context);
        }

        internal bool Validate(TContext context, TEntity entity)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }

            return _validator(context, entity);
        }

        internal bool IsSessionAffinitive
        {
            get { return _isSessionAffinitive; }
        }
    }
}
