namespace LordsMonitor
{
    partial class StatusForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.TextEventLog = new System.Windows.Forms.RichTextBox();
            this.OptionsPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.AutoRestartBox = new System.Windows.Forms.CheckBox();
            this.MinimizeToTrayBox = new System.Windows.Forms.CheckBox();
            this.ClearLogButton = new System.Windows.Forms.Button();
            this.TrayIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.MonitorTimer = new System.Windows.Forms.Timer(this.components);
            this.OptionsPanel.SuspendLayout();
            this.SuspendLayout();

            this.TextEventLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TextEventLog.Name = "TextEventLog";
            this.TextEventLog.ReadOnly = true;

            this.OptionsPanel.AutoSize = true;
            this.OptionsPanel.Controls.Add(this.AutoRestartBox);
            this.OptionsPanel.Controls.Add(this.MinimizeToTrayBox);
            this.OptionsPanel.Controls.Add(this.ClearLogButton);
            this.OptionsPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.OptionsPanel.Name = "OptionsPanel";

            this.AutoRestartBox.AutoSize = true;
            this.AutoRestartBox.Name = "AutoRestartBox";
            this.AutoRestartBox.Text = "Auto restart";
            this.AutoRestartBox.CheckedChanged += new System.EventHandler(this.AutoRestartBox_CheckedChanged);

            this.MinimizeToTrayBox.AutoSize = true;
            this.MinimizeToTrayBox.Name = "MinimizeToTrayBox";
            this.MinimizeToTrayBox.Text = "Minimize to tray";
            this.MinimizeToTrayBox.CheckedChanged += new System.EventHandler(this.MinimizeToTrayBox_CheckedChanged);

            this.ClearLogButton.AutoSize = true;
            this.ClearLogButton.Name = "ClearLogButton";
            this.ClearLogButton.Text = "Clear log";
            this.ClearLogButton.Click += new System.EventHandler(this.ClearLogButton_Click);

            this.TrayIcon.Text = "LordsMonitor";
            this.TrayIcon.DoubleClick += new System.EventHandler(this.TrayIcon_DoubleClick);

            this.MonitorTimer.Enabled = true;
            this.MonitorTimer.Interval = 1000;
            this.MonitorTimer.Tick += new System.EventHandler(this.MonitorTimer_Tick);

            this.ClientSize = new System.Drawing.Size(600, 400);
            this.Controls.Add(this.TextEventLog);
            this.Controls.Add(this.OptionsPanel);
            this.Name = "StatusForm";
            this.Text = "LordsMonitor";
            this.Resize += new System.EventHandler(this.StatusForm_Resize);
            this.Shown += new System.EventHandler(this.StatusForm_Shown);
            this.OptionsPanel.ResumeLayout(false);
            this.OptionsPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        internal System.Windows.Forms.RichTextBox TextEventLog;
        private System.Windows.Forms.FlowLayoutPanel OptionsPanel;
        private System.Windows.Forms.CheckBox AutoRestartBox;
        internal System.Windows.Forms.CheckBox MinimizeToTrayBox;
        internal System.Windows.Forms.Button ClearLogButton;
        internal System.Windows.Forms.NotifyIcon TrayIcon;
        private System.Windows.Forms.Timer MonitorTimer;
    }
}
