/*
 * Shared by the test classes. makePictures writes solid-colour PNGs to load into the grid, and
 * click raises a control's MouseClick as a real click would. waitForLog pumps the window's
 * messages so that lines queued by updateText get appended, and run starts a command-line tool and
 * returns its output.
 */
namespace TimeLapse__.Tests
{
    using System;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;
    using Xunit;

    static class Helpers
    {
        /// <summary>
        /// pictures of one colour each, p1.png, p2.png... in folder under the program's folder
        /// </summary>
        internal static string[] makePictures(string folder, params Color[] colors)
        {
            folder = Path.Combine(General.getRootPath(), folder);
            Directory.CreateDirectory(folder);
            string[] files = new string[colors.Length];
            for (int i = 0; i < colors.Length; i++)
            {
                // Files of the same name are overwritten, so reruns start from identical pictures;
                // 64 by 48 is the size later checks expect back.
                files[i] = Path.Combine(folder, "p" + (i + 1) + ".png");
                using (Bitmap bmp = new Bitmap(64, 48))
                {
                    using (Graphics g = Graphics.FromImage(bmp))
                        g.Clear(colors[i]);
                    bmp.Save(files[i]);
                }
            }
            return files;
        }

        /// <summary>
        /// a click of the mouse, as the window hands it to the control
        /// </summary>
        internal static void click(Control control)
        {
            // OnMouseClick is protected. Invoking it raises MouseClick for the control's handlers
            // with the left button, one click, at (5, 5).
            typeof(Control).GetMethod("OnMouseClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
        }

        /// <summary>
        /// runs the window's loop until the log holds text, for 30 seconds at most
        /// </summary>
        internal static void waitForLog(Main main, string text)
        {
            // Single throws unless the window holds exactly one TextBox among its direct controls,
            // which is the log.
            TextBox log = main.Controls.OfType<TextBox>().Single();
            Stopwatch watch = Stopwatch.StartNew();
            while (!log.Text.Contains(text) && watch.ElapsedMilliseconds < 30000)
                Application.DoEvents();
            Assert.Contains(text, log.Text);
        }

        internal static string run(string program, string arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo(program, arguments);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            using (Process proc = Process.Start(info))
            {
                // Reading all the output before WaitForExit keeps the child from blocking on a
                // full pipe.
                string output = proc.StandardOutput.ReadToEnd();
                proc.WaitForExit();
                Assert.Equal(0, proc.ExitCode);
                return output.Trim();
            }
        }
    }
}
