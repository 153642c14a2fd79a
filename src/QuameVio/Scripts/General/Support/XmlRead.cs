/*
 * Loads the localized text table from the quamevio_texts resource before the first scene and
 * serves strings by ID in the active language. Each allTexts/text element becomes a Line keyed by
 * its first attribute, holding one string per child element, with the element name as the language
 * key. GetText looks up the active language, falls back to English and reports the fallback
 * through a callback. It then expands inline markers into TextMeshPro tags and line breaks.
 */
using System.Collections.Generic;
using System.Xml;
using TMPro;
using UnityEngine;

public static class XmlRead {
    const bool debugXML = false;
    static Dictionary<string, Line> lines;
    public static TMP_FontAsset ChineseFont;

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    public static void LoadXML() {
        lines = new Dictionary<string, Line>();
        TextAsset textXml = Resources.Load("quamevio_texts") as TextAsset;

        XmlDocument xmlDoc = new XmlDocument();
        // Turns off resolving of external resources such as DTDs and entities while parsing.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(textXml.text);

        var nodeList = xmlDoc.SelectNodes("allTexts/text");
        for (int t = 0; t < nodeList.Count; t++) {
            string id = nodeList[t].Attributes[0].InnerText;
            Line newLine = new Line();

            for (int c = 0; c < nodeList[t].ChildNodes.Count; c++) {
                newLine.Add(nodeList[t].ChildNodes[c].Name, nodeList[t].ChildNodes[c].InnerText);
            }
            // A duplicate ID, or a repeated language inside one text, makes Dictionary.Add throw.
            lines.Add(id, newLine);
        }

        ChineseFont = Resources.Load<TMP_FontAsset>("Chinese");
    }

    public static string GetText(string ID, System.Action setDefault = null) {
        if (ID == string.Empty) return "No text defined for that ID";

        if (lines == null) LoadXML();

        if (lines.TryGetValue(ID, out Line selectedLine))
        {
            var text = selectedLine.GetString(setDefault);
            return Parse(text);
        }
        return "No text defined for that ID";
    }

    class Line {
        readonly Dictionary<string, string> languageStrings = new Dictionary<string, string>();
        public void Add( string language, string line ) {
            languageStrings.Add(language, line);
        }
        public string GetString(System.Action setDefault) {
            languageStrings.TryGetValue(LanguageSet.XML_Key, out string text);
            if (string.IsNullOrEmpty(text))
            {
                languageStrings.TryGetValue("en", out text);
                setDefault?.Invoke();
            }
            return text;
        }
    }

    static string Parse( string text ) {
        text = text.Replace("#r", "<align=\"right\">");
        text = text.Replace("#l", "<align=\"left\">");
        text = text.Replace("#c", "<align=\"center\">");
        // The double marker must be replaced before the single one. This way "A #n #n B" becomes A
        // and B separated by two line breaks.
        text = text.Replace(" #n #n ", "\r\n\r\n");
        text = text.Replace(" #n ", "\r\n");
        text = text.Replace("🕑", TimeCounter.GetMinutes);
        return text;
    }
}
