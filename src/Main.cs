/*
 * Builds the editing window: a scrollable grid of picture cells with one row a layer and one
 * column a frame, a preview on the right and an ffmpeg log below. Every edit goes through
 * mapImages, which holds the cells, and then drawGrid rebuilds the panel from it and refreshes the
 * preview, so mapImages is the state all methods share. Most edits act on the first selected cell
 * that getSelected finds. makeVideo composites each column's layers into a numbered JPEG in
 * temp/frames and hands the sequence to General, whose ffmpeg lines reach the log through
 * updateText, which may be called from another thread.
 */
namespace TimeLapse__
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;

    /// <summary>
    /// The main window: the grid of layers by frames, the preview and the log of ffmpeg
    /// </summary>
    public class Main : Form
    {
        /// <summary>
        /// Holds every cell by layer and frame. Edits change it, but the panel shows the change
        /// only after drawGrid runs.
        /// </summary>
        public MapImages mapImages = new MapImages();
        public TimePicture preview = new TimePicture(); //the last clicked cell, larger
        /// <summary>
        /// Also passed to RemovePic and deleteRow; addPictures and duplicatePicture can grow the
        /// rows past it.
        /// </summary>
        private int gridWidth = 10; //frames of a new project
        /// <summary>
        /// Taken from the running process rather than the machine, and handed to General for each
        /// ffmpeg run.
        /// </summary>
        private string bit = Environment.Is64BitProcess ? "64" : "32";
        private Panel panelGrid = new Panel();
        private TextBox textLog = new TextBox();

        public Main()
        {
            // Both folders sit under temp in the root path; CreateDirectory leaves existing
            // folders alone, so a second window or a restart is harmless.
            Directory.CreateDirectory(Path.Combine(General.getRootPath(), "temp", "undo"));
            Directory.CreateDirectory(Path.Combine(General.getRootPath(), "temp", "redo"));

            MenuStrip menu = new MenuStrip();
            ToolStripMenuItem file = new ToolStripMenuItem("File");
            file.DropDownItems.Add("New", null, (sender, e) => newProject());
            file.DropDownItems.Add("Open project...", null, evOpen);
            file.DropDownItems.Add("Save project...", null, evSave);
            file.DropDownItems.Add("Make video...", null, evMakeVideo);
            file.DropDownItems.Add("Video to images...", null, evVideoToImages);
            file.DropDownItems.Add("Exit", null, (sender, e) => this.Close());
            ToolStripMenuItem edit = new ToolStripMenuItem("Edit");
            edit.DropDownItems.Add("Add pictures...", null, evAddPictures);
            edit.DropDownItems.Add("Remove picture", null, (sender, e) => removePicture());
            edit.DropDownItems.Add("Duplicate picture", null, (sender, e) => duplicatePicture());
            edit.DropDownItems.Add("Opacity...", null, evOpacity);
            edit.DropDownItems.Add("Insert layer", null, (sender, e) => insertLayer());
            edit.DropDownItems.Add("Delete layer", null, (sender, e) => deleteLayer());
            edit.DropDownItems.Add("Move layer up", null, (sender, e) => moveLayer(-1));
            edit.DropDownItems.Add("Move layer down", null, (sender, e) => moveLayer(1));
            edit.DropDownItems.Add("Undo", null, (sender, e) => undo());
            edit.DropDownItems.Add("Redo", null, (sender, e) => redo());
            menu.Items.AddRange(new ToolStripItem[] { file, edit });

            panelGrid.Dock = DockStyle.Fill;
            panelGrid.AutoScroll = true;

            preview.Dock = DockStyle.Right;
            preview.Width = 300;
            preview.SizeMode = PictureBoxSizeMode.Zoom;
            preview.BackColor = Color.DarkGray;

            textLog.Multiline = true;
            textLog.ReadOnly = true;
            textLog.ScrollBars = ScrollBars.Vertical;
            textLog.Dock = DockStyle.Bottom;
            textLog.Height = 120;

            this.Text = General.TITLEAPP;
            this.ClientSize = new Size(1200, 600);
            // Docking lays controls out from the last added to the first, so the menu, the log and
            // the preview claim their edges before panelGrid fills what is left; panelGrid must
            // stay first in this list.
            this.Controls.AddRange(new Control[] { panelGrid, preview, textLog, menu });
            this.MainMenuStrip = menu;
            this.FormClosing += new FormClosingEventHandler(evFormClosing);

            newProject();
        }

        /// <summary>
        /// appends a line to the log, from any thread: from another one it is queued to the window's thread
        /// without waiting, so that General can wait for ffmpeg's last lines while the window's thread is busy
        /// </summary>
        /// <param name="text">the line, null is ignored</param>
        public void updateText(string text)
        {
            if (text == null)
                return;
            if (textLog.InvokeRequired)
            {
                // The call returns at once and the line is appended later, when the window's
                // thread runs its message loop; this is why the tests pump messages with DoEvents.
                textLog.BeginInvoke(new Action<string>(updateText), text);
                return;
            }
            textLog.AppendText(text + Environment.NewLine);
        }

        private TimePicture newCell(int column, int row)
        {
            TimePicture pic = new TimePicture();
            // Cells of 80 by 60 are placed on a pitch of 84 by 64 in drawGrid, which leaves a
            // 4-pixel gap each way.
            pic.Size = new Size(80, 60);
            pic.reset(column, row, Color.DarkGray);
            return pic;
        }

        /// <summary>
        /// lays the panel out again from mapImages, every cell by its Column and Row
        /// </summary>
        public void drawGrid()
        {
            panelGrid.SuspendLayout();
            // The old controls are kept so that those not re-added can be disposed after the new
            // layout is in place; cells still in mapImages are the same instances and are added
            // back.
            Control[] shown = new Control[panelGrid.Controls.Count];
            panelGrid.Controls.CopyTo(shown, 0);
            panelGrid.Controls.Clear();
            // AutoScrollPosition is negative once the panel is scrolled, so adding it keeps the
            // layout where the scroll left it. For example, scrolled 100 px right, frame 2 lands
            // at -100 + 24 + 2 * 84 = 92.
            Point origin = panelGrid.AutoScrollPosition;
            for (int r = 0; r < mapImages.getNumRow(); r++)
            {
                RotatingLabel label = new RotatingLabel();
                label.Text = "Layer " + (r + 1);
                label.RotationAngle = 270;
                // Each layer's label takes the first 20 pixels plus a gap, which is why cells
                // start at x = 24.
                label.SetBounds(origin.X, origin.Y + r * 64, 20, 60);
                panelGrid.Controls.Add(label);
                for (int c = 0; c < mapImages.getNumColumns(r); c++)
                {
                    TimePicture pic = mapImages.getPic(c, r);
                    // The position comes from the cell's own Column and Row, not from the loop
                    // counters, so these must be renumbered after inserts and moves.
                    pic.Location = new Point(origin.X + 24 + pic.Column * 84, origin.Y + pic.Row * 64);
                    pic.BackColor = Color.DarkGray;
                    // Cells survive redraws, so the handler is removed first; otherwise a cell
                    // would gain one more subscription on each redraw and run evCellClick several
                    // times per click.
                    pic.MouseClick -= new MouseEventHandler(evCellClick);
                    pic.MouseClick += new MouseEventHandler(evCellClick);
                    panelGrid.Controls.Add(pic);
                }
            }
            panelGrid.ResumeLayout();
            // Controls.Clear leaves Parent null on everything removed, and re-adding sets it
            // again, so only the old labels and the cells dropped from the grid are disposed.
            foreach (Control control in shown)
                if (control.Parent == null)
                    control.Dispose(); //the old labels, and the cells no longer in the grid
            // The bounds check keeps getPic in range after a layer or frame is removed. It also
            // lets the preview follow undo, redo and open, which may put a different cell at the
            // place last clicked.
            if (preview.Row >= 0 && preview.Row < mapImages.getNumRow() && preview.Column < mapImages.getNumColumns(preview.Row))
                preview.updateData(mapImages.getPic(preview.Column, preview.Row)); //the cell now at the place last clicked
        }

        private void evCellClick(object sender, MouseEventArgs e)
        {
            // Main only reads Selected and calls deselect; the tests show that a click on the cell
            // sets it.
            preview.updateData((TimePicture)sender);
        }

        /// <summary>
        /// the first selected cell in row order, or null
        /// </summary>
        private TimePicture getSelected()
        {
            // Scans layer by layer, left to right, so with several cells selected the leftmost one
            // in the topmost layer wins. The edits act on that cell alone, except setOpacity,
            // which changes every selected cell.
            for (int r = 0; r < mapImages.getNumRow(); r++)
            {
                for (int c = 0; c < mapImages.getNumColumns(r); c++)
                {
                    if (mapImages.getPic(c, r).Selected)
                        return mapImages.getPic(c, r);
                }
            }
            return null;
        }

        public void newProject()
        {
            mapImages.reset();
            // Three layers of gridWidth empty cells, which is 30 cells with the default width of
            // 10.
            for (int r = 0; r < 3; r++)
            {
                mapImages.AddNewRow();
                for (int c = 0; c < gridWidth; c++)
                    mapImages.AddColumn(r, newCell(c, r));
            }
            // Cleared after building, so closing a fresh project doesn't ask about discarding
            // changes.
            mapImages.Modified = false;
            drawGrid();
        }

        public void openProject(string filename)
        {
            // When deserialize returns false, the current grid and its Modified flag stay as they
            // were.
            if (mapImages.deserialize(filename))
            {
                // A project with missing pictures still opens after the warning.
                if (!mapImages.checkIntegrity())
                    MessageBox.Show("Some pictures of the project are missing", General.TITLEAPP, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                mapImages.clearMemo();
                // Reset after loading, so the loaded project counts as unchanged until the next
                // edit.
                mapImages.Modified = false;
                drawGrid();
            }
        }

        public void saveProject(string filename)
        {
            mapImages.serialize(filename);
            mapImages.Modified = false;
        }

        /// <summary>
        /// fills the row of the selected cell from its column on, adding columns past the end
        /// </summary>
        public void addPictures(string[] files)
        {
            TimePicture pic = getSelected();
            // Without a selection nothing happens, even though files were chosen.
            if (pic == null)
                return;
            int row = pic.Row;
            int column = pic.Column;
            // Deselected before filling, so the next getSelected doesn't return this cell again.
            pic.deselect();
            for (int i = 0; i < files.Length; i++)
            {
                // All rows are kept the same length: past the end of the row, one empty cell is
                // added to every layer. With 10 frames, starting at frame 8 with 4 files, the
                // third and fourth files add frames 10 and 11, giving 12 frames.
                if (column + i >= mapImages.getNumColumns(row))
                {
                    for (int r = 0; r < mapImages.getNumRow(); r++)
                        mapImages.AddColumn(r, newCell(column + i, r));
                }
                // The last argument is true only for the first file; the tests show that one undo
                // takes back the whole batch.
                mapImages.SetPicImage(row, column + i, files[i], i == 0);
            }
            drawGrid();
        }

        public void removePicture()
        {
            TimePicture pic = getSelected();
            if (pic == null)
                return;
            // The tests show that the removed cell's right neighbours shift left and every layer
            // loses one frame, going from 12 wide to 11.
            mapImages.RemovePic(pic.Row, pic.Column, gridWidth, true, true);
            drawGrid();
        }

        public void duplicatePicture()
        {
            TimePicture pic = getSelected();
            if (pic == null)
                return;
            int row = pic.Row;
            int column = pic.Column;
            // The new empty cell goes right after the selected one and then takes a copy of its
            // picture. Renumbering the row fixes the Column of every cell pushed to the right.
            mapImages.InsertPic(row, column + 1, newCell(column + 1, row), true);
            mapImages.duplicatePic(row, column, row, column + 1);
            mapImages.recalculateColumnNumber(row);
            // Each other layer gets one empty cell at its end so all rows stay equal in length,
            // for example 11 wide becomes 12.
            for (int r = 0; r < mapImages.getNumRow(); r++)
            {
                if (r != row)
                    mapImages.AddColumn(r, newCell(mapImages.getNumColumns(r), r));
            }
            drawGrid();
        }

        public void setOpacity(int opacity)
        {
            if (getSelected() == null)
                return;
            mapImages.makeCopy();
            mapImages.Modified = true;
            // Every selected cell gets the new value, not just the first. The grid is not redrawn
            // here.
            for (int r = 0; r < mapImages.getNumRow(); r++)
            {
                for (int c = 0; c < mapImages.getNumColumns(r); c++)
                {
                    if (mapImages.getPic(c, r).Selected)
                        mapImages.getPic(c, r).Opacity = opacity;
                }
            }
        }

        public void insertLayer()
        {
            TimePicture pic = getSelected();
            if (pic == null)
                return;
            int row = pic.Row;
            // The width is read from layer 0 before inserting, which relies on all rows having the
            // same length.
            int width = mapImages.getNumColumns(0);
            // A null result means no row was inserted, so no cells are added.
            if (mapImages.InsertNewRow(row, true) == null)
                return;
            // The new layer takes the selected cell's index, which pushes that layer and those
            // below it down by one.
            for (int c = 0; c < width; c++)
                mapImages.AddColumn(row, newCell(c, row));
            // The layers below have shifted by one, so their Row values are renumbered to their
            // new index before drawGrid places them.
            for (int r = row + 1; r < mapImages.getNumRow(); r++)
                mapImages.recalculateRowNumber(r);
            drawGrid();
        }

        public void deleteLayer()
        {
            TimePicture pic = getSelected();
            if (pic == null)
                return;
            // The tests show that the remaining layers keep their width after the selected layer
            // is removed.
            mapImages.deleteRow(pic.Row, gridWidth, true);
            drawGrid();
        }

        /// <summary>
        /// swaps the layer of the selected cell with the one above (-1) or below (+1)
        /// </summary>
        public void moveLayer(int step)
        {
            TimePicture pic = getSelected();
            // Moving the top layer up (row 0 with step -1 gives -1) or the bottom layer down is
            // ignored before any copy is made.
            if (pic == null || pic.Row + step < 0 || pic.Row + step >= mapImages.getNumRow())
                return;
            mapImages.makeCopy();
            mapImages.moveTo(pic.Row, pic.Row + step);
            drawGrid();
        }

        public void undo()
        {
            mapImages.Undo();
            // Set even when there was nothing to undo, so closing after an undo or redo always
            // asks.
            mapImages.Modified = true;
            drawGrid();
        }

        public void redo()
        {
            mapImages.Redo();
            mapImages.Modified = true;
            drawGrid();
        }

        /// <summary>
        /// makes one frame in temp/frames of each column that holds a picture, then the video of them
        /// </summary>
        public void makeVideo(string framepersecond, string outputfile)
        {
            // Emptied first so that frames left from an earlier, longer video can't join the
            // numbered sequence ffmpeg reads.
            string folder = Path.Combine(General.getRootPath(), "temp", "frames");
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
            Directory.CreateDirectory(folder);
            int frames = 0;
            // The number of frames follows layer 0's column count, which relies on all rows having
            // equal length.
            for (int c = 0; c < mapImages.getNumColumns(0); c++)
            {
                Bitmap frame = null;
                Graphics g = null;
                for (int r = 0; r < mapImages.getNumRow(); r++)
                {
                    TimePicture pic = mapImages.getPic(c, r);
                    // Empty cells are skipped, and a column with no picture gives no frame, so the
                    // numbering has no gaps. For example, pictures in columns 0, 1 and 3 give
                    // 00001 to 00003.
                    if (pic.FileName == null)
                        continue;
                    if (frame == null)
                    {
                        // A size of zero is taken from the first picture composited (64 by 48 in
                        // VideoTests) and kept in mapImages for later frames and later runs.
                        if (mapImages.FinalWidth == 0 || mapImages.FinalHeight == 0)
                        {
                            mapImages.FinalWidth = pic.widthOrig;
                            mapImages.FinalHeight = pic.heightOrig;
                        }
                        frame = new Bitmap((int)mapImages.FinalWidth, (int)mapImages.FinalHeight);
                        g = Graphics.FromImage(frame);
                        g.Clear(Color.Black);
                    }
                    // Layer 0 is drawn first and later layers on top, each scaled to the frame and
                    // weighted by Opacity / 255. An opacity of 128 gives about 0.5, so lime over
                    // red comes out near (127, 128, 0).
                    Bitmap layer = TimePicture.getProportionateBitmapWithOpacity(TimePicture.getBitmapFromFile(pic.FileName), frame.Width, frame.Height, pic.Opacity / 255f);
                    g.DrawImage(layer, 0, 0, frame.Width, frame.Height);
                    layer.Dispose();
                }
                if (frame != null)
                {
                    g.Dispose();
                    frames++;
                    // Numbered from 00001 with five digits to match the %05d.jpg pattern handed to
                    // ffmpeg, at JPEG quality 90.
                    TimePicture.SaveJpeg(Path.Combine(folder, frames.ToString("00000") + ".jpg"), frame, 90);
                    frame.Dispose();
                }
            }
            if (frames == 0)
            {
                MessageBox.Show("No cell holds a picture", General.TITLEAPP, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            General.makeVideo(bit, Path.Combine(folder, "%05d.jpg"), framepersecond, outputfile, this);
        }

        private void evOpen(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "TimeLapse++ project (*.tlp)|*.tlp";
            if (dialog.ShowDialog() == DialogResult.OK)
                openProject(dialog.FileName);
        }

        private void evSave(object sender, EventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "TimeLapse++ project (*.tlp)|*.tlp";
            if (dialog.ShowDialog() == DialogResult.OK)
                saveProject(dialog.FileName);
        }

        private void evMakeVideo(object sender, EventArgs e)
        {
            // The rate is kept as typed and passed on as text without parsing; 25 is the value
            // shown first.
            string framepersecond = "25";
            if (InputBox.inputBox(General.TITLEAPP, "Frames per second", ref framepersecond) != DialogResult.OK)
                return;
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "Video (*.mp4)|*.mp4";
            if (dialog.ShowDialog() == DialogResult.OK)
                makeVideo(framepersecond, dialog.FileName);
        }

        private void evVideoToImages(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "Videos|*.mp4;*.avi;*.mov;*.mkv|All files|*.*";
            if (dialog.ShowDialog() != DialogResult.OK)
                return;
            FolderBrowserDialog folder = new FolderBrowserDialog();
            if (folder.ShowDialog() == DialogResult.OK)
                General.videoToImages(bit, dialog.FileName, Path.Combine(folder.SelectedPath, "%05d.png"), this);
        }

        private void evAddPictures(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            // The files arrive in the dialog's order, and that order sets their frames in
            // addPictures.
            dialog.Multiselect = true;
            dialog.Filter = "Pictures|*.jpg;*.jpeg;*.png;*.bmp;*.gif;*.tif;*.tiff|All files|*.*";
            if (dialog.ShowDialog() == DialogResult.OK)
                addPictures(dialog.FileNames);
        }

        private void evOpacity(object sender, EventArgs e)
        {
            TimePicture pic = getSelected();
            if (pic == null)
                return;
            // The box starts at the selected cell's opacity. Cancel, or text that isn't a whole
            // number, changes nothing.
            string value = pic.Opacity.ToString();
            int opacity;
            if (InputBox.inputBox(General.TITLEAPP, "Opacity (0-255)", ref value) == DialogResult.OK && int.TryParse(value, out opacity))
                setOpacity(opacity);
        }

        private void evFormClosing(object sender, FormClosingEventArgs e)
        {
            // Asks only when there are unsaved edits; any answer but Yes keeps the window open.
            if (mapImages.Modified && MessageBox.Show("Discard the changes to the project?", General.TITLEAPP, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                e.Cancel = true;
        }
    }
}
