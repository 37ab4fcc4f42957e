/*
 * Holds one Facebook person's id, name, score, position and profile sprite. Setting Picture raises
 * PictureLoaded so views can refresh. The callback and the sprite are left out of both Unity and
 * XML serialization.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

namespace K.Plugin_Controllers.Facebook
{
    [System.Serializable]
    public class FbPersonData
    {
        [NonSerialized]
        [XmlIgnoreAttribute]
        public Action PictureLoaded;

        public string FbId;
        public string Name = string.Empty;

        [NonSerialized]
        [XmlIgnoreAttribute]
        private Sprite picture;

        public int Score;
        public int Position;

        [XmlIgnoreAttribute]
        public Sprite Picture
        {
            get { return this.picture; }
            // Fires on every assignment, null included, and only when a handler is attached.
            set
            {
                this.picture = value;
                if (PictureLoaded != null)
                {
                    this.PictureLoaded();
                }
            }
        }
    }
}
