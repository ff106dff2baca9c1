/*
 * Shows the hardware-configuration changes caused by a new GSDML as a tree of controllers,
 * devices, modules, submodules and message leaves, and lets the user proceed, abort or save the
 * list as an HTML log. Callers build the tree with GetNode, AddNode and AddMessage, then call
 * GenerateDefaultMessageIfNeeded and AllowProceedButton before showing the dialog.
 * GenerateConflictsReport walks the same tree into an in-memory XML document, with one writer
 * method per tree level, and runs it through an XSLT file that sits beside the assembly. The Save
 * Log button and ConflictsReport.Prepare both use that output.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Xsl;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Reflection;

namespace GSDMLUpgrader
{
    public class ConflictsForm : Form
    {
        #region Fields (2) 

        /// <summary>
        /// Supplies the target name written into the report header and the HWCContext passed on
        /// when Proceed is clicked.
        /// </summary>
        protected GSDMLUpgraderClass upgrader;
        /// <summary>
        /// Appended straight to FileInfo.DirectoryName, which has no trailing separator, so the
        /// leading backslash is needed.
        /// </summary>
        private static readonly string XsltSubpath = @"\ProfinetGSDMLConflictsReport.xslt";

        #endregion Fields 

        #region Constructors (1) 

        /// <summary> 
        /// CONSTRUCTOR  
        /// </summary> 
        public ConflictsForm(GSDMLUpgraderClass upgrader)
        {
            // Creates the tree view and buttons, which every other method here reads or changes,
            // so it runs before anything else.
            InitializeComponent();

            this.upgrader = upgrader;
        }
        #endregion Constructors 

        /// <summary> 
        /// This method finds a node (an item or sub-item) based on its  
        /// name. 
        /// </summary> 
        /// <param name="parentNodeCollection"> 
        /// A TreeNodeCollection specifying the collection of items or 
        /// sub-items to search. 
        /// </param> 
        /// <param name="nodeName"> 
        /// A string specifying the name of the item or sub-item to find. 
        /// </param> 
        /// <returns> 
        /// The TreeNode object representing the desired item or sub-item.  
        /// </returns> 
        public TreeNode GetNode(TreeNodeCollection parentNodeCollection, string nodeName)
        {
            // Searches only the direct children of parentNodeCollection, because searchAllChildren
            // is false, and matches on each node's Name key rather than its Text. Null means no
            // match, and when keys repeat the first match wins.
            TreeNode node = null;


            //Check whether parent node collection is provided  
            TreeNode[] foundNodes = parentNodeCollection.Find(nodeName, false);
            if ((foundNodes != null) && (foundNodes.Length > 0))
            {
                node = foundNodes[0];
            }

            return node;
        }


        /// <summary> 
        /// This method adds a node (an item or sub-item) based on its  
        /// name. 
        /// </summary> 
        /// <param name="parentNodeCollection"> 
        /// A TreeNodeCollection specifying the collection of items or 
        /// sub-items to add to. 
        /// </param> 
        /// <param name="nodeName"> 
        /// A string specifying the name of the item or sub-item to add. 
        /// </param> 
        /// <returns> 
        /// The TreeNode object representing the item or sub-item that got 
        /// added.  
        /// </returns> 
        public TreeNode AddNode(TreeNodeCollection parentNodeCollection, string nodeName)
        {
            // Key and text are both nodeName, so GetNode can find the node later by the same
            // string. Adding a name that already exists adds a second node rather than returning
            // the existing one.
            return parentNodeCollection.Add(nodeName, nodeName);
        }

        /// <summary> 
        /// This method adds a message node 
        /// </summary> 
        /// <param name="parentNodeCollection"> 
        /// A TreeNodeCollection specifying the collection of items or 
        /// sub-items to add to. 
        /// </param> 
        /// <param name="messageText"> 
        /// A string specifying the Message 
        /// </param> 
        /// <returns> 
        /// The TreeNode object representing the item or sub-item that got 
        /// added.  
        /// </returns> 
        public MessageTreeNode AddMessage(TreeNodeCollection parentNodeCollection, string messageText)
        {
            // The message text doubles as the node key, so GetNode can also find a message by its
            // text.
            MessageTreeNode messageTreeNode = new MessageTreeNode(messageText, messageText);
            parentNodeCollection.Add(messageTreeNode);
            return messageTreeNode;
        }

        /// <summary>
        /// Assure that at least one message appears, if no problems found.
        /// </summary>
        public void GenerateDefaultMessageIfNeeded()
        {
            // Only top-level nodes are counted, so this has to run after the tree is filled. An
            // empty tree gets a single message saying no conflicts were found.
            if (DeviceConflictsListTreeView.Nodes.Count == 0)
            {
                AddMessage(DeviceConflictsListTreeView.Nodes,
                    Resources.No_Conflicts_Msg);
            }
        }
        /// <summary>
        /// Prohibits PROCEED, if any conflicts are found.
        /// </summary>
        /// <param name="allowProceed"></param>
        public void AllowProceedButton(bool allowProceed)
        {
            // label2 asks whether to proceed, so it is hidden whenever the button is disabled.
            ProceedButton.Enabled = allowProceed;
            label2.Visible = allowProceed;
        }

        #region HTML Report Generation

        internal string GenerateConflictsReport()
        {
            // Example: an assembly in C:\Tools gives C:\Tools\ProfinetGSDMLConflictsReport.xslt.
            // The stylesheet is loaded again on every call, and Load throws if the file is
            // missing.
            FileInfo exeInfo = new FileInfo(
                Assembly.GetExecutingAssembly().Location);
            String xsltPath = exeInfo.DirectoryName + XsltSubpath;

            XslCompiledTransform transform = new XslCompiledTransform();
            transform.Load(xsltPath);

            // The XML reflects the tree at the moment of the call, so a report made before the
            // tree is filled holds only the header elements.
            XmlReader reportXML = TreeDataToXml();

            string conflictReport;
            using (StringWriter transformedReport = new StringWriter())
            {
                // No XSLT arguments are passed, and the transformed output is gathered in memory
                // and returned as one string.
                transform.Transform(reportXML, null, transformedReport);
                conflictReport = transformedReport.ToString();
            }

            return conflictReport;
        }

        // Convert the tree data to Xml, to be used with the xslt
        private XmlReader TreeDataToXml()
        {
            // Builds Report with TargetName and Timestamp, followed by one Message or Controller
            // element per top-level node. The using block disposes the writer before strBuilder is
            // read, which completes the document text.
            StringBuilder strBuilder = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(strBuilder))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement("Report");
                writer.WriteElementString("TargetName", upgrader.TargetName);
                // Format "f" gives the long date and short time in the current culture, taken when
                // the report is built.
                writer.WriteElementString("Timestamp", DateTime.Now.ToString("f"));
                foreach (TreeNode node in DeviceConflictsListTreeView.Nodes)
                {
                    // Top-level nodes are messages or controllers; any node that is not a
                    // MessageTreeNode is written as a controller.
                    MessageTreeNode messageNode = node as MessageTreeNode;
                    if (messageNode != null)
                        messageNode.MessageNodeToXml(writer);
                    else
                        ControllerNodeToXml(writer, node);
                }
                writer.WriteEndElement();
                writer.WriteEndDocument();
                writer.Flush();
            }
            // The text is parsed again into a reader because Transform is called with an XmlReader
            // input here.
            StringReader sreader = new StringReader(strBuilder.ToString());
            XmlReader reader = XmlReader.Create(sreader);
            return reader;
        }

        /// <summary>
        /// Writes a Controller element whose ControllerName comes from node.Text, and hands every
        /// child to DeviceNodeToXml, which also accepts message children.
        /// </summary>
        protected void ControllerNodeToXml(XmlWriter writer, TreeNode node)
        {
            writer.WriteStartElement("Controller");
            writer.WriteElementString("ControllerName", node.Text);

            foreach (TreeNode childNode in node.Nodes)
                DeviceNodeToXml(writer, childNode);

            writer.WriteEndElement();
        }
        protected void DeviceNodeToXml(XmlWriter writer, TreeNode node)
        {
            // Each level from device down checks for a message first, so a message placed beside
            // devices, modules or submodules is written in place as a Message element.
            MessageTreeNode messageNode = node as MessageTreeNode;
            if (messageNode != null)
            {
                messageNode.MessageNodeToXml(writer);
                return;
            }

            writer.WriteStartElement("Device");
            writer.WriteElementString("Name", node.Text);

            // Children of a device are written as modules and children of a module as submodules,
            // which gives Controller > Device > Module > Submodule nesting.
            foreach (TreeNode childNode in node.Nodes)
                ModuleNodeToXml(writer, childNode);

            writer.WriteEndElement();
        }
        protected void ModuleNodeToXml(XmlWriter writer, TreeNode node)
        {
            MessageTreeNode messageNode = node as MessageTreeNode;
            if (messageNode != null)
            {
                messageNode.MessageNodeToXml(writer);
                return;
            }

            writer.WriteStartElement("Module");
            writer.WriteElementString("Name", node.Text);

            foreach (TreeNode childNode in node.Nodes)
                SubmoduleNodeToXml(writer, childNode);

            writer.WriteEndElement();
        }
        protected void SubmoduleNodeToXml(XmlWriter writer, TreeNode node)
        {
            MessageTreeNode messageNode = node as MessageTreeNode;
            if (messageNode != null)
            {
                messageNode.MessageNodeToXml(writer);
                return;
            }

            writer.WriteStartElement("Submodule");
            writer.WriteElementString("Name", node.Text);

            // The foreach casts every child of a submodule node to MessageTreeNode, so only
            // message nodes may sit below a submodule; any other node type throws
            // InvalidCastException here.
            foreach (MessageTreeNode childNode in node.Nodes)
                childNode.MessageNodeToXml(writer);

            writer.WriteEndElement();
        }
        private void SaveLogButton_Click(object sender, EventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.DefaultExt = "htm";
            dialog.Filter = "(*.htm)|*.htm";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // The report is generated only after the user confirms a file name. new
                // StreamWriter overwrites an existing file of that name.
                string conflictReport = GenerateConflictsReport();
                string fileName = dialog.FileName;

                using (StreamWriter streamWriter = new StreamWriter(fileName))
                {
                    streamWriter.Write(conflictReport);
                }
            }
        }

        #endregion HTML Report Generation

        #region Conflicts Report Dialog Callbacks

        private void ProceedButton_Click(object sender, EventArgs e)
        {
            // Runs in the Click handler before the dialog closes with the DialogResult.OK set on
            // ProceedButton. It passes the upgrader's HWCContext together with the fixed names
            // "Target" and "ProfinetGSDMLConflicts".
            ZENBELIO.Utilities.PMEInterop.WBCOM.FrameworxPointers.ExtReport.DoReport2(
                upgrader.HWCContext, "Target", "ProfinetGSDMLConflicts");
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button ProceedButton;
        private System.Windows.Forms.Button AbortButton;
        private System.Windows.Forms.Button SaveLogButton;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        /// <summary>
        /// Public so code outside the form can fill the tree directly; every report method reads
        /// from this control.
        /// </summary>
        public System.Windows.Forms.TreeView DeviceConflictsListTreeView;
        private void InitializeComponent()
        {
            this.ProceedButton = new System.Windows.Forms.Button();
            this.AbortButton = new System.Windows.Forms.Button();
            this.SaveLogButton = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.DeviceConflictsListTreeView = new System.Windows.Forms.TreeView();
            this.SuspendLayout();
            // 
            // ProceedButton
            // 
            this.ProceedButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ProceedButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.ProceedButton.Location = new System.Drawing.Point(378, 387);
            this.ProceedButton.Name = "ProceedButton";
            this.ProceedButton.Size = new System.Drawing.Size(82, 26);
            this.ProceedButton.TabIndex = 1;
            this.ProceedButton.Text = "&Proceed";
            this.ProceedButton.UseVisualStyleBackColor = true;
            this.ProceedButton.Click += new System.EventHandler(this.ProceedButton_Click);
            // 
            // AbortButton
            // 
            this.AbortButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.AbortButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.AbortButton.Location = new System.Drawing.Point(466, 387);
            this.AbortButton.Name = "AbortButton";
            this.AbortButton.Size = new System.Drawing.Size(82, 26);
            this.AbortButton.TabIndex = 2;
            this.AbortButton.Text = "&Abort";
            this.AbortButton.UseVisualStyleBackColor = true;
            // 
            // SaveLogButton
            // 
            this.SaveLogButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.SaveLogButton.Location = new System.Drawing.Point(554, 387);
            this.SaveLogButton.Name = "SaveLogButton";
            this.SaveLogButton.Size = new System.Drawing.Size(82, 26);
            this.SaveLogButton.TabIndex = 3;
            this.SaveLogButton.Text = "&Save Log...";
            this.SaveLogButton.UseVisualStyleBackColor = true;
            this.SaveLogButton.Click += new System.EventHandler(this.SaveLogButton_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(10, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(477, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "The following changes were made to hardware configuration due to conflicts with t" +
                "he new GSDML. ";
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 357);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(505, 13);
            this.label2.TabIndex = 6;
            this.label2.Text = "Do you wish to proceed with these changes?  The changes to hardware configuration" +
                " cannot be undone.";
            // 
            // DeviceConflictsListTreeView
            // 
            this.DeviceConflictsListTreeView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.DeviceConflictsListTreeView.Location = new System.Drawing.Point(12, 34);
            this.DeviceConflictsListTreeView.Name = "DeviceConflictsListTreeView";
            this.DeviceConflictsListTreeView.Size = new System.Drawing.Size(624, 311);
            this.DeviceConflictsListTreeView.TabIndex = 8;
            // 
            // ConflictsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(649, 438);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.SaveLogButton);
            this.Controls.Add(this.AbortButton);
            this.Controls.Add(this.ProceedButton);
            this.Controls.Add(this.DeviceConflictsListTreeView);
            this.MinimizeBox = false;
            this.Name = "ConflictsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Conflicts List";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
