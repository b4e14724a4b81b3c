using System;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace LordsMonitor
{
    public partial class StatusForm : Form
    {
        public static StatusForm Instance;
        private Logger logger;

        public StatusForm()
        {
            Instance = this;
            InitializeComponent();
            TrayIcon.Icon = Icon;
            logger = new Logger(TextEventLog);

            Config.LoadSettingsFile();
            AutoRestartBox.Checked = Config.getSetting<bool>("AutoRestart");
            MinimizeToTrayBox.Checked = Config.getSetting<bool>("MinimizeToTray");

            MessageServer.SendMessageException += (sender, e) =>
                logger.LogTextEvent(sender + ": " + e.Exception.Message, LogType.L_ERROR);
            // StartListeningAsync waits for its first client on the caller's thread.
            Task.Run(() => MessageServer.StartListeningAsync("lm-monitor", message => logger.LogTextEvent(message)));
        }

        private void StatusForm_Shown(object sender, EventArgs e)
        {
            logger.LogTextEvent("LordsMonitor started", LogType.L_EVENT);
        }

        private void AutoRestartBox_CheckedChanged(object sender, EventArgs e)
        {
            Config.setSetting("AutoRestart", AutoRestartBox.Checked);
        }

        private void MinimizeToTrayBox_CheckedChanged(object sender, EventArgs e)
        {
            Config.setSetting("MinimizeToTray", MinimizeToTrayBox.Checked);
        }

        private void ClearLogButton_Click(object sender, EventArgs e)
        {
            logger.ClearLog();
        }

        private void StatusForm_Resize(object sender, EventArgs e)
        {
            if (WindowState == FormWindowState.Minimized && MinimizeToTrayBox.Checked && !TrayIcon.Visible)
            {
                Hide();
                TrayIcon.Visible = true;
            }
        }

        private void TrayIcon_DoubleClick(object sender, EventArgs e)
        {
            Show();
            WindowState = FormWindowState.Normal;
            TrayIcon.Visible = false;
        }
    }
}
