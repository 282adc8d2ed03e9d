/*
 * Validates an XML string against an XSD file and deserializes XML into a type with XmlSerializer.
 * Validation errors are rewrapped as ValidacaoException, while Deserializar lets serializer
 * exceptions pass through.
 */
using System.Xml.Serialization;

namespace SYMELIX.PetroleoGas.Infraestrutura.Comum
{
    public static class XmlUtil
    {
        public static void ValidaXmlSobreXsd(string xml, string xsdPath)
        {
            try
            {
                Validacoes.AsseguraArgumentoNaoVazio(xml, "XML não informado.", "001");

                var settings = new System.Xml.XmlReaderSettings();
                // A null namespace takes the target namespace declared in the schema file.
                settings.Schemas.Add(null, xsdPath);
                settings.ValidationType = System.Xml.ValidationType.Schema;
                settings.ValidationFlags |= System.Xml.Schema.XmlSchemaValidationFlags.ProcessInlineSchema;
                settings.ValidationFlags |= System.Xml.Schema.XmlSchemaValidationFlags.ProcessSchemaLocation;
                settings.ValidationFlags |= System.Xml.Schema.XmlSchemaValidationFlags.ReportValidationWarnings;
                using (var stringReader = new System.IO.StringReader(xml))
                {
                    var xmlReader = System.Xml.XmlReader.Create(stringReader, settings);
                    var doc = new System.Xml.XmlDocument();
                    // Loading pulls every node through the validating reader, and the document
                    // itself is discarded. With no event handler attached, a schema error is
                    // thrown here.
                    doc.Load(xmlReader);
                }
            }
            catch (ValidacaoException)
            {
                // Must stay before the general catch so the empty-XML code 001 is not rewrapped as
                // 002.
                throw;
            }
            catch (System.Xml.Schema.XmlSchemaValidationException ex)
            {
                throw new ValidacaoException("XML mal formado: " + ex.Message + " (linha " + ex.LineNumber + ")", ex, "002");
            }
            catch (System.Exception ex)
            {
                // Other failures, such as XML that isn't well formed or a schema that can't be
                // loaded, report the innermost message.
                throw new ValidacaoException("XML mal formado: " + ex.GetBaseException().Message, ex, "002");
            }
        }

        public static T Deserializar<T>(string xml)
        {
            // T needs a parameterless constructor; the instance serves only to get its type and is
            // replaced by the deserialized object.
            T entidade = System.Activator.CreateInstance<T>();

            XmlSerializer serializer = new XmlSerializer(entidade.GetType());

            using (var stringReader = new System.IO.StringReader(xml))
            {
                var xmlReader = System.Xml.XmlReader.Create(stringReader);
                entidade = (T)serializer.Deserialize(xmlReader);
            }

            return entidade;
        }
    }
}
