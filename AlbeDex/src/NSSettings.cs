/*
 * Saves and loads a type's public static fields as an XML file whose root is named after the type
 * and whose children are named after fields. Save and Load each skip readonly and const fields,
 * and they return false instead of throwing.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;

namespace AlbeDex
{
    /// <summary>
    /// Keeps a type's public static fields in an XML file, one element per field. A null field is
    /// left out of the file, and a field that the file lacks keeps its value.
    /// </summary>
    public static class NSSettings
    {
        public static bool Load(string path, Type type)
        {
            try
            {
                // A missing file gives false and leaves every field untouched.
                if (!File.Exists(path)) return false;
                XmlDocument doc = new XmlDocument();
                doc.Load(path);
                foreach (XmlNode node in doc.DocumentElement.ChildNodes)
                {
                    // An element with no matching public static field is ignored.
                    FieldInfo field = type.GetField(node.Name, BindingFlags.Public | BindingFlags.Static);
                    if (field == null || field.IsInitOnly || field.IsLiteral) continue;
                    Type ft = field.FieldType;
                    // Enums parse by name; other types go through Convert with the invariant
                    // culture, as Save wrote them, so 1.5 stays 1.5 under any locale.
                    object value = ft.IsEnum ? Enum.Parse(ft, node.InnerText)
                        : Convert.ChangeType(node.InnerText, ft, CultureInfo.InvariantCulture);
                    field.SetValue(null, value);
                }
                return true;
            }
            catch (Exception)
            {
                // A failure part way through keeps the values of fields already set.
                return false;
            }
        }

        public static bool Save(string path, Type type)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                XmlElement root = doc.CreateElement(type.Name);
                doc.AppendChild(root);
                foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    if (field.IsInitOnly || field.IsLiteral) continue;
                    object value = field.GetValue(null);
                    if (value == null) continue;
                    XmlElement e = doc.CreateElement(field.Name);
                    string text = Convert.ToString(value, CultureInfo.InvariantCulture);
                    // An empty string value gives an element with no text, which Load reads back
                    // as "".
                    if (text != "") e.InnerText = text;
                    root.AppendChild(e);
                }
                doc.Save(path);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
