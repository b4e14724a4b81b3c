/*
 * Writes colored, tagged lines into a RichTextBox that the form supplies. ClearLog and
 * LogTextEvent queue their work through StatusForm.Instance.BeginInvoke. They can therefore be
 * called from other threads, and they return before the text changes. AppendText touches the
 * control directly, so it must run on the UI thread. Each log line has an optional time prefix, a
 * type tag in the type's color, then the message in black and a newline.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LordsMonitor
{
    public enum LogType
    {
        L_NONE,
        L_EVENT,
        L_CRASH,
        L_DEBUG,
        L_ERROR
    }

    public class Logger
    {
        private RichTextBox TextEventLog;

        public Logger(RichTextBox logBox)
        {
            TextEventLog = logBox;
        }

        public void AppendText(string Text, Color textColor)
        {
            // The caret moves to the end before the color is set. Without this, the color would
            // apply to the current selection and not to the text appended next.
            TextEventLog.SelectionStart = TextEventLog.Text.Length;
            TextEventLog.SelectionColor = textColor;
            TextEventLog.AppendText(Text);
        }

        public void ClearLog()
        {
            StatusForm.Instance.BeginInvoke((MethodInvoker)delegate ()
            {
                TextEventLog.Text = string.Empty;
            });
        }

        public void LogTextEvent(string EventText, LogType lType = LogType.L_NONE, bool noTime = false)
        {
            StatusForm.Instance.BeginInvoke((MethodInvoker)delegate()
            {
                Color textColor = Color.Black;
                string timePrefix = "";
                string TypePrefix = "";

                if (!noTime)
                {
                    // Uses a 12-hour clock with an AM/PM marker and no year.
                    timePrefix = "[ " + DateTime.Now.ToString("MM-dd hh:mm:ss tt") + " ] ";
                    TextEventLog.AppendText(timePrefix);
                }

                TextEventLog.SelectionStart = TextEventLog.Text.Length;
                // L_CRASH and L_ERROR share red. L_NONE and any other value add no tag and leave
                // the color as it is.
                switch (lType)
                {
                    case LogType.L_EVENT:
                        TypePrefix = string.Format("[ {0} ] ", "EVENT");
                        TextEventLog.SelectionColor = Color.Blue;
                        break;
                    case LogType.L_CRASH:
                        TypePrefix = string.Format("[ {0} ] ", "CRASH");
                        TextEventLog.SelectionColor = Color.Red;
                        break;
                    case LogType.L_DEBUG:
                        TypePrefix = string.Format("[ {0} ] ", "DEBUG");
                        TextEventLog.SelectionColor = Color.Green;
                        break;
                    case LogType.L_ERROR:
                        TypePrefix = string.Format("[ {0} ] ", "ERROR");
                        TextEventLog.SelectionColor = Color.Red;
                        break;
                    case LogType.L_NONE:
                        break;
                    default:
                        break;
                }

                if (TypePrefix != string.Empty)
                {
                    TextEventLog.AppendText(TypePrefix);
                }

                // A null message ends the entry after the prefixes with no newline, so the next
                // entry continues on the same line.
                if (EventText == null) { return; }

                TextEventLog.SelectionStart = TextEventLog.Text.Length;
                // textColor is always black, so only the tag is colored and the message is not.
                TextEventLog.SelectionColor = textColor;
                TextEventLog.AppendText(EventText);

                TextEventLog.AppendText(Environment.NewLine);
                // Keeps the newest entry in view, because the caret sits at the end after
                // appending.
                TextEventLog.ScrollToCaret();
            });
        }
    }
}
