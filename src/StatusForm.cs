/*
 * Keeps an external bot process running and logs what happens to it. The constructor loads
 * settings, syncs both check boxes with them and listens on the "lm-monitor" pipe, logging each
 * message. Each one-second timer tick runs one step of a small state machine: with no process it
 * starts one after the StartWaitTime delay, on exit it logs a close or a crash and restarts the
 * delay, and once AutoRestart is on and RestartTime minutes have passed it asks the bot to exit.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace LordsMonitor
{
    public partial class StatusForm : Form
    {
        public static StatusForm Instance;
        private Logger logger;
        internal Process bot;
        /// <summary>
        /// MinValue means no start has ever succeeded; with AutoRestart off, only that first start
        /// is let through.
        /// </summary>
        private DateTime botStarted = DateTime.MinValue;
        /// <summary>
        /// Set at construction, so the first start waits StartWaitTime seconds, e.g. 45 s after the
        /// form is created.
        /// </summary>
        private DateTime waitStart = DateTime.Now;
        /// <summary>
        /// Set once "exit" is sent, so the next exit is logged as a close rather than a crash and
        /// no second request goes out.
        /// </summary>
        private bool exitAsked;

        public StatusForm()
        {
            Instance = this;
            InitializeComponent();
            TrayIcon.Icon = Icon;
            logger = new Logger(TextEventLog);

            // Settings must be loaded before they are read; setting Checked fires the already
            // attached CheckedChanged handlers, which write the value back.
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
            // The TrayIcon.Visible check keeps further Resize events while minimized from hiding
            // the form again.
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

        private void MonitorTimer_Tick(object sender, EventArgs e)
        {
            // Settings are read on every tick, so a changed value takes effect within a second.
            string fileName = Config.getSetting<string>("FileName");
            bool autoRestart = Config.getSetting<bool>("AutoRestart");
            if (bot == null)
            {
                // Without "Auto restart" the bot is started only the first time.
                if ((botStarted == DateTime.MinValue || autoRestart)
                    && DateTime.Now >= waitStart.AddSeconds(Config.getSetting<int>("StartWaitTime")))
                {
                    StartBot(fileName);
                }
            }
            else if (bot.HasExited)
            {
                if (exitAsked)
                {
                    logger.LogTextEvent(fileName + " closed", LogType.L_EVENT);
                }
                else
                {
                    logger.LogTextEvent(fileName + " stopped with exit code " + bot.ExitCode, LogType.L_CRASH);
                }
                // With bot cleared, the next ticks take the start branch, which waits
                // StartWaitTime seconds from now.
                bot = null;
                waitStart = DateTime.Now;
            }
            else if (autoRestart && !exitAsked
                && DateTime.Now >= botStarted.AddMinutes(Config.getSetting<int>("RestartTime")))
            {
                // The bot has to exit by itself; if it never does, exitAsked stays true and no
                // further request is sent.
                exitAsked = true;
                logger.LogTextEvent("Restarting " + fileName, LogType.L_EVENT);
                MessageServer.SendAppMessage("exit");
            }
        }

        private void StartBot(string fileName)
        {
            try
            {
                // Path.Combine keeps a rooted fileName unchanged, so an absolute FileName starts
                // that file with ".exe" added.
                bot = Process.Start(Path.Combine(Config.getAppDirectory(), fileName + ".exe"));
                botStarted = DateTime.Now;
                exitAsked = false;
                logger.LogTextEvent("Started " + fileName, LogType.L_EVENT);
            }
            catch (Exception ex)
            {
                logger.LogTextEvent(ex.Message, LogType.L_ERROR);
                // bot stays null, so a failed start is retried after another StartWaitTime
                // seconds.
                waitStart = DateTime.Now;
            }
        }
    }
}
