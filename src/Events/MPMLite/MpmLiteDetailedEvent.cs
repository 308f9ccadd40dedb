using DecodeUtils.Enums;
using System.Collections.Generic;

namespace DecodeUtils.Events.MPMLite
{
    /// <summary>
    /// MPM Lite specific event with detailed information.
    /// </summary>
    [System.Serializable]
    public class MpmLiteDetailedEvent
    {
        public MpmLiteDetailedEvent()
        {
            // Starts as an empty list, so it is null only if a caller sets it so.
            OtherMajorInformation = new List<DetailedInformation>();
        }

        /// <summary>
        /// First information text line. Will always be visible.
        /// </summary>
        public DetailedInformation Title { get; set; }

        /// <summary>
        /// Part of the event buffer that will be displayed.
        /// </summary>
        public string SelectedBytes { get; set; }

        /// <summary>
        /// Information about the CRC.
        /// </summary>
        public DetailedInformation Crc { get; set; }

        /// <summary>
        /// Contains all the major infromation. Will always start with the
        /// "DecoderName: EventValue" message.
        /// </summary>
        public List<DetailedInformation> OtherMajorInformation { get; set; }
    }

    /// <summary>
    /// Used as a default detailed event when no detailed event is provided
    /// by a decoder.
    /// </summary>
    [System.Serializable]
    public class DefaultMpmLiteDetailedEvent: MpmLiteDetailedEvent
    {
        public DefaultMpmLiteDetailedEvent(CEventBase anEvent)
        {
            // The base constructor has already run, so on this early return OtherMajorInformation
            // is an empty list while Title, SelectedBytes and Crc stay null.
            if (anEvent == null || anEvent.ValueNode == null)
            {
                return;
            }

            // Create Message with all information
            Title = new DetailedInformation()
            {
                Information = string.Format("{0}: {1}", CSenderLabel.Name(anEvent.Direction), anEvent.ValueNode.Value)
            };

            // Shows the first 25 bytes.
            int nbBytesToShow = System.Math.Min(25, anEvent.NBBytes);
            // Reads at most 25 bytes from offset 0. Example: a 40-byte event shows its first 25
            // bytes followed by "..."; a 10-byte event shows all 10 with no suffix.
            SelectedBytes = CByteTools.ConvertBytesToHexStringWithSpaces(anEvent.ReadData(0, nbBytesToShow));
            if ( nbBytesToShow < anEvent.NBBytes)
            {
                SelectedBytes += "...";
            }

            // Display CRC information if it exists
            CEventNode crcValueNode = anEvent.ValueNode.FindFirst(CEventNodeType.GetTypeBaseLabel(CEventNodeType.EEventNodeTypeBase.CRC));
            // Without a CRC node, or with a CRC node that has no children, Crc stays null.
            if (crcValueNode != null && crcValueNode.Nodes != null && crcValueNode.Nodes.Count > 0)
            {
                string value = string.Empty;
                // Child values are joined with single spaces; the check on the accumulated text
                // keeps a space off the front.
                foreach (CEventNode byteNode in crcValueNode.Nodes)
                {
                    if (value != string.Empty)
                    {
                        value += " ";
                    }
                    value += byteNode.Value;
                }

                DetailedInformation crcInformation = new DetailedInformation()
                {
                    Information = "CRC = " + value,
                };

                // Display CRC error if it exists.
                if (crcValueNode.EventNodeStatus != null)
                {
                    // Any non-null status counts as a CRC error, whatever its name.
                    crcInformation.IsError = true;
                    crcInformation.AdditionalInformation = crcValueNode.EventNodeStatus.StatusDescription;
                }

                Crc = crcInformation;
            }
        }
    }


    /// <summary>
    /// Generic detailed information such as Error or other.
    /// </summary>
    [System.Serializable]
    public class DetailedInformation
    {
        /// <summary>
        /// Main information.
        /// Major: Normal shown, Minor: Shown in a custom GUI way.
        /// </summary>
        public string Information { get; set; }

        /// <summary>
        /// Provides additional infromation that will be shown in a custom GUI.
        /// </summary>
        public string AdditionalInformation { get; set; }

        /// <summary>
        /// If true, means that something have gone wrong.
        /// Used to provide a special format to the Information/AdditionalInformation
        /// strings.
        /// </summary>
        public bool IsError { get; set; }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            // Whitespace-only AdditionalInformation counts as absent. With IsError, "Error: " goes
            // before Information when there is no additional text, otherwise inside the brackets.
            // Example: "CRC = A B", "CRC False." and IsError true give "CRC = A B (Error: CRC
            // False.)".
            return string.Format("{0}{1}{2}{3}{4}{5}",
                (string.IsNullOrWhiteSpace(AdditionalInformation) && IsError ? "Error: " : ""),
                Information,
                (string.IsNullOrWhiteSpace(AdditionalInformation) ? "" : " ("),
                ((!string.IsNullOrWhiteSpace(AdditionalInformation) && IsError) ? "Error: " : ""),
                AdditionalInformation,
                (string.IsNullOrWhiteSpace(AdditionalInformation) ? "" : ")"));
        }
    }
}
