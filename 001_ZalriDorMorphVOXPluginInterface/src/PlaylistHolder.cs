/*
 * Holds one playlist entry, made of a file name, a preset Guid and a start and end time, and
 * writes it to or reads it from XML. ToXml appends a PlaylistHolder element with four text
 * children under the given node. FromXml reads those children relative to the node it receives, so
 * that node must be the PlaylistHolder element itself, not its parent.
 */
using System;
using System.Xml;

namespace ZalriDor.MorphVOX.PluginInterface
{
    public class PlaylistHolder
    {
        private Guid m_presetID = Guid.Empty;
        private string m_filename = string.Empty;
        /// <summary>
        /// TimeSpan.MinValue marks a start or end time that has not been set.
        /// </summary>
        private TimeSpan m_startTime = TimeSpan.MinValue;
        private TimeSpan m_endTime = TimeSpan.MinValue;

        public PlaylistHolder()
        {
        }

        public PlaylistHolder(string filename, Guid presetID, TimeSpan startTime, TimeSpan endTime)
        {
            m_filename = filename;
            m_presetID = presetID;
            m_startTime = startTime;
            m_endTime = endTime;
        }

        #region Properties

        public Guid PresetID 
        {
            get { return m_presetID; }
            set { m_presetID = value; }
        }

        public string FileName
        {
            get { return m_filename; }
            set { m_filename = value; }
        }

        public TimeSpan StartTime
        {
            get { return m_startTime; }
            set { m_startTime = value; }
        }

        public TimeSpan EndTime
        {
            get { return m_endTime; }
            set { m_endTime = value; }
        }

        #endregion

        #region Serialization

        public void ToXml(XmlDocument xmlDoc, XmlNode topNode)
        {
            XmlNode playlistHolderNode = xmlDoc.CreateElement("PlaylistHolder");
            XmlNode fileNameNode = xmlDoc.CreateElement("FileName");
            fileNameNode.InnerText = m_filename;
            playlistHolderNode.AppendChild(fileNameNode);

            XmlNode idNode = xmlDoc.CreateElement("Guid");
            idNode.InnerText = m_presetID.ToString();
            playlistHolderNode.AppendChild(idNode);

            XmlNode startTimeNode = xmlDoc.CreateElement("StartTime");
            // TimeSpan.ToString uses the invariant constant format, so 1 minute 30 seconds is
            // written as 00:01:30, which TimeSpan.Parse accepts in FromXml.
            startTimeNode.InnerText = m_startTime.ToString();
            playlistHolderNode.AppendChild(startTimeNode);

            XmlNode endTimeNode = xmlDoc.CreateElement("EndTime");
            endTimeNode.InnerText = m_endTime.ToString();
            playlistHolderNode.AppendChild(endTimeNode);

            topNode.AppendChild(playlistHolderNode);
        }

        public void FromXml(XmlNode playlistHolderNode)
        {
            XmlNode fileNameNode = playlistHolderNode.SelectSingleNode("FileName");
            // A missing child leaves its field unchanged, so a partial element keeps the defaults
            // or earlier values for the fields it lacks.
            if (fileNameNode != null)
                m_filename = fileNameNode.InnerText;

            XmlNode idNode = playlistHolderNode.SelectSingleNode("Guid");
            // Malformed text throws FormatException here or in TimeSpan.Parse, and any fields read
            // before the failure stay changed.
            if (idNode != null)
                m_presetID = new Guid(idNode.InnerText);

            XmlNode startTimeNode = playlistHolderNode.SelectSingleNode("StartTime");
            if (startTimeNode != null)
                m_startTime = TimeSpan.Parse(startTimeNode.InnerText);

            XmlNode endTimeNode = playlistHolderNode.SelectSingleNode("EndTime");
            if (endTimeNode != null)
                m_endTime = TimeSpan.Parse(endTimeNode.InnerText);
        }

        #endregion
    }
}
