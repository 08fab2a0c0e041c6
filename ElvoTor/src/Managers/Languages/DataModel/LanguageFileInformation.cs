/*
 * Holds one fully loaded language: its ID, its native and English names, and its texts keyed first
 * by group and then by text ID. The constructor starts Texts empty, so adding to it never meets a
 * null dictionary.
 */
using System;
using System.Collections.Generic;

namespace ElvoTor.Managers.Languages.DataModel
{
    public class LanguageFileInformation : IDisposable
    {
        public Dictionary<String, Dictionary<String, String>> Texts { get; set; } // <Group, <TextID, Value>>
        public string LanguageID { get; set; }
        public string LanguageName { get; set; }
        public string LanguageEnglishName { get; set; }

        public LanguageFileInformation()
        {
            Texts = new Dictionary<String, Dictionary<String, String>>();
        }

        /// <summary>
        /// Only empties the outer group dictionary; the ID and names are left as they are.
        /// </summary>
        public void Dispose()
        {
            Texts.Clear();
        }
    }
}
