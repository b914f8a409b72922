namespace OfflineAudit.Server.Resources
{
    public static class SQLResources
    {
        /// <summary>
        /// The person list in the column order GetPersonList reads: ID, first, middle and last name,
        /// department, customer ID and name, supplier ID and name, number.
        /// </summary>
        public const string SelectPersonProc =
            "SELECT p.ID, p.FirstName, p.MiddleName, p.LastName, p.DepartmentID, p.CustomerID, c.Name, p.SupplierID, s.Name, p.Number " +
            "FROM Person p LEFT JOIN Customer c ON c.ID = p.CustomerID LEFT JOIN Supplier s ON s.ID = p.SupplierID ORDER BY p.LastName, p.FirstName";
    }
}
