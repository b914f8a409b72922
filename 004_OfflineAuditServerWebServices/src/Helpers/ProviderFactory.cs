/*
 * Maps each adapter interface to its one implementation and creates a new instance on every call;
 * any other type throws ArgumentException naming it.
 */
using System;
using OfflineAudit.Server.WebServices.Adapters;

namespace OfflineAudit.Server.WebServices.Helpers
{
    /// <summary>
    /// Hands out the adapter that serves each adapter interface.
    /// </summary>
    public static class ProviderFactory
    {
        public static T GetInstance<T>()
        {
            // The cast through object lets a concrete class be returned as the generic T.
            if (typeof(T) == typeof(IAttachmentFetcher)) return (T)(object)new AttachmentFetcher();
            if (typeof(T) == typeof(IAuditFetcher)) return (T)(object)new AuditFetcherAdapter();
            if (typeof(T) == typeof(IDatabaseProvider)) return (T)(object)new QPulseDatabaseProvider();
            throw new ArgumentException("No provider for " + typeof(T).Name);
        }
    }
}
