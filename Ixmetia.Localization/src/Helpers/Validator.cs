/*
 * Checks localization XML against an XSD schema embedded in the assembly, read once into a static
 * string when the class is first used. Any validation event, warnings included, becomes an
 * XmlSchemaValidationException with its message, so the first problem ends the validation.
 */
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;

namespace Ixmetia.Localization.Helpers
{
    public static class Validator
    {
        /// <summary>
        /// If the resource is missing, the StreamReader gets a null stream and throws, and the
        /// error surfaces as a TypeInitializationException.
        /// </summary>
        private static readonly string Schema = GetLocalizationDataShema();

        private static string GetLocalizationDataShema()
        {
            var assembly = Assembly.GetExecutingAssembly();
            const string resourceName = "Ixmetia.Localization.Resources.LocalizationDataShema.xsd";
            using (var stream = assembly.GetManifestResourceStream(resourceName))
            {
                using (var reader = new StreamReader(stream)) {
                    return reader.ReadToEnd();
                }
            }
        }

        public static void ValidateLocalizationDataXmlFile(string fileToValidate)
        {
            ValidateLocalizationDataXDocument(XDocument.Load(fileToValidate));
            
        }

        public static void ValidateLocalizationDataXDocument(XDocument fileToValidate)
        {
            var xtr = new XmlTextReader(new StringReader(Schema));

            var xmlSchemaSet = new XmlSchemaSet();
            // The empty string registers the schema with no target namespace.
            xmlSchemaSet.Add(string.Empty, xtr);
            fileToValidate.Validate(xmlSchemaSet, (o, e) => { throw new XmlSchemaValidationException(e.Message); });
        }
    }
}
