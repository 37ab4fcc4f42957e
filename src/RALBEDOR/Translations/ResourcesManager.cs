/*
 * Loads translation data from the XML TextAsset named resources with XmlSerializer and looks
 * entries up by id. The data sit in one static ResourcesData field. The constructor fills it, or
 * GetString and GetTerm fill it on their first use. GetString returns the text at the active
 * language's index in an entry's Languages. A missing id logs a ready-to-paste XML snippet built
 * by GetXmlItemText. Translation and ResourcesData define the XML shape: a Resources root with a
 * TRANSLATIONS list of TRANSLATION elements, each with an Id attribute, a TERM element and a
 * LANGUAGES array.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Xml.XPath;
using System;
using System.Xml;
using System.Text;
using System.IO;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace RALBEDOR.Translations
{
    /// <summary>
    /// Main class of translation, deserialize the .xml file
    /// </summary>
    public class ResourcesManager
    {
        /// <summary>
        /// Shared by every static member; null until the first lookup or construction.
        /// </summary>
        static ResourcesData resources;
        /// <summary>
        /// Constructing an instance reloads the shared data, replacing whatever an earlier load
        /// stored.
        /// </summary>
        public ResourcesManager()
        {
            filename = "resources";
            resources = LoadFromResources(filename);
        }
        static string filename = "resources";

        /// <summary>
        /// Writes the shared data as XML to path, creating or overwriting the file; failures are
        /// logged, not thrown.
        /// </summary>
        public static void Save(string path)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(ResourcesData));
                using (FileStream stream = new FileStream(path, FileMode.Create))
                {
                    serializer.Serialize(stream, resources);
                }
            }
            catch (Exception e)
            {
                Debug.Log("Erro save " + e.Message);
            }
        }

        /// <summary>
        /// Load the file
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        private static ResourcesData LoadFromResources(string filename)
        {
            // A missing TextAsset leaves fileContent null, so reading its text throws and the
            // catch returns empty data with no translations.
            try
            {
                var fileContent = Resources.Load<TextAsset>(filename);

                return DeserializeObject(fileContent.text);
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
                return new ResourcesData();
            }
        }

        /// <summary>
        /// Serializes an object.
        /// </summary>
        /// <param name="pObject">Object to serialize.</param>
        private static string SerializeObject(ResourcesData pObject)
        {
            try
            {
                System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
                XmlSerializer xs = new XmlSerializer(typeof(ResourcesData));
                // Writes into an in-memory buffer with big-endian UTF-16, the same encoding
                // BytesToString uses to turn the bytes back into a string.
                using (XmlTextWriter xmlTextWriter = new XmlTextWriter(new MemoryStream(), System.Text.Encoding.BigEndianUnicode))
                {
                    xmlTextWriter.Formatting = Formatting.Indented;
                    xs.Serialize(xmlTextWriter, pObject);
                    return BytesToString(((MemoryStream)xmlTextWriter.BaseStream).ToArray());
                }
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Deserializes an xml text
        /// </summary>
        /// <param name="pXmlizedString">Xml text.</param>
        private static ResourcesData DeserializeObject(string pXmlizedString)
        {
            // Null or empty text gives empty data rather than an exception.
            if (string.IsNullOrEmpty(pXmlizedString))
                return new ResourcesData();

            try
            {
                System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
                XmlSerializer xs = new XmlSerializer(typeof(ResourcesData));
                // The text is turned back into bytes with the same big-endian UTF-16 encoding that
                // SerializeObject and BytesToString use.
                using (MemoryStream memoryStream = new MemoryStream(StringToBytes(pXmlizedString)))
                {
                    return (ResourcesData)xs.Deserialize(memoryStream);
                }
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
				// On a parse failure, builds four sample entries with two texts each. It stores
				// them in the shared field and returns that same object, so the shared data are
				// replaced even when the call came from LoadFromResources.
				var listTranslation = new List<Translation>();
				listTranslation.Add(new Translation(0, "Play", new string[] {"Play", "Jogar" }));
				listTranslation.Add(new Translation(1, "Options", new string[] {"Options", "Opções" }));
				listTranslation.Add(new Translation(2, "Shop", new string[] {"Shop", "Loja" }));
				listTranslation.Add(new Translation(3, "Coins", new string[] {"Coins", "Moedas" }));
				if (resources == null) resources = new ResourcesData();
				resources.Translations = listTranslation;
                // Logs the sample data as XML, in the same shape the loader expects.
                Debug.LogWarning(SerializeObject(resources));
                return resources;
            }
        }

        static string BytesToString(byte[] characters)
        {
            return Encoding.BigEndianUnicode.GetString(characters, 0, characters.Length);
        }

        static byte[] StringToBytes(string pXmlString)
        {
            return Encoding.BigEndianUnicode.GetBytes(pXmlString);
        }

        #region Interface
        /// <summary>
        /// Get the translated string
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static string GetString(int id)
        {
            // Loads on first use; load failures still yield a ResourcesData object, so later calls
            // reuse it.
            if (resources == null) resources = LoadFromResources(filename);

            // When ids repeat, the first matching entry wins.
            var translation = resources.Translations.FirstOrDefault(i => i.Id == id);
            if (translation == null)
            {
                // The snippet uses the default placeholder term and the missing id, ready to fill
                // in.
                Debug.LogWarning("Translation don't exist\n" + "Copy the code bellow to the resources file  resources.xml \n\n" + GetXmlItemText(id));
                return "Translation don't exist";
            }
            // Indexes Languages by the active language number, so each entry must list its
            // languages in enum order and hold at least ActiveLanguage + 1 elements; the value
            // attribute is not consulted.
            return translation.Languages[TranslationsLanguages.ActiveLanguage].Text;
        }

        /// <summary>
        /// Get the Key of the translation
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static string GetTerm(int id)
        {
            if (resources == null) resources = LoadFromResources(filename);

            var translation = resources.Translations.FirstOrDefault(i => i.Id == id);
            if (translation == null)
            {
                Debug.LogWarning("Translation don't exist\n" + "Copy the code bellow to the resources file  resources.xml \n\n" + GetXmlItemText(id));
                // Fallback term is Term_ plus the id, for example id 7 gives Term_7.
                return "Term_" + id;
            }
            return translation.Term;
        }

        /// <summary>
        /// Gets the xml text item, use to easily copy it to resources.xml where you shouldn't write manually.
        /// </summary>
        /// <param name="id">Identifier.</param>
        /// <returns>The item text.</returns>
        public static string GetXmlItemText(int id = -1, string term = "Insert_a_Term")
        {
            // Builds one TRANSLATION element in the same shape XmlSerializer reads, indented for
            // pasting inside TRANSLATIONS; the defaults give Id -1 and a placeholder term.
            string itemText = "\t\t<TRANSLATION Id=\"" + id + "\">" +
                    "\n\t\t\t<TERM>" + term + "</TERM>" +
                    "\n\t\t\t<LANGUAGES>" +
                    "\n";

            // One Language element per enum value in index order, each with placeholder text
            // formed as pathIn followed by the language name.
            for (int i = 0; i < TranslationsLanguages.LanguagesCount; i++)
            {
                string name = ((TranslationsLanguages.Languages)i).ToString();
                itemText +=

                "\t\t\t\t<Language value=\"" + name + "\">" +
                        "\n\t\t\t\t\t<Text>pathIn" + name + "</Text>" +
                        "\n\t\t\t\t</Language>" +
                        "\n";
            }

            itemText +=
                    "\t\t\t</LANGUAGES>" +
                    "\n\t\t</TRANSLATION>" +
                    "\n";
            return itemText;
        }
        #endregion
    }

    #region XML Structure
    /// <summary>
    /// No matter the change we make on the localization texts, it always looks for specific ids and languages. The structure for a Translation is simple as you can see down bellow
    /// </summary>
    [System.Serializable]
    public class Translation
    {
        /// <summary>
        /// Lookup key compared by GetString and GetTerm.
        /// </summary>
        [XmlAttribute("Id")]
        public int Id = 0;

        [XmlElement("TERM")]
        public string Term;

        [XmlArray("LANGUAGES")]
        public Language[] Languages;

        /// <summary>
        /// Parameterless constructor that XmlSerializer needs to create instances.
        /// </summary>
        public Translation() { }

        /// <summary>
        /// Builds one Language per configured language, named from the enum. Extra strings are
        /// ignored and missing ones get No_Translation. For example, with three languages and two
        /// strings, slot 2 gets No_Translation.
        /// </summary>
        public Translation(int id, string name, string[] translations)
        {
            this.Id = id;
            this.Term = name;
            Languages = new Language[TranslationsLanguages.LanguagesCount];

            for (int i = 0; i < Languages.Length; i++)
            {
                if (translations.Length > i)
                    Languages[i] = new Language(translations[i], ((TranslationsLanguages.Languages)i).ToString());
                else
                    Languages[i] = new Language("No_Translation", ((TranslationsLanguages.Languages)i).ToString());
            }
        }

        /// <summary>
        /// Value is written as an attribute holding the language name; Text becomes a child
        /// element.
        /// </summary>
        public class Language
        {
            [XmlAttribute("value")]
            public string Value;

            public string Text;
            public Language() { }
            public Language(string text, string language)
            {
                Text = text;
                Value = language;
            }
        }
    }


    /// <summary>
    /// The class of the .xml file
    /// </summary>
    [System.Serializable]
    [XmlRoot("Resources")]
    public class ResourcesData
    {
        /// <summary>
        /// Starts with an empty list, so new instances, including those returned when loading
        /// fails, can be searched at once.
        /// </summary>
        public ResourcesData()
        {
            this.Translations = new List<Translation>();
        }

        /// <summary>
        ///The translations that contain all languages of this resources file
        /// </summary>
        [XmlArray("TRANSLATIONS")]
        [XmlArrayItem("TRANSLATION")]
        public List<Translation> Translations { get; set; }
    }
    #endregion
}
