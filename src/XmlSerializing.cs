using System.IO;
using System.Xml.Serialization;

/// <summary>
/// Saves objects to XML text and loads them back with XmlSerializer (public fields and properties).
/// </summary>
public static class XmlSerializing {

	public static T Load<T>(string xml) {
		XmlSerializer serializer = new XmlSerializer(typeof(T));
		using (StringReader reader = new StringReader(xml)) {
			return (T)serializer.Deserialize(reader);
		}
	}

	public static string SaveAsString<T>(T obj) {
		XmlSerializer serializer = new XmlSerializer(typeof(T));
		using (StringWriter writer = new StringWriter()) {
			serializer.Serialize(writer, obj);
			return writer.ToString();
		}
	}
}
