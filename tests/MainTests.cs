/*
 * Checks that building Main creates temp/undo and temp/redo, and that updateText called from a
 * worker thread reaches the log once messages are pumped, with null ignored.
 */
namespace TimeLapse__.Tests
{
    using System.IO;
    using System.Threading;
    using Xunit;

    public class MainTests
    {
        [Fact]
        public void StartMakesTheUndoFoldersAndLogsLinesFromOtherThreads()
        {
            // Deleted first, so the folders can only exist because the constructor made them.
            if (Directory.Exists(Path.Combine(General.getRootPath(), "temp")))
                Directory.Delete(Path.Combine(General.getRootPath(), "temp"), true);
            using (Main main = new Main())
            {
                // Show creates the handle that BeginInvoke needs.
                main.Show();
                Assert.True(Directory.Exists(Path.Combine(General.getRootPath(), "temp", "undo")));
                Assert.True(Directory.Exists(Path.Combine(General.getRootPath(), "temp", "redo")));

                Thread worker = new Thread(() => { main.updateText(null); main.updateText("frame= 25"); });
                worker.Start();
                worker.Join();
                Helpers.waitForLog(main, "frame= 25");
            }
        }
    }
}
