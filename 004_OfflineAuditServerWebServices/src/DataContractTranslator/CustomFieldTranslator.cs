/*
 * Collects the custom field labels shown to clients as CustomFieldContract objects.
 * GetCustomFields loads the customised field list into mFieldList, then filters its labels twice
 * by key prefix: first "Incident." and then "Audit.". GetFieldsForPath reads mFieldList, so it
 * only works after GetCustomFields has set that field.
 */
using System.Collections;
using System.Collections.Generic;
using OblaVo.Bacchus.BusinessObjects.Common;
using OfflineAudit.DataContracts;

namespace OfflineAudit.Server.WebServices.DataContractTranslator
{
    internal class CustomFieldTranslator
    {
        /// <summary>
        /// Set on every GetCustomFields call and read by GetFieldsForPath, so a fresh list is used
        /// on each call.
        /// </summary>
        private CustomisedFieldList mFieldList;

        public IEnumerable<CustomFieldContract> GetCustomFields()
        {
            var customFields = new List<CustomFieldContract>();

            mFieldList = CustomisedFieldList.GetCustomisedFieldList();

            // The "Incident." group is added before the "Audit." group, so the result keeps that
            // order.
            customFields.AddRange(GetCapaCustomFields());
            customFields.AddRange(GetAuditCustomFields());

            return customFields;
        }

        private IEnumerable<CustomFieldContract> GetAuditCustomFields()
        {
            return GetFieldsForPath("Audit.");
        }

        private IEnumerable<CustomFieldContract> GetCapaCustomFields()
        {
            return GetFieldsForPath("Incident.");
        }

        private IEnumerable<CustomFieldContract> GetFieldsForPath(string path)
        {
            var customFields = new List<CustomFieldContract>();
            // Each entry of CustomLabels is treated as a DictionaryEntry. Entries with non-string
            // keys are skipped, and keys matching neither prefix are dropped.
            foreach (var de in mFieldList.CustomLabels)
            {
                var entry = (DictionaryEntry)de;
                if (entry.Key is string)
                {
                    var key = (string)entry.Key;
                    if (key.StartsWith(path))
                    {
                        // The full key, prefix included, becomes FieldName, for example
                        // "Audit.Title". The entry's value is cast to ServicedCustomisationInfo,
                        // and its Label becomes CustomValue.
                        customFields.Add(new CustomFieldContract()
                        {
                            FieldName = key,
                            CustomValue = ((OblaVo.Bacchus.Security.Common.ServicedCustomisationInfo)entry.Value).Label
                        });
                    }
                }
            }
            return customFields;
        }
    }
}
