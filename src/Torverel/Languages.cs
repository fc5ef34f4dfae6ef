using System.Collections.Generic;
using UnityEngine;
using System.Xml;

namespace Torverel
{
    /// <summary>
    /// Handles translation of text in the app. A variable from this class can be passed to any of the TextViewGroups listed in the class TextViewAdapter so that their textViews will set itself according to the current language. 
    /// It contains methods to get the strings file, wich will contain the the translated text for the given tag, according to the current language.
    /// </summary>
    public class Languages
    {
        public readonly Dictionary<string, string> Strings;

        public Languages()
        {
            // Resources.Load takes a path relative to a Resources folder with no file extension,
            // so this resolves to XmlFiles/<language folder>/strings.
            string path = "XmlFiles/" + LanguageController.GetLangFolder() + "/strings";

            TextAsset textAsset = Resources.Load(path, typeof(TextAsset)) as TextAsset;
            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs or entities are not fetched while parsing.
            doc.XmlResolver = null;

            doc.LoadXml(textAsset.text);

            // The root element is expected to be the last node, after any XML declaration or
            // comments.
            XmlNode node = doc.LastChild;

            if (node.Name != "strings")
            {
                // A wrong root name is only logged; its children are still read.
                Debug.LogError("Failed to load strings.xml");
            }

            int total = node.ChildNodes.Count;
            XmlNode currentNode = null;

            Strings = new Dictionary<string, string>();

            for (int i = 0; i < total; i++)
            {
                try
                {
                    currentNode = node.ChildNodes.Item(i);
                    // A repeated tag makes Add throw, so the first value is kept and later ones
                    // are logged and skipped.
                    Strings.Add(currentNode.Name, currentNode.InnerText);
                }
                catch (System.ArgumentException err)
                {
                    Debug.Log("ERROR ETIQUETA REPETIDA: " + err.Message);
                    Debug.Log("ETIQUETA => " + currentNode.Name);
                }

            }
        }
    }
}
