/*
 * Turns a list of RemoteDeviceUser objects into a Base64 string of its XML form and back, so the
 * list can travel as plain text; GetAsString and GetFromString are inverses built on the same
 * serializer type.
 */
using System.Collections.Generic;
using System;
using System.Xml.Serialization;
using System.IO;

namespace RE434_Manager.Logic.Clipboard
{
    public class ClipboardDataProvider
    {
        public static string GetAsString(List<RemoteDeviceUser> users)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(List<RemoteDeviceUser>));
            MemoryStream stream = new MemoryStream();
            serializer.Serialize(stream, users);

            string base64string = Convert.ToBase64String(stream.ToArray());
            stream.Close();

            return base64string;
        }

        /// <summary>
        /// Throws FormatException if the text is not valid Base64, before any XML is read.
        /// </summary>
        public static List<RemoteDeviceUser> GetFromString(string base64string)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(List<RemoteDeviceUser>));
            byte[] bytes = Convert.FromBase64String(base64string);
            MemoryStream stream = new MemoryStream(bytes);

            List<RemoteDeviceUser> users = (List<RemoteDeviceUser>)serializer.Deserialize(stream);
            stream.Close();
            return users;
        }
    }
}
