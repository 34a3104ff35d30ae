/*
 * Stand-in for the XMLSafeSave package: keeps one object in one XML file with
 * System.Xml.Serialization. The game passes false for the last argument, meaning the file is plain
 * XML (the shipped cell files are copied in as plain text and loaded the same way); this stand-in
 * only reads and writes plain XML.
 */
using System.IO;
using System.Xml.Serialization;

namespace XMLSafeSave
{
	public class XmlDataStorage<T> where T : new()
	{
		XmlSerializer serializer = new XmlSerializer(typeof(T));

		/// <summary>Writes data to path as XML, replacing any file there.</summary>
		public void Save(T data, string path, bool encrypted)
		{
			using (FileStream stream = new FileStream(path, FileMode.Create)) {
				serializer.Serialize(stream, data);
			}
		}

		/// <summary>
		/// Reads the object back from path. A missing or unreadable file gives a new T(), which for
		/// a cell has every exit at -1: the mark the game takes for unusable data.
		/// </summary>
		public T Load(string path, bool encrypted)
		{
			if (!File.Exists(path)) {
				return new T();
			}
			try {
				using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read)) {
					object data = serializer.Deserialize(stream);
					return data == null ? new T() : (T)data;
				}
			} catch (System.InvalidOperationException) {
				return new T();
			}
		}
	}
}
