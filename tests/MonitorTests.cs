/*
 * Runs xUnit tests against one real StatusForm that every test shares, shown on a background STA
 * thread after the settings file is deleted so defaults are written afresh. Helpers run each read
 * of the form on its UI thread through Invoke and poll a condition until it holds or about 20
 * seconds pass. Since log, settings and form are shared, tests look for their own text rather than
 * counting all lines, and put changed check boxes back.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace LordsMonitor.Tests
{
    public class MonitorTests
    {
        static readonly string SettingsPath = Path.Combine(Config.getAppDirectory(), "lm_settings.ini");
        static readonly string[] DefaultSettings;
        static readonly StatusForm Form;

        // One window, on a thread of its own, for the whole run: Config loads its settings once.
        static MonitorTests()
        {
            File.Delete(SettingsPath);
            var shown = new ManualResetEvent(false);
            var ui = new Thread(() =>
            {
                var form = new StatusForm();
                form.Shown += (s, e) => shown.Set();
                Application.Run(form);
            });
            // Windows Forms needs an STA thread; IsBackground lets the test process end while
            // Application.Run still loops.
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            // Invoke needs the window handle, so nothing touches the form until Shown has fired.
            shown.WaitOne();
            Form = StatusForm.Instance;
            // Read once, right after start-up, so it holds the file exactly as first written.
            DefaultSettings = File.ReadAllLines(SettingsPath);
        }

        /// <summary>
        /// Invoke runs the delegate on the form's thread, waits for it and returns its result as an
        /// object.
        /// </summary>
        static T OnUi<T>(Func<T> work) => (T)Form.Invoke(work);

        static string[] LogLines() => OnUi(() => Form.TextEventLog.Lines);

        static bool Logged(string end) => LogLines().Any(l => l.EndsWith(end));

        static void WaitFor(Func<bool> condition)
        {
            // 200 polls of 100 ms give up to about 20 seconds; the condition is checked again so
            // the assertion sees the latest state, with the whole log as its message.
            for (int i = 0; i < 200 && !condition(); i++)
            {
                Thread.Sleep(100);
            }
            Assert.True(condition(), string.Join("\n", LogLines()));
        }

        [Fact]
        public void SettingsFileHoldsTheDefaultsAMissingKeyAndEachTickedBox()
        {
            Assert.Equal(new[] { "AutoRestart=True", "MinimizeToTray=False", "RestartTime=360",
                "StartWaitTime=45", "FileName=LordsMobileBot" }, DefaultSettings);

            // A missing key reads as false and is added to the file with that default.
            Assert.False(Config.getSetting<bool>("NoSuchKey"));
            Assert.Contains("NoSuchKey=False", File.ReadAllLines(SettingsPath));

            // A blank line, a line without "=" and a repeated key must load without error, the
            // last value of the key winning.
            File.AppendAllLines(SettingsPath, new[] { "", "no equals sign", "Twice=1", "Twice=2" });
            Config.LoadSettingsFile();
            Assert.Equal(2, Config.getSetting<int>("Twice"));

            OnUi(() => Form.MinimizeToTrayBox.Checked = true);
            Assert.Contains("MinimizeToTray=True", File.ReadAllLines(SettingsPath));
            OnUi(() => Form.MinimizeToTrayBox.Checked = false);
            Assert.Contains("MinimizeToTray=False", File.ReadAllLines(SettingsPath));
        }

        [Theory]
        [InlineData(LogType.L_EVENT, "EVENT", "Blue")]
        [InlineData(LogType.L_CRASH, "CRASH", "Red")]
        [InlineData(LogType.L_DEBUG, "DEBUG", "Green")]
        [InlineData(LogType.L_ERROR, "ERROR", "Red")]
        public void LogLineHasTimeTypePrefixAndItsColour(LogType type, string prefix, string colour)
        {
            string text = "typed " + prefix;
            new Logger(Form.TextEventLog).LogTextEvent(text, type);
            WaitFor(() => Logged(text));

            string line = LogLines().Last(l => l.EndsWith(text));
            Assert.Matches(@"^\[ \d\d-\d\d \d\d:\d\d:\d\d.*\] \[ " + prefix + " \\] " + text + "$", line);
            Color typeColour = OnUi(() =>
            {
                // Selects the "[" that opens the type prefix; colours are compared by ARGB because
                // Color equality also compares names.
                Form.TextEventLog.Select(Form.TextEventLog.Text.LastIndexOf("[ " + prefix), 1);
                return Form.TextEventLog.SelectionColor;
            });
            Assert.Equal(Color.FromName(colour).ToArgb(), typeColour.ToArgb());
        }

        [Fact]
        public void NullTextLeavesTheLineOpenAndNoTimeDropsTheTime()
        {
            var logger = new Logger(Form.TextEventLog);
            // Null text writes only the DEBUG prefix and leaves the line open; with the third
            // argument set no time is written, so L_NONE completes one bare line.
            logger.LogTextEvent(null, LogType.L_DEBUG, true);
            logger.LogTextEvent("rest of the line", LogType.L_NONE, true);
            WaitFor(() => LogLines().Contains("[ DEBUG ] rest of the line"));
        }

        [Fact]
        public void ClearLogButtonEmptiesTheLog()
        {
            new Logger(Form.TextEventLog).LogTextEvent("to be cleared");
            WaitFor(() => Logged("to be cleared"));
            OnUi(() => { Form.ClearLogButton.PerformClick(); return 0; });
            WaitFor(() => !Logged("to be cleared"));
        }

        [Fact]
        public void WindowLogsItsStartPipeMessagesAndFailedSends()
        {
            WaitFor(() => Logged("[ EVENT ] LordsMonitor started"));

            MessageServer.SendMessageAsync("lm-monitor", "hello from the pipe");
            WaitFor(() => Logged("] hello from the pipe"));

            // Nothing listens on "lm-nobody", so the failed send is logged as an error with the
            // pipe name first.
            MessageServer.SendMessageAsync("lm-nobody", "lost");
            WaitFor(() => LogLines().Any(l => l.Contains("[ ERROR ] lm-nobody: ")));
        }

        [Fact]
        public void MinimizingHidesTheWindowBehindTheTrayIconOnlyWhenTicked()
        {
            OnUi(() => Form.WindowState = FormWindowState.Minimized);
            WaitFor(() => OnUi(() => Form.WindowState) == FormWindowState.Minimized);
            // Gives late Resize handling time to act before asserting that, with the box unticked,
            // nothing was hidden.
            Thread.Sleep(500);
            Assert.True(OnUi(() => Form.Visible && !Form.TrayIcon.Visible));
            OnUi(() => Form.WindowState = FormWindowState.Normal);
            WaitFor(() => OnUi(() => Form.WindowState) == FormWindowState.Normal);

            OnUi(() => Form.MinimizeToTrayBox.Checked = true);
            OnUi(() => Form.WindowState = FormWindowState.Minimized);
            WaitFor(() => OnUi(() => !Form.Visible && Form.TrayIcon.Visible));

            // NotifyIcon has no public way to raise DoubleClick, so its non-public OnDoubleClick
            // is called by reflection.
            OnUi(() => typeof(NotifyIcon).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(Form.TrayIcon, new object[] { EventArgs.Empty }));
            WaitFor(() => OnUi(() => Form.Visible && Form.WindowState == FormWindowState.Normal && !Form.TrayIcon.Visible));
            OnUi(() => Form.MinimizeToTrayBox.Checked = false);
        }

        [Fact]
        public void BotIsStartedAgainAfterAFailureACrashAndOnScheduleButNotWithoutAutoRestart()
        {
            // A rooted path, so StartBot uses it unchanged and the "Started" lines hold the full
            // path.
            string fileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LordsMobileBot");
            Func<int> starts = () => LogLines().Count(l => l.EndsWith("[ EVENT ] Started " + fileName));
            Func<int> errors = () => LogLines().Count(l => l.Contains("[ ERROR ] "));
            int errorsBefore = errors();
            // A missing file makes every start fail; with a one-second wait, two new errors show
            // that failed starts are retried.
            Config.setSetting("FileName", fileName + "-missing");
            Config.setSetting("StartWaitTime", 1);
            WaitFor(() => errors() >= errorsBefore + 2);

            Config.setSetting("FileName", fileName);
            WaitFor(() => starts() == 1 && Logged("] LordsMobileBot started"));

            // A kill without an exit request is logged as a crash, and AutoRestart starts the bot
            // again.
            OnUi(() => Form.bot).Kill();
            WaitFor(() => Logged("[ CRASH ] " + fileName + " stopped with exit code 137") && starts() == 2);

            // A RestartTime of 0 makes the next tick ask the bot to exit, which is logged as a
            // close and followed by a third start.
            Config.setSetting("RestartTime", 0);
            WaitFor(() => Logged("[ EVENT ] Restarting " + fileName) && Logged("[ EVENT ] " + fileName + " closed")
                && starts() == 3);

            Config.setSetting("AutoRestart", false);
            OnUi(() => Form.bot).Kill();
            WaitFor(() => OnUi(() => Form.bot) == null);
            // 2.5 s is longer than the one-second wait plus a tick, so a fourth start would have
            // been logged by now.
            Thread.Sleep(2500);
            Assert.Equal(3, starts());
        }
    }
}
