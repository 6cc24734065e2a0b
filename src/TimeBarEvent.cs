/*
 * Describes one marker on the time bar: its name, date, icon, colors, layer, text and display
 * flags. The parameterless constructor keeps the field defaults. The other two apply presets: a
 * flipping card-style event with a summary and description, and a labeled icon drawn without a
 * background.
 */
using UnityEngine;
using Defiance;

namespace Archmage
{
    public class TimeBarEvent
    {
        public string eventName;
        public WorldDate eventDate;
        public GameObject iconObject;
        public string iconName;
        public string iconLabel;
        public Color color = Color.white;
        public Color bgColor = Color.red;
        public int layer;
        public float labelHeight;
        public string summary;
        public string description;
        public bool hasMask;
        public bool doesFlip;
        public bool refreshAlways;
        public bool showBG = true;
        public float iconScale = 1;
        public bool forcePersist;
        public Vector3 imageScale = Vector3.zero;
        /// <summary>
        /// This default of 69 stays unless the card-style constructor sets 25.
        /// </summary>
        public int fontSize = 69;

        public TimeBarEvent() { }

        public TimeBarEvent (string eventName, string iconName, WorldDate eventDate)
        {
            this.eventName = eventName;
            this.iconName = iconName;
            this.eventDate = eventDate;
        }

        /// <summary>
        /// The card preset uses layer 8, font size 25, icon scale 2 and image scale 0.2, and it
        /// flips. bgColor stays red and showBG stays true.
        /// </summary>
        public TimeBarEvent (string eventName, string iconName, WorldDate eventDate, string summary, string description, Color color)
        {
            this.eventName = eventName;
            this.iconName = iconName;
            this.eventDate = eventDate;
            layer = 8;
            fontSize = 25;
            iconScale = 2;
            imageScale = new Vector3(0.2f, 0.2f, 0.2f);
            this.summary = summary;
            this.description = description;
            this.color = color;
            doesFlip = true;
        }

        /// <summary>
        /// The labeled-icon preset hides the background and takes its scale and layer from the
        /// caller. fontSize stays 69 and imageScale stays zero.
        /// </summary>
        public TimeBarEvent (string eventName, string iconName, WorldDate eventDate, string iconLabel, float iconScale, int layer)
        {
            this.eventName = eventName;
            this.iconName = iconName;
            this.eventDate = eventDate;
            this.iconLabel = iconLabel;
            this.iconScale = iconScale;
            this.layer = layer;
            showBG = false;
        }
    }
}
