/*
 * Drives Main through its public edit methods and simulated clicks, reading the grid back as one
 * string per layer. This checks where pictures land and that every cell's Row and Column match its
 * place. The cases cover adding, removing and duplicating pictures, inserting, moving and deleting
 * layers, undo and redo, selection with the preview, and saving and then opening a project. The
 * last case paints RotatingLabel into bitmaps to check how it turns letters placed on a circle.
 */
namespace TimeLapse__.Tests
{
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;
    using Xunit;

    public class GridTests
    {
        /// <summary>
        /// the grid as one line a layer: the file name of each cell, "-" where empty; checks that Row and Column are the place
        /// </summary>
        static string[] grid(Main main)
        {
            MapImages map = main.mapImages;
            return Enumerable.Range(0, map.getNumRow()).Select(r => string.Join(" ", map.getRow(r).cells.Select((pic, c) =>
            {
                // Every cell is checked against its index, so a renumbering missed after an insert
                // or move fails here rather than only showing up as a misplaced control.
                Assert.Equal(r, pic.Row);
                Assert.Equal(c, pic.Column);
                // Only the base name is kept: p1 to p4 from Helpers.makePictures.
                return pic.FileName == null ? "-" : Path.GetFileNameWithoutExtension(pic.FileName);
            }))).ToArray();
        }

        static string empty(int columns)
        {
            return string.Join(" ", Enumerable.Repeat("-", columns));
        }

        /// <summary>
        /// xUnit builds a new instance for each case, so the four pictures are written again before
        /// every one.
        /// </summary>
        string[] pictures = Helpers.makePictures("grid_pictures", Color.Red, Color.Green, Color.Blue, Color.Yellow);

        [Fact]
        public void ComposeAndEditTheGrid()
        {
            using (Main main = new Main())
            {
                // A new window starts with three empty layers of ten frames.
                Assert.Equal(new[] { empty(10), empty(10), empty(10) }, grid(main));

                Helpers.click(main.mapImages.getPic(8, 1));
                main.addPictures(pictures);
                // Four files from frame 8 of a ten-frame grid need frames 8 to 11, so every layer
                // grows to 12.
                Assert.Equal(new[] { empty(12), empty(8) + " p1 p2 p3 p4", empty(12) }, grid(main));

                Helpers.click(main.mapImages.getPic(8, 1));
                main.removePicture();
                // Removing p1 shifts p2 to p4 left, and every layer loses one frame.
                Assert.Equal(new[] { empty(11), empty(8) + " p2 p3 p4", empty(11) }, grid(main));

                Helpers.click(main.mapImages.getPic(8, 1));
                main.duplicatePicture();
                Assert.Equal(new[] { empty(12), empty(8) + " p2 p2 p3 p4", empty(12) }, grid(main));

                // There is no click here: the cell at frame 8 of layer 1 is still selected, so the
                // new layer goes in at index 1 and the pictures move down to layer 2.
                main.insertLayer();
                Assert.Equal(new[] { empty(12), empty(12), empty(8) + " p2 p2 p3 p4", empty(12) }, grid(main));

                // Two moves up take the selected layer from index 2 to 0.
                main.moveLayer(-1);
                main.moveLayer(-1);
                Assert.Equal(new[] { empty(8) + " p2 p2 p3 p4", empty(12), empty(12), empty(12) }, grid(main));

                // The selected layer, now first, is deleted, and each layer left is empty and
                // still 12 wide.
                main.deleteLayer();
                Assert.All(grid(main), row => Assert.Equal(empty(12), row));
            }
        }

        [Fact]
        public void UndoThenRedoGiveBackEachState()
        {
            using (Main main = new Main())
            {
                string[] start = grid(main);
                Helpers.click(main.mapImages.getPic(0, 0));
                main.addPictures(pictures.Take(2).ToArray());
                string[] added = grid(main);
                Helpers.click(main.mapImages.getPic(0, 0));
                main.removePicture();
                string[] removed = grid(main);

                // Each undo steps back one edit and each redo steps forward one, in order: added,
                // then start, then added, then removed.
                main.undo();
                Assert.Equal(added, grid(main));
                main.undo();
                Assert.Equal(start, grid(main));
                main.redo();
                Assert.Equal(added, grid(main));
                main.redo();
                Assert.Equal(removed, grid(main));
            }
        }

