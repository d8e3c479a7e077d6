using System.IO;
using System.Xml.Serialization;

namespace LidarWare.Tools
{
    public static class Serializer
    {
        /// <summary>
        /// The object as XmlSerializer writes it; a null object gives a nil root element.
        /// </summary>
        public static string ToXmlString<T>(T obj)
        {
            using (StringWriter writer = new StringWriter())
            {
                new XmlSerializer(typeof(T)).Serialize(writer, obj);
                return writer.ToString();
            }
        }
    }
}
