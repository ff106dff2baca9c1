namespace GSDMLUpgrader
{
    partial class UpgradeDeviceSelectionControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.DeviceListTreeView = new ZENBELIO.Utilities.TristateEnableTreeView();
            this.SuspendLayout();
            // 
            // DeviceListTreeView
            // 
            this.DeviceListTreeView.CheckBoxes = true;
            this.DeviceListTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DeviceListTreeView.Initializing = false;
            this.DeviceListTreeView.Location = new System.Drawing.Point(0, 0);
            this.DeviceListTreeView.Name = "DeviceListTreeView";
            this.DeviceListTreeView.Size = new System.Drawing.Size(440, 269);
            this.DeviceListTreeView.TabIndex = 1;
            this.DeviceListTreeView.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.DeviceListTreeView_AfterCheck);
            // 
            // UpgradeDeviceSelectionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.Controls.Add(this.DeviceListTreeView);
            this.Name = "UpgradeDeviceSelectionControl";
            this.Size = new System.Drawing.Size(440, 269);
            this.ResumeLayout(false);

        }

        #endregion

        protected ZENBELIO.Utilities.TristateEnableTreeView DeviceListTreeView;
    }
}
