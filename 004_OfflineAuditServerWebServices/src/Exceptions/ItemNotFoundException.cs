using System;

namespace OfflineAudit.Server.WebServices.Exceptions
{
    /// <summary>
    /// A referenced item could not be found (or created); the operation is aborted.
    /// </summary>
    public class ItemNotFoundException : ApplicationException
    {
        public ItemNotFoundException(string message) : base(message)
        {
        }
    }
}
