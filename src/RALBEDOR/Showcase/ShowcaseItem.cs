/*
 * Holds one showcase game's data, with per-language descriptions parsed from a tagged string.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RALBEDOR.Showcase
{
    public class ShowcaseItem
    {
        #region Properties
        public int gameID = -1;
        public string gameName;
        public Dictionary<string, string> translatedDescriptions = new Dictionary<string, string>();
        public string storeURL;
        public bool featured;
        public Texture2D icon;

        public string FullDescription
        {
            set { StripDescription(value); }
        }
        #endregion

        #region Methods
        void StripDescription(string descriptionStrings)
        {
            // Parses "<English=Hello><Spanish=Hola>" into English to Hello and Spanish to Hola:
            // splitting on the angle brackets yields the pieces, each then split only at its first
            // '='.
            var strippedDescriptions = descriptionStrings.Split(new char[] {
                '<',
                '>'
            }, System.StringSplitOptions.RemoveEmptyEntries)
                .Select(s => s.Split(new char[] { '=' }, 2));

            translatedDescriptions = new Dictionary<string, string>();
            foreach (var desc in strippedDescriptions)
            {
                // Pieces without '=' are dropped, and a repeated language keeps its last text.
                if (desc.Length == 2)
                    translatedDescriptions[desc[0]] = desc[1];
            }
        }
        #endregion
    }
}
