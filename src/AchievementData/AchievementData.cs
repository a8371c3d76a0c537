/*
 * Defines the achievement data that XmlSerializer reads and writes: a SerializedAchievements root
 * holds a list of Achievement entries with threshold, type, span, second-player and game
 * conditions. Text, icon, title and Mode fields are XmlIgnore, so only the plain settings reach
 * the XML, and Mode travels through the IntMode integer property instead.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using System.Xml;
using System;

namespace AchievementData
{
    public class AchievementText
    {
        public string[] Texts;
        public AchievementText()
        {
            // Every slot starts as an empty string, so a new AchievementText has exactly three
            // entries and no null ones.
            Texts = new string[3];
            for (int i = 0; i < 3; ++i)
            {
                Texts[i] = string.Empty;
            }
        }
    }

    public class PlayGameCondition
    {
        public enum MustWin
        {
            DoesNotMatter,
            Yes,
            No
        }
        public enum RosterSize
        {
            DoesNotMatter = 0,
            Classic = 16,
            Full = 25
        }
        public MustWin WinCondition;
        public RosterSize TargetRosterSize;
        public bool Complete;
        public bool Mercy;
    }

    public class Achievement
    {
        [XmlIgnore]
        public AchievementText Name;
        [XmlIgnore]
        public AchievementText Desc;
        [XmlIgnore]
        public Texture2D Icon;
        [XmlIgnore]
        public AchievementMode Mode;
        public int Threshold;
        public SecondPlayer SecondPlayer;
        public AchievementType Type;
        public PlayGameCondition GameCondition;
        public bool StrikeOutSide;
        public bool SamePlayer;
        public AchievementSpanTime SpanTime;
        public bool Hidden;
        public TrophyValue SonyValue;

        /// <summary>
        /// Writes Mode as an element named Mode holding its integer value; because the enum field
        /// is XmlIgnore, this property is the only way Mode enters or leaves the XML.
        /// </summary>
        [XmlElement("Mode")]
        [HideInInspector]
        public int IntMode
        {
            get { return (int)Mode; }
            set { Mode = (AchievementMode)value; }
        }

        public Achievement()
        {
            Name = new AchievementText();
            Desc = new AchievementText();
            Threshold = 1;
            Type = AchievementType.RBI;
            StrikeOutSide = false;
            // Mode starts as the raw value 255 cast to the enum and keeps it if the XML has no
            // Mode element.
            Mode = (AchievementMode)255;
            SpanTime = AchievementSpanTime.Any;
            Hidden = false;
            SonyValue = TrophyValue.Bronze;
            Icon = null;
        }
    }
    public class SerializedAchievements
    {
        /// <summary>
        /// Static fields are not written by XmlSerializer, so this path never appears in the file
        /// itself.
        /// </summary>
        public static readonly string _kAchivementFile = "_Sources/Networking/Achievement/Achievements.xml";
        [XmlIgnore]
        public AchievementText _title;
        [XmlIgnore]
        public AchievementText _titleDescription;
        [XmlIgnore]
        public string _titleIcon;
        [XmlIgnore]
        public string _psnIdentifier;
        public List<Achievement> _achievements;
    }
}
