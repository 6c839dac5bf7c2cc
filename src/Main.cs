namespace TimeLapse__
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;

    /// <summary>
    /// The main window: the log of ffmpeg
    /// </summary>
    public class Main : Form
    {
        private TextBox textLog = new TextBox();

        public Main()
        {
            Directory.CreateDirectory(Path.Combine(General.getRootPath(), "temp", "undo"));
            Directory.CreateDirectory(Path.Combine(General.getRootPath(), "temp", "redo"));

            textLog.Multiline = true;
            textLog.ReadOnly = true;
            textLog.ScrollBars = ScrollBars.Vertical;
            textLog.Dock = DockStyle.Bottom;
            textLog.Height = 120;

            this.Text = General.TITLEAPP;
            this.ClientSize = new Size(1000, 600);
            this.Controls.Add(textLog);
        }

        /// <summary>
        /// appends a line to the log, from any thread
        /// </summary>
        /// <param name="text">the line, null is ignored</param>
        public void updateText(string text)
        {
            if (text == null)
                return;
            if (textLog.InvokeRequired)
            {
                textLog.Invoke(new Action<string>(updateText), text);
                return;
            }
            textLog.AppendText(text + Environment.NewLine);
        }
    }
}
