/*
 * A tree node holding one message line that can be flagged as a destructive change. A flagged node
 * is shown in dark red, and each node writes itself as a Message element into the conflicts XML.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;

namespace GSDMLUpgrader
{
    /// <summary>
    /// Represents a general TreeNode having a TextMessage to display.
    /// </summary>
    public class MessageTreeNode : TreeNode
    {
        #region Fields
        protected bool destructiveChange;
        #endregion

        #region Properties
        public MessageTreeNode(string key, String nodeText) :
            base(nodeText)
        {
            // key sets Name, which TreeNodeCollection.Find matches on, while nodeText becomes Text
            // through the base constructor.
            Name = key;
        }

        public bool DestructiveChange
        {
            get
            {
                return destructiveChange;
            }
            set
            {
                destructiveChange = value;
                // Only true changes the color; setting false afterwards leaves ForeColor as it
                // was.
                if (destructiveChange)
                    ForeColor = Color.DarkRed;
            }

        }

        #endregion

        /// <summary>
        /// Writes the message as a Message element.
        /// </summary>
        public void MessageNodeToXml(XmlWriter writer)
        {
            writer.WriteStartElement("Message");
            writer.WriteElementString("MessageText", Text);
            // The DestructiveChange element is written only when the flag is set, so its absence
            // marks a non-destructive message.
            if (destructiveChange)
                writer.WriteElementString("DestructiveChange", "yes");
            writer.WriteEndElement();      
        }
    }
}
