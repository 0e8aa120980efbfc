/*
 * Gives XML-deserialized classes two services through reflection: default values and graph
 * validation. The constructor copies every [DefaultValue] onto its property before the
 * XmlSerializer sets anything, so values from the XML overwrite those defaults. Setters of
 * value-type properties in derived classes call MarkPropertyAsInitialized, which records the
 * property name in a per-instance set. Validate, called once deserialization has finished, walks
 * public properties and collection items depth first. It checks each ValidationAttribute and
 * consults that set for [Required] value types. The first failure throws ValidationException with
 * the chain of object types leading to the bad object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;

namespace DRASATOR.DeviceDescription.Parser.XmlClasses
{
    public abstract class XmlBaseClass
    {
        /// <summary>
        /// Names of properties whose setters ran on this instance; only read by Validate for
        /// [Required] value-type properties.
        /// </summary>
        private HashSet<string> mInitializedProperties;

        protected XmlBaseClass()
        {
            // Must be created before InitDefaultValues, because SetValue runs property setters
            // that may call MarkPropertyAsInitialized.
            this.mInitializedProperties = new HashSet<string>();
            XmlBaseClass.InitDefaultValues(this);
        }

        /// <summary>This method will recursively validate this object graph.
        /// This requires to be called after deserialization to make sure object graph is valid.</summary>
        public void Validate()
        {
            XmlBaseClass.Validate(this, new List<XmlBaseClass>());
        }

        /// <summary>
        /// For example, MarkPropertyAsInitialized(() =&gt; Decimals) adds "Decimals"; the
        /// XmlSerializer calls the setter only when the attribute is present in the XML.
        /// </summary>
        protected void MarkPropertyAsInitialized(Expression<Func<object>> exp)
        {
            this.mInitializedProperties.Add(XmlBaseClass.GetPropertyName(exp));
        }

        /// <summary>
        /// Works for value-type members, where converting to object wraps the member access in a
        /// Convert node; for a reference-type member the body is not a UnaryExpression and the cast
        /// itself throws.
        /// </summary>
        protected static string GetPropertyName(Expression<Func<object>> exp)
        {
            var memberExp = ((UnaryExpression)exp.Body).Operand as MemberExpression;
            if (memberExp == null || memberExp.Member == null || string.IsNullOrEmpty(memberExp.Member.Name))
            {
                throw new ArgumentOutOfRangeException("exp", "Unable to extract property name from specified expression.");
            }

            return memberExp.Member.Name;
        }

        private static void InitDefaultValues(XmlBaseClass xmlBaseClass)
        {
            // Public properties, inherited ones included; the conversion turns, e.g.,
            // [DefaultValue(0)] on a float property from boxed int 0 into 0f, which SetValue would
            // not do by itself.
            var props = xmlBaseClass.GetType().GetProperties();

            foreach (PropertyInfo prop in props)
            {
                var attrs = prop.GetCustomAttributes(typeof(DefaultValueAttribute), true);

                foreach (object attr in attrs)
                {
                    var defaultValueAttr = (DefaultValueAttribute)attr;
                    var value = defaultValueAttr.Value;

                    // Examples:: 
                    // [DefaultValue(1)] => Int32
                    // [DefaultValue(XmlPermissionLevel.Administrator)] => CustonEnum
                    // [DefaultValue(false)] => Boolean
                    prop.SetValue(xmlBaseClass, Convert.ChangeType(value, prop.PropertyType, CultureInfo.InvariantCulture), null);
                }
            }
        }

        /// <summary>
        /// objectPath is the chain from the root to the current object. A null argument returns at
        /// once, which also covers items that the callers cast with "as" when they are not
        /// XmlBaseClass.
        /// </summary>
        private static void Validate(XmlBaseClass xmlBaseClass, List<XmlBaseClass> objectPath)
        {
            if (xmlBaseClass == null)
                return;

            objectPath.Add(xmlBaseClass);

            var props = xmlBaseClass.GetType().GetProperties();
            foreach (PropertyInfo prop in props)
            {
                // Non-indexed read of the current value; the same value is checked below and then
                // recursed into.
                var propValue = prop.GetValue(xmlBaseClass, BindingFlags.GetProperty, null, null, null);

                var attrs = prop.GetCustomAttributes(typeof(ValidationAttribute), true);
                foreach (object attr in attrs)
                {
                    var isValidationRequired = true;
                    var validationAttr = (ValidationAttribute)attr;

                    // A [Required] int holding 0 is not null, so RequiredAttribute.IsValid accepts
                    // it. Here the initialized set decides: an XmlUnitItem without a Decimals
                    // attribute never ran its setter, so isValidationRequired is false and
                    // validation throws with the "not initialized" suffix.
                    if (prop.PropertyType.IsValueType && attr is RequiredAttribute)
                    {
                        // Special handling for "value type properties".
                        // value types (like int, bool, enum = allways initialized. )
                        // Only if the property was marked as initialized during deserialization its value is accepted.
                        isValidationRequired = xmlBaseClass.mInitializedProperties.Contains(prop.Name);
                    }
                    // A [Required] string also fails on "" because RequiredAttribute rejects empty
                    // strings by default. A custom ErrorMessage replaces the generated text, but
                    // the object path is still appended.
                    if (!validationAttr.IsValid(propValue) || !isValidationRequired)
                    {
                        var propValueAsString = propValue == null ? "null" : propValue.ToString();
                        var className = xmlBaseClass.GetType().Name;
                        var exceptionMessage = string.IsNullOrEmpty(validationAttr.ErrorMessage)
                            ? string.Format(CultureInfo.InvariantCulture, "Validation fail for property '{0}' in object '{1}'. Invalid value = '{2}'{3}", prop.Name, className, propValueAsString, isValidationRequired ? "" : ". Specified value is required but not initialized during deserialization.")
                            : validationAttr.ErrorMessage;

                        exceptionMessage += Environment.NewLine + GetObjectInfoFromObjectPath(objectPath);
                        throw new ValidationException(exceptionMessage);
                    }
                }

                // call validation recursive ...
                var propValueAsIEnumerable = propValue as IEnumerable;
                // Strings are IEnumerable too, so they take this branch; each char is not an
                // XmlBaseClass and returns at once. Object[] items are checked only if they derive
                // from XmlBaseClass.
                if (propValueAsIEnumerable != null)
                {
                    // Collection => call validation for each collection item
                    foreach (var collectionItem in propValueAsIEnumerable)
                    {
                        XmlBaseClass.Validate((collectionItem as XmlBaseClass), objectPath);
                    }
                }
                else
                {
                    XmlBaseClass innerXmlBaseClass = propValue as XmlBaseClass;
                    XmlBaseClass.Validate(innerXmlBaseClass, objectPath);
                }
            }
            // Removal keeps siblings out of the path reported for later failures; after a throw it
            // is skipped, but the walk has ended anyway.
            objectPath.Remove(xmlBaseClass);
        }

        /// <summary>
        /// Produces, e.g., "XmlDeviceDescription-&gt;XmlDeviceDefinitions-&gt;XmlEnumerationItem",
        /// then one "Name = value" line per property of the last object. The path is non-empty
        /// whenever Validate calls this, because the failing object was added first.
        /// </summary>
        static string GetObjectInfoFromObjectPath(List<XmlBaseClass> objectpath)
        {
            var objectsAsString = new StringBuilder();

            foreach (var obj in objectpath)
            {
                if (objectsAsString.Length > 0)
                    objectsAsString.Append("->");

                objectsAsString.Append(obj.GetType().Name);
            }

            objectsAsString.AppendLine();

            var lastObj = objectpath[objectpath.Count - 1];
            var objProps = lastObj.GetType().GetProperties();

            foreach (PropertyInfo prop in objProps)
            {
                objectsAsString.AppendFormat("{0} = {1}", prop.Name, ConvertvaluetoString(prop.GetValue(lastObj, null))).AppendLine();
            }

            return objectsAsString.ToString();
        }

        /// <summary>
        /// Null becomes "&lt;null&gt;" here, while the main message uses "null".
        /// </summary>
        static string ConvertvaluetoString(object value)
        {
            var result = "<null>";
            if (value != null)
                result = value.ToString();
            return result;
        }
    }
}
