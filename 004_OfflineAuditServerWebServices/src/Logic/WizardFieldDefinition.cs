#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using OfflineAudit.Client.BusinessObjects.Helpers;

#endregion // Using Directives

namespace OfflineAudit.Server.WebServices.Logic
{
    /// <summary>
    /// Maps wizard field names, taken as property names of T, onto setters for the contract
    /// TContract. A special-field action takes precedence over an expression mapping for the same
    /// name.
    /// </summary>
    public abstract class WizardFieldDefinition<T, TContract>
    {
        // We use these two collections (the same thing by the looks of it) to map the field code to the related properties (e.g. the dates, the duration, etc.).
        // The mandatory field expressions are used when we need to compare the "mandatory" attribute to the "optional" attribue, for example the electonic signature
        // and the second pair of initials; both are linked, but the drawing can be made non-mandatory but the signatures can be made mandatory
        protected readonly Dictionary<string, Expression<Func<TContract, object>>> mFieldExpressions = new Dictionary<string, Expression<Func<TContract, object>>>();
        /// <summary>
        /// Optional mapping from a field to the contract property that stores whether the field is
        /// required. Only the three-argument AddField fills it.
        /// </summary>
        protected readonly Dictionary<string, Expression<Func<TContract, object>>> mMandatoryFieldExpressions = new Dictionary<string, Expression<Func<TContract, object>>>();

        /// <summary>
        /// We use this when handling non-default fields (custom fields, yes/no fields etc.).
        /// </summary>
        protected readonly Dictionary<string, Action<TContract, bool, object>> mSpecialFields = new Dictionary<string, Action<TContract, bool, object>>(); 


        /// <summary>
        /// AddWizardFields is a virtual call from the constructor, so the derived override runs
        /// before the derived constructor body. It must not rely on fields that the derived
        /// constructor sets.
        /// </summary>
        protected WizardFieldDefinition(TContract wizard)
        {
            WizardContract = wizard;
            AddWizardFields();
        }

        /// <summary>
        /// When overridden by the derived class, adds the available fields to the Dictionary and aligns them with the respective properties.
        /// </summary>
        protected abstract void AddWizardFields();

        /// <summary>
        /// Some fields don't have a direct relation to their properties (custom fields, for example), so we need to handle them in a separate way.
        /// </summary>
        /// <param name="expression">The main property expression (the name of the property and its reference to the wizard object).</param>
        /// <param name="action">The action we will take (most likely to set the isMandatory and value properties.</param>
        protected void AddField(Expression<Func<T, object>> expression, Action<TContract, bool, object> action)
        {
            // Get the strong name of the property we need to set
            string name = ExpressionHelper.PropertyName(expression);
            // The first registration for a name wins, and later duplicates are ignored without
            // error.
            if (!mSpecialFields.ContainsKey(name)) mSpecialFields.Add(name, action);
        } // protected void AddField(Expression<Func<T, object>> expression, Action<TContract, bool, object> action)

        protected void AddField(Expression<Func<T, object>> expression, Expression<Func<TContract, object>> contractExpression)
        {
            // Get the strong name of the property we need to set
            string name = ExpressionHelper.PropertyName(expression);
            // The first registration wins, and duplicates are ignored.
            if (!mFieldExpressions.ContainsKey(name)) mFieldExpressions.Add(name, contractExpression);
        } // protected void AddField(Expression<Func<T, object>> expression, Expression<Func<TContract, object>> contractExpression)

        /// <summary>
        /// Overload of the AddField method; this time including the mandatory field expression
        /// </summary>
        /// <param name="expression"></param>
        /// <param name="contractExpression"></param>
        /// <param name="mandatoryFieldExpression"></param>
        protected void AddField(Expression<Func<T, object>> expression, Expression<Func<TContract, object>> contractExpression, Expression<Func<TContract, object>> mandatoryFieldExpression)
        {
            // Get the strong name of the property we need to set
            string name = ExpressionHelper.PropertyName(expression);
            // If a mapping already exists for this name, it is kept, but the mandatory expression
            // is still added when that name has none.
            AddField(expression, contractExpression);
            if (!mMandatoryFieldExpressions.ContainsKey(name)) mMandatoryFieldExpressions.Add(name, mandatoryFieldExpression);
        } // protected void AddField(Expression<Func<T, object>> expression, Expression<Func<TContract, object>> contractExpression, Expression<Func<TContract, object>> mandatoryFieldExpression)

        /// <summary>
        /// Sets one field on WizardContract. Field names that are not mapped are ignored. A null
        /// value, or a field name with no matching property on T, leaves the value unchanged, but
        /// the required flag is still applied.
        /// </summary>
        public void AddFieldFromWizard(string fieldName, bool isRequired, object value)
        {
            // Convert the value to the type specified by the property
            object convertedValue = null;
            if (value != null)
            {
                // Get the property descriptor for the property we're setting to get the proper type
                PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(typeof (T));
                PropertyDescriptor currentProperty = null;
                // The property lookup ignores case, while the dictionary lookups below are
                // case-sensitive.
                currentProperty = properties.Find(fieldName, true);
                if (currentProperty != null)
                {
                    // Convert.ChangeType throws if the value cannot convert to the property type,
                    // for example a text value for an int property.
                    convertedValue = Convert.ChangeType(value, currentProperty.PropertyType);
                }
            }

            // If the dictionary contains the reference, then we need to use the action from the dictionary instead
            if (mSpecialFields.ContainsKey(fieldName))
            {
                Action<TContract, bool, object> action = mSpecialFields[fieldName];
                // Special actions receive null when the value is null or the property was not
                // found, and they must handle that case.
                action(WizardContract, isRequired, convertedValue);
            }
            else
            {
                // Find the expression for the field that is currently being populated for the wizard (e.g. "CompletedBy1Name")
                Expression<Func<TContract, object>> fieldExpression = mFieldExpressions.ContainsKey(fieldName) ? mFieldExpressions[fieldName] : null;
                if (fieldExpression == null) return;
                Expression<Func<TContract, object>> mandatoryFieldExpression = mMandatoryFieldExpressions.ContainsKey(fieldName) ? mMandatoryFieldExpressions[fieldName] : null;

                // Set whether the field is mandatory.
                if (mandatoryFieldExpression != null) ExpressionHelper.SetPropertyValue(mandatoryFieldExpression, WizardContract, isRequired);

                // Set the value
                if (convertedValue != null)
                    ExpressionHelper.SetPropertyValue(fieldExpression, WizardContract, convertedValue);
            } // else - if (mSpecialFields.ContainsKey(fieldName))

        } // public void AddFieldFromWizard(string fieldName, bool isRequired, object value)

        public TContract WizardContract { get; private set; }

    } // public abstract class WizardFieldDefinition
} // namespace