        [Fact]
        public void ClickSelectsACellRestoredByUndoAndThePreviewShowsIt()
        {
            using (Main main = new Main())
            {
                Helpers.click(main.mapImages.getPic(0, 0));
                main.addPictures(pictures.Take(1).ToArray());
                main.undo();
                main.redo();

                // The cell is fetched again after undo and redo, so the checks act on the one now
                // in the grid.
                TimePicture restored = main.mapImages.getPic(0, 0);
                Helpers.click(restored);
                Assert.True(restored.Selected);
                Assert.Equal(pictures[0], main.preview.FileName);

                // A click on the preview clears the selection and gives the cell back its original
                // image; an empty cell goes back to having no image.
                Helpers.click(main.preview);
                Assert.False(restored.Selected);
                Assert.Same(restored.origImage, restored.Image);

                TimePicture empty = main.mapImages.getPic(1, 0);
                Helpers.click(empty);
                Helpers.click(main.preview);
                Assert.False(empty.Selected);
                Assert.Null(empty.Image);
            }
        }

        [Fact]
        public void SaveThenOpenGiveBackThePicturesAndTheirOpacity()
        {
            string project = Path.Combine(General.getRootPath(), "project.tlp");
            using (Main main = new Main())
            {
                Helpers.click(main.mapImages.getPic(2, 0));
                main.addPictures(pictures.Take(2).ToArray());
                Helpers.click(main.mapImages.getPic(3, 0));
                main.setOpacity(100);
                string[] saved = grid(main);
                main.saveProject(project);

                // A new project in between ensures that the grid read after opening comes from the
                // file.
                main.newProject();
                main.openProject(project);
                Assert.Equal(saved, grid(main));
                // The unselected cell keeps 255 and the selected one keeps 100; a heightOrig of 48
                // matches the 64 by 48 pictures.
                Assert.Equal(255, main.mapImages.getPic(2, 0).Opacity);
                Assert.Equal(100, main.mapImages.getPic(3, 0).Opacity);
                Assert.Equal(48, main.mapImages.getPic(3, 0).heightOrig);
                Assert.False(main.mapImages.Modified);
            }
        }

        static Bitmap paint(RotatingLabel label)
        {
            Bitmap bmp = new Bitmap(label.Width, label.Height);
            // OnPaint is protected, so reflection calls it with a Graphics drawn onto a bitmap and
            // no window is needed.
            using (Graphics g = Graphics.FromImage(bmp))
                typeof(RotatingLabel).GetMethod("OnPaint", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(label, new object[] { new PaintEventArgs(g, label.ClientRectangle) });
            return bmp;
        }

        /// <summary>
        /// the first of 7 letters, with the circle turned by 6/7, stands and leans as the last one does unturned
        /// </summary>
        [Fact]
        public void ALabelOnACircleTurnsEachLetterAsItsPlace()
        {
            foreach (Direction direction in new[] { Direction.Clockwise, Direction.AntiClockwise })
            {
                using (RotatingLabel label = new RotatingLabel())
                {
                    label.Size = new Size(200, 200);
                    label.Font = new Font(FontFamily.GenericSansSerif, 30);
                    label.TextOrientation = TimeLapse__.Orientation.Circle;
                    label.TextDirection = direction;
                    paint(label).Dispose(); // no text yet
                    label.Text = "      W"; // the last of 7 places, at 6 * 360 / 7 degrees
                    Bitmap last = paint(label);
                    label.Text = "W      ";
                    // The angle of the last place, 6 * 360 / 7, is about 308.57 degrees.
                    label.RotationAngle = 6 * 360.0 / 7;
                    Bitmap first = paint(label);
                    int differ = 0;
                    // Pixels are compared one by one, so any shift or different lean of the W
                    // shows up as a count above zero.
                    for (int x = 0; x < last.Width; x++)
                        for (int y = 0; y < last.Height; y++)
                            if (last.GetPixel(x, y) != first.GetPixel(x, y))
                                differ++;
                    Assert.Equal(0, differ);
                }
            }
        }
    }
}
