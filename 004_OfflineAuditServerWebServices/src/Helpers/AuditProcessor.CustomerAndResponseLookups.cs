/*
 * Maps customer and secondary-response contracts to the IDs of matching server records, creating
 * records that don't exist yet. Each lookup first matches by the contract's ID, then by a
 * calculated path built from the contract's parent chain in the supplied references, and otherwise
 * creates the item and queries it again by its new ID. Creating an item resolves its parent first
 * through the same lookup, so missing ancestors are created top-down before the child. A lookup
 * succeeds only when exactly one record matches. The secondary-response methods repeat the
 * customer logic step for step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OblaVo.Bacchus.BusinessObjects.Audits;
using OblaVo.Bacchus.BusinessObjects.Common;
using OblaVo.Bacchus.BusinessObjects.Customers;
using OblaVo.Filters.Conditions;
using OfflineAudit.Server.WebServices.Exceptions;
using CustomerContract = OfflineAudit.DataContracts.AuditService.CustomerContract;
using SecondaryResponse = OblaVo.Bacchus.BusinessObjects.Audits.AuditQuestionSecondaryAssessment;
using SecondaryResponseContract = OfflineAudit.DataContracts.BusinessObjects.SecondaryResponseContract;

namespace OfflineAudit.Server.WebServices.Helpers
{
    public partial class AuditProcessor
    {
        #region factory methods
        /// <summary>
        /// Returns the server ID for the customer, trying the contract's ID, then its path, then
        /// creating the record.
        /// </summary>
        private static int GetLookupItemID(CustomerContract customerContract, IEnumerable<CustomerContract> references)
        {
            var customers = CustomerLookupList.GetCustomerLookupList(
                new SimpleCondition("Customer.ID", Operator.Equals,
                    customerContract.ID));

            // No record has this ID, so match by the full name path instead.
            if (customers.Count == 0)
            {
                customers = CustomerLookupList.GetCustomerLookupList(new SimpleCondition(
                    "Customer.CalculatedPath", Operator.Equals,
                    GetCustomerPath(customerContract, references)));
            }

            // Neither ID nor path matched, so create the customer and read it back by its new ID.
            if (customers.Count == 0)
            {
                var newId = CreateItem(customerContract, references);
                var conjunction = new Conjunction();
                conjunction.Add("Customer.ID", Operator.Equals, newId);
                customers = CustomerLookupList.GetCustomerLookupList(conjunction);
            }

            // Zero or several matches both throw; for example, two customers with the same
            // calculated path give a count of 2 and an ApplicationException.
            return customers.Count == 1 ? customers[0].ID : throw InvalidResultException(nameof(Customer), customers.Count);
        }

        /// <summary>
        /// Joins ancestor names root-first with backslashes; a root "North" with child "Depot"
        /// gives "North\Depot". Single throws if the parent ID is missing from references or
        /// appears more than once.
        /// </summary>
        private static string GetCustomerPath(CustomerContract contract, IEnumerable<CustomerContract> references)
        {
            if (!contract.ParentID.HasValue)
            {
                return contract.Name;
            }

            var parent = references.Single(c => c.ID == contract.ParentID);

            return $"{GetCustomerPath(parent, references)}\\{contract.Name}";
        }

        private static int? CreateItem(CustomerContract contract, IEnumerable<CustomerContract> references)
        {
            var parentID = contract.ParentID;

            if (parentID.HasValue)
            {
                var parentContract = references.Single(c => c.ID == parentID);
                // Swaps the contract's parent ID for the server ID, looking up or creating the
                // parent first so the child can be saved under an existing record.
                parentID = GetLookupItemID(parentContract, references);
            }

            var newCustomer = Customer.NewCustomer();

            newCustomer.Name = contract.Name ?? string.Empty;
            // A customer without a parent is stored with ParentID -1, and a null name as an empty
            // string.
            newCustomer.ParentID = parentID ?? -1;

            // Save returns an object, which replaces the local reference so the ID and state
            // checks below read the saved record.
            newCustomer = (Customer)newCustomer.Save();

            // A negative ID, a still-new object or an invalid object counts as a failed create.
            if (newCustomer.ID < 0 || newCustomer.IsNew || !newCustomer.IsValid)
            {
                ThrowItemNotFound(nameof(Customer), newCustomer.Name);
            }

            return newCustomer.ID;
        }

        /// <summary>
        /// Same ID, path, then create sequence as the customer overload, against
        /// secondary-assessment records.
        /// </summary>
        private static int GetLookupItemID(SecondaryResponseContract responseContract, IEnumerable<SecondaryResponseContract> references)
        {
            var secondaryResponses = AuditQuestionSecondaryAssessmentLookupList.GetAuditQuestionSecondaryAssessmentLookupList(
                new SimpleCondition("AuditQuestionSecondaryAssessment.ID", Operator.Equals,
                    responseContract.ID));

            if (secondaryResponses.Count == 0)
            {
                secondaryResponses = AuditQuestionSecondaryAssessmentLookupList.GetAuditQuestionSecondaryAssessmentLookupList(new SimpleCondition(
                    "AuditQuestionSecondaryAssessment.CalculatedPath", Operator.Equals,
                    GetSecondaryResponsePath(responseContract, references)));
            }

            if (secondaryResponses.Count == 0)
            {
                var newId = CreateItem(responseContract, references);
                var conjunction = new Conjunction();
                conjunction.Add("AuditQuestionSecondaryAssessment.ID", Operator.Equals, newId);
                secondaryResponses = AuditQuestionSecondaryAssessmentLookupList.GetAuditQuestionSecondaryAssessmentLookupList(conjunction);
            }

            return secondaryResponses.Count == 1 ? secondaryResponses[0].ID : throw InvalidResultException(nameof(AuditQuestionSecondaryAssessment), secondaryResponses.Count);
        }

        private static string GetSecondaryResponsePath(SecondaryResponseContract contract, IEnumerable<SecondaryResponseContract> references)
        {
            if (!contract.ParentID.HasValue)
            {
                return contract.Name;
            }

            var parent = references.Single(c => c.ID == contract.ParentID);

            return $"{GetSecondaryResponsePath(parent, references)}\\{contract.Name}";
        }

        /// <summary>
        /// Resolves or creates the parent first, then saves a new secondary assessment with
        /// ParentID -1 when it has no parent.
        /// </summary>
        private static int? CreateItem(SecondaryResponseContract contract, IEnumerable<SecondaryResponseContract> references)
        {
            var parentID = contract.ParentID;

            if (parentID.HasValue)
            {
                var parentContract = references.Single(c => c.ID == parentID);
                parentID = GetLookupItemID(parentContract, references);
            }

            var newSecondaryResponse = SecondaryResponse.NewAuditQuestionSecondaryAssessment();

            newSecondaryResponse.Name = contract.Name ?? string.Empty;
            newSecondaryResponse.ParentID = parentID ?? -1;

            newSecondaryResponse = (SecondaryResponse)newSecondaryResponse.Save();

            if (newSecondaryResponse.ID < 0 || newSecondaryResponse.IsNew || !newSecondaryResponse.IsValid)
            {
                ThrowItemNotFound(nameof(AuditQuestionSecondaryAssessment), newSecondaryResponse.Name);
            }

            return newSecondaryResponse.ID;
        }
        #endregion

        #region helper methods
        /// <summary>
        /// Always throws, so callers never continue after it.
        /// </summary>
        private static void ThrowItemNotFound(string type, string name)
        {
            throw new ItemNotFoundException($"{type} {name} could not be found and could not be created");
        }

        /// <summary>
        /// Returns the exception instead of throwing it so callers can use it in a throw expression
        /// inside the conditional operator.
        /// </summary>
        private static ApplicationException InvalidResultException(string type, int count)
        {
            return new ApplicationException($"Unexpected number of results from query {type}-{count}");
        }
        #endregion
    }
}
