/*
 * Reads optional attributes from an XML element and falls back to a default when the attribute is
 * absent; the bool overload builds on the string one.
 */
using System.Xml.Linq;
namespace Alsaren.AssemblyZip
{
    public static class XmlUtil
    {
        public static bool ParseAttributeValue(XElement element, string id, bool defaultValue)
        {
            // With an empty fallback, a missing attribute and an empty value both reach
            // defaultValue, and so does text bool.TryParse rejects, such as "yes".
            string value = ParseAttributeValue(element, id, string.Empty);
            if (!string.IsNullOrEmpty(value))
            {
                if (bool.TryParse(value, out bool result))
                {
                    return result;
                }
                else
                {
                    return defaultValue;
                }
            }
            else
            {
                return defaultValue;
            }
        }
        public static string ParseAttributeValue(XElement element, string id, string defaultValue = null)
        {
            XAttribute attribute = element.Attribute(id);
            if (attribute != null)
            {
                return attribute.Value;
            }
            else
            {
                return defaultValue;
            }
        }
    }
}
