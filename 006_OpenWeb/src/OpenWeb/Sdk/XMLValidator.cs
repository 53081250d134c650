using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;

namespace OpenWeb.Sdk
{
	/// <summary>
	/// XMLValidator checks XML content against an XML schema.
	/// </summary>
	public class XMLValidator
	{
		/// <summary>
		/// Any event passed here stops the parse with an exception, so only the first problem is
		/// ever reported.
		/// </summary>
		private void ValidationCallBack(object sender, ValidationEventArgs args)
		{
			throw new Exception("XML fails validation: " + args.Message);
		}

		/// <summary>
		/// Validates the content of a file against the given schema.
		/// </summary>
		public void Validate(FileInfo file, Stream xsd)
		{
			using(StreamReader reader = new StreamReader(file.FullName))
			{
				Validate(reader.ReadToEnd(), xsd);
			}
		}

		/// <summary>
		/// Validates an XML string against the given schema.
		/// </summary>
		public void Validate(string xml, Stream xsd)
		{
			// The xsd stream is read from its current position and left open. A second call with
			// the same stream needs it rewound first.
			XmlSchema schema = XmlSchema.Read(xsd, new ValidationEventHandler(ValidationCallBack));
			XmlSchemaSet schemaSet = new XmlSchemaSet();
			schemaSet.ValidationEventHandler += new ValidationEventHandler(ValidationCallBack);
			schemaSet.Add(schema);

			XmlReaderSettings settings = new XmlReaderSettings();
			settings.ValidationType = ValidationType.Schema;
			settings.Schemas.Add(schemaSet);

			using(XmlReader reader = XmlReader.Create(new StringReader(xml), settings))
			{
				// Validation only happens as the reader advances, so the whole document must be
				// read. The empty loop body does exactly that.
				while(reader.Read())
				{
				}
			}
		}
	}
}
