namespace OfflineAudit.DataContracts
{
    /// <summary>
    /// The wire namespace of the class contracts; client and server must use the same value.
    /// </summary>
    public static class Namespaces
    {
        public const string UnitOfWorkNamespace = "http://schemas.offlineaudit/unitofwork";
    }
}
