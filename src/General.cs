/*
 * Runs batch scripts from the ffmpeg/bin folder beside the executable as hidden child processes,
 * either to turn images into a video or a video into images. Each run stores the given Main form
 * in a shared static field, starts the script with standard output and error redirected, and sends
 * every line to that form's updateText. The calling thread then pumps messages until the Exited
 * handler sets a shared flag. Because the flag and form are static, every run uses the same two
 * fields.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace TimeLapse__
{
    public class General
    {
        public static string TITLEAPP = "TimeLapse++";

        /// <summary>
        /// Reset to false at the start of each run and set to true by ProcessObj_Exited; both wait
        /// loops poll it.
        /// </summary>
        private static bool procexited = false;
        /// <summary>
        /// Receives every output and error line; each run replaces it before starting its process.
        /// </summary>
        public static Main mainForm = null;

        /// <summary>
        /// Returns the executable's directory with a trailing separator, so a directory of C:\App
        /// becomes C:\App\.
        /// </summary>
        public static string getRootPath()
        {
            string tmp = Path.GetDirectoryName(Application.ExecutablePath);

            // A drive root such as C:\ already ends with a separator, so this check keeps it from
            // being doubled.
            if (!tmp.EndsWith(Path.DirectorySeparatorChar.ToString()))
                tmp += Path.DirectorySeparatorChar;

            return tmp;
        }
        /// <summary>
        /// Starts the image-to-H264 script with the four values joined by single spaces, and
        /// returns only after the script exits.
        /// </summary>
        public static void makeVideo(string bit, string pathfilename, string framepersecond, string outputfile,Main mainf)
        {
            mainForm = mainf;
          
            procexited = false;
            Process proc = new Process();

            proc.StartInfo.FileName =Path.Combine(getRootPath(), "ffmpeg", "bin", "Astroconv_JPGsToH264.bat");
            proc.StartInfo.Arguments =bit + " "+ pathfilename+" "+framepersecond+" " + outputfile;

            // Redirecting the streams requires UseShellExecute to be false.
            proc.StartInfo.UseShellExecute = false;
            proc.StartInfo.CreateNoWindow = true;
            proc.StartInfo.WorkingDirectory = Path.Combine(getRootPath(), "ffmpeg", "bin");
            proc.StartInfo.RedirectStandardOutput = true;
            proc.StartInfo.RedirectStandardError = true;
            // Without this the Exited event never fires and the loop below never ends.
            proc.EnableRaisingEvents = true;

            proc.OutputDataReceived += new DataReceivedEventHandler(myProc_OutputDataReceived);
            proc.ErrorDataReceived += new DataReceivedEventHandler(ProcessObj_ErrorDataReceived);
            proc.Exited += new EventHandler(ProcessObj_Exited);
            proc.Start();
            // Lines begin arriving on background threads through the two data handlers only after
            // these calls.
            proc.BeginOutputReadLine();
            proc.BeginErrorReadLine();


            // Keeps the UI responsive while the script runs.
            while (!procexited)
            {

                Application.DoEvents();

            }
            

            // Exited has already fired here, so the timed wait is normally skipped.
            if (!proc.HasExited)
                proc.WaitForExit(5000);

           
              proc.WaitForExit(); // the last lines are handed over before the streams close
              proc.Close();

        }


        /// <summary>
        /// Follows the same steps as makeVideo but runs the video-to-PNG script, with a fixed 25
        /// appended after outputfile.
        /// </summary>
        public static void videoToImages(string bit,string videoFileName, string outputfile, Main mainf)
        {
            mainForm = mainf;
            procexited = false;
            Process proc = new Process();

            proc.StartInfo.FileName =Path.Combine(getRootPath(), "ffmpeg", "bin", "Astroconv_VideoToPNG.bat");
            proc.StartInfo.Arguments = bit + " " + videoFileName + " " + outputfile + " 25";

            proc.StartInfo.UseShellExecute = false;
            proc.StartInfo.CreateNoWindow = true;
            proc.StartInfo.WorkingDirectory = Path.Combine(getRootPath(), "ffmpeg", "bin");
            proc.StartInfo.RedirectStandardOutput = true;
            proc.StartInfo.RedirectStandardError = true;
            proc.EnableRaisingEvents = true;

            proc.OutputDataReceived += new DataReceivedEventHandler(myProc_OutputDataReceived);
            proc.ErrorDataReceived += new DataReceivedEventHandler(ProcessObj_ErrorDataReceived);
            proc.Exited += new EventHandler(ProcessObj_Exited);

            proc.Start();

            proc.BeginOutputReadLine();
            proc.BeginErrorReadLine();

            while (!procexited)
            {

                Application.DoEvents();

            }


            if (!proc.HasExited)
                proc.WaitForExit(5000);

           
                proc.WaitForExit(); // the last lines are handed over before the streams close
                proc.Close();

        }

        /// <summary>
        /// Only sets the flag that the waiting loop polls.
        /// </summary>
        public static void ProcessObj_Exited(object sender, System.EventArgs e)
        {
            procexited = true;
          
        }


        /// <summary>
        /// A null line marks the end of the error stream and is not forwarded.
        /// </summary>
        public static void ProcessObj_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (e.Data != null)
            {
                mainForm.updateText(e.Data);
                Application.DoEvents();

            }
        }

        public static void myProc_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            mainForm.updateText(e.Data);
            Application.DoEvents();
        }

    }
}
