// Stand-in for the Enterprise Library configuration block, which can't be had here: it reads the
// section's settings object from "<section>.config" beside the program, anew on each call. The
// file's root element is the object serialized by XmlSerializer, and its "type" attribute names
// the object's type.
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Microsoft.Practices.EnterpriseLibrary.Configuration
{
	public static class ConfigurationManager
	{
		public static object GetConfiguration(string sectionName)
		{
			XmlDocument document = new XmlDocument();
			document.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, sectionName + ".config"));

			Type type = Type.GetType(document.DocumentElement.GetAttribute("type"), true);
			return new XmlSerializer(type).Deserialize(new XmlNodeReader(document.DocumentElement));
		}
	}
}
