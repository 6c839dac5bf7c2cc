/*
 * Holds a grid of TimePicture cells organised as rows and edited by row and column index, with
 * file-based undo and redo. Editing methods can first take a snapshot through makeCopy, which
 * serializes the whole object into a numbered file under temp/undo. Undo and Redo save the current
 * grid to the opposite folder and then load the newest numbered file back into this same instance.
 * Cells carry their own Row and Column values, so methods that move rows or cells rewrite those
 * numbers afterwards. Most structural edits set Modified, and nothing here clears it except its
 * setter.
 */
namespace TimeLapse__
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Formatters.Binary;

    [Serializable()]
    public class MapImages : ISerializable
    {
        /// <summary>
        /// Output size settings. They travel with the grid through serialization and are restored
        /// by deserialize, but no other code in this class reads them.
        /// </summary>
        private long finalWidth;
        private long finalHeight;
        /// <summary>
        /// Written into every saved stream. The deserialization constructor rejects any stream
        /// whose stored value differs.
        /// </summary>
        private int version = 0;
        /// <summary>
        /// Indexed as mapImages[row].cells[column]. Methods assume the row and column exist and let
        /// the list throw otherwise.
        /// </summary>
        public List<Row> mapImages = new List<Row>();
        private int redimensionType = -1;
        private int finalSize = -1;
        /// <summary>
        /// Numbers of the newest snapshot file in temp/undo and in temp/redo; zero means there is
        /// none. They are not serialized, so loading a snapshot leaves them untouched.
        /// </summary>
        private int undoCounter = 0;
        private int redoCounter = 0;
        private bool modified = false;

        public long FinalWidth
        {
            get { return finalWidth; }
            set { finalWidth=value; }
        }
        public long FinalHeight
        {
            get { return finalHeight; }
            set { finalHeight = value; }
        }
        public int RedimensionType
        {
            get { return redimensionType; }
            set { redimensionType = value; }
        }
        public int FinalSize
        {
            get { return finalSize; }
            set { finalSize = value; }
        }
        public bool Modified
        {
            get { return modified; }
            set { modified = value; }
        }
        public int getNumRow()
        {
            return mapImages.Count;
        }

        public int getNumColumns(int row)
        {
            return mapImages[row].cells.Count;
        }

        /// <summary>
        /// Takes the column first and then the row, the reverse of most methods here; getPic
        /// follows the same order.
        /// </summary>
        public void deselect(int x, int y)
        {
            mapImages[y].cells[x].deselect();
        }

        public void select(int x, int y)
        {
            mapImages[y].cells[x].select();
        }

        /// <summary>
        /// Appends to the end of the row. The picture's Row and Column stay as the caller set them.
        /// </summary>
        public void AddColumn(int row, TimePicture pic, bool makecopy = false)
        {
            modified = true;
            if (makecopy)
                makeCopy();

            mapImages[row].cells.Add(pic);
        }

        public Row AddNewRow(bool makecopy = false)
        {
            modified = true;
            if (makecopy)
                makeCopy();

            Row row = new Row();
            mapImages.Add(row);
            return row;
        }

        /// <summary>
        /// Once the grid already holds six rows, it shows an error box and returns null instead of
        /// inserting, so callers must handle a null row.
        /// </summary>
        public Row InsertNewRow(int position, bool makecopy=false)
        {
            if (getNumRow() < 6)
            {
                modified = true;
                if (makecopy)
                    makeCopy();
                Row row = new Row();
                // Rows from position onward shift down by one, but their cells keep their old Row
                // values until recalculateRowNumber runs for them.
                mapImages.Insert(position, row);
                return row;
            }
            else
            {
                MessageBox.Show("You can add more than 5 layers only after a donation", General.TITLEAPP, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
        }

        /// <summary>
        /// Rewrites each cell's Row to the given index. It is needed after any list operation that
        /// changes where a row sits.
        /// </summary>
        public void recalculateRowNumber(int row)
        {
            for (int i = 0; i < mapImages[row].cells.Count; i++)
            {
                mapImages[row].cells[i].Row = row;
            }
        }
        public void recalculateColumnNumber(int row)
        {
            for (int i = 0; i < mapImages[row].cells.Count; i++)
            {
                mapImages[row].cells[i].Column = i;
            }
        }
        /// <summary>
        /// Passes each cell its own column index, this row index and dark gray to reset.
        /// </summary>
        public void resetRow(int row)
        {
            for (int c = 0; c < mapImages[row].cells.Count; c++)
            {
                mapImages[row].cells[c].reset(c, row, Color.DarkGray);
            }
        }
        /// <summary>
        /// deletes an entire row
        /// </summary>
        /// <param name="row"> index of deleted row</param>
        /// <param name="gridWidth"> minimum length of row</param>
        /// <param name="makecopy"> indicator that a copy for undo should be saved </param>
        public void deleteRow(int row, int gridWidth, bool makecopy = false)
        {
            modified = true;
            if (makecopy)
                makeCopy();

            // If removal leaves fewer rows than gridWidth, the same Row object goes back at the
            // end and is reset. Example: with gridWidth 5 and 5 rows, deleting row 1 leaves 4
            // rows, so the removed row returns as row 4 with its cells reset.
            Row removedRow = mapImages[row];
            mapImages.RemoveAt(row);
            if (mapImages.Count<gridWidth)//the last was removed and must be substituted
            {
                mapImages.Add(removedRow);
                resetRow(mapImages.Count - 1);
            }
            // Rows from the deleted index on have moved up by one, so their cells' Row values are
            // rewritten; earlier rows keep correct numbers.
            for (int i = row; i < mapImages.Count; i++)//every row after row will have wrong row number
            {
                recalculateRowNumber(i);
            }
        }

        public TimePicture getPic(int column, int row)
        {
            return mapImages[row].cells[column];
        }

        public void InsertPic(int row, int column, TimePicture pic, bool makecopy = false)
        {
            modified = true;
            if (makecopy)
                makeCopy();
            // Later cells shift right but keep their old Column values.
            mapImages[row].cells.Insert(column,pic);
        }

        /// <summary>
        /// removes pic and move the other cell to the left
        /// this motion is required by the Undo function 
        /// </summary>
        /// <param name="row">index of removed pic</param>
        /// <param name="column">index of removed pic</param>
        /// <param name="makecopy">indicator that a copy for undo should be saved </param>
        public void RemovePic(int row, int column,int gridWidth, bool checkrow=true, bool makecopy = false)
        {
            modified = true;
            if (makecopy)
                makeCopy();
            // The row keeps its length. The cell objects stay in place, each one from column
            // onward copies the data of its right neighbour, and then the last cell is reset.
            // Example: with five cells, removing column 1 makes cells 1 to 3 take the data of
            // cells 2 to 4, and cell 4 becomes empty.
            int size = mapImages[row].cells.Count - 1;
            for (int c = column;c<size;c++)
            {
                mapImages[row].cells[c].updateDataNoParent(mapImages[row].cells[c + 1]);
                mapImages[row].cells[c].Column=c;
            }
            mapImages[row].cells[size].reset(size,row, Color.DarkGray);

            // Passing checkrow as false skips trimming a trailing empty column, so the grid width
            // stays the same.
            if (checkrow)
            {
                removeLastEmptyColumn(gridWidth);
            }
        }

        /// <summary>
        /// check if all rows have the last pic equal to null and exceeding gridWidth
        /// in case they are removed
        /// </summary>
        /// <param name="gridWidth"></param>
        public void  removeLastEmptyColumn(int gridWidth)
        {
            // Row 0's cell count stands for all rows, so every row must have the same length. The
            // last column is removed only when rows hold more than gridWidth + 1 cells and no row
            // has a file there, and at most one column goes per call. Example: with gridWidth 10
            // and 12 cells per row, index 11 is checked.
            if    (mapImages[0].cells.Count - 1 > gridWidth) 
                {
                bool anyFilled = false;
                for (int r = 0; r < mapImages.Count; r++)
                {
                    if (mapImages[r].cells[mapImages[0].cells.Count - 1].FileName != null)
                    {
                        anyFilled = true;
                        break;
                    }
                }
                if (!anyFilled)
                {
                    int size = mapImages[0].cells.Count - 1;
                    for (int r = 0; r < mapImages.Count; r++)
                    {
                        mapImages[r].cells.RemoveAt(size);
                    }
                }
            }
        }

        /// <summary>
        /// Changes only the stored Column value, not the cell's position in the list, and leaves
        /// Modified as it is.
        /// </summary>
        public void UpdatePicColumnValue(int row, int column, int newvalue, bool makecopy = false)
        {
            if (makecopy)
                makeCopy();
            mapImages[row].cells[column].Column=newvalue;
        }

        public void UpdatePicRowValue(int row, int column, int newvalue, bool makecopy = false)
        {
            if (makecopy)
                makeCopy();
            mapImages[row].cells[column].Row=newvalue;
        }

        public void SetPicImage(int row, int column, string filename, bool makecopy = false)
        {
            modified = true;
            if (makecopy)
                makeCopy();
            mapImages[row].cells[column].setImage(filename);
        }

        /// <summary>
        /// File names are the counter padded to five digits, so snapshot 3 is saved as 00003. An
        /// existing file with that name is overwritten.
        /// </summary>
        public void makeCopy()
        {
            undoCounter++;
            serialize(Path.Combine(General.getRootPath(), "temp", "undo", undoCounter.ToString("00000")));
        }
        public void makeCopyRedo()
        {
            redoCounter++;
            serialize(Path.Combine(General.getRootPath(), "temp", "redo", redoCounter.ToString("00000")));
        }
        /// <summary>
        /// Does nothing when no undo snapshot exists. Otherwise it saves the current state as a
        /// redo snapshot, then loads the newest undo file into this instance and deletes that file.
        /// </summary>
        public void Undo()
        {
            if (undoCounter > 0)
            {
                makeCopyRedo();
                string filename = Path.Combine(General.getRootPath(), "temp", "undo", undoCounter.ToString("00000"));
                deserialize(filename);
                File.Delete(filename);
                undoCounter--;
            }
        }

        /// <summary>
        /// Works like Undo in the other direction: it saves the current state as a new undo
        /// snapshot, then loads and deletes the newest redo file.
        /// </summary>
        public void Redo()
        {
            if (redoCounter > 0)
            {
                makeCopy();
                string filename = Path.Combine(General.getRootPath(), "temp", "redo", redoCounter.ToString("00000"));
                deserialize(filename);
                File.Delete(filename);
                redoCounter--;
            }
        }

        /// <summary>
        /// Swaps the two rows instead of shifting the rows between them, then renumbers both. No
        /// undo snapshot is taken.
        /// </summary>
        public void moveTo(int srcRow, int destRow)
        {
            modified = true;
        
            Row row = mapImages[srcRow];
            mapImages[srcRow] = mapImages[destRow];
            mapImages[destRow] = row;


            recalculateRowNumber(srcRow);
            recalculateRowNumber(destRow);
        }

        public void duplicatePic(int srcRow, int srcColumn, int dstRow, int dstColumn )
        {
            // The destination cell is replaced by whatever clonePic returns, which is then given
            // its new coordinates. Modified is not set.
            mapImages[dstRow].cells[dstColumn] = mapImages[srcRow].cells[srcColumn].clonePic();
            mapImages[dstRow].cells[dstColumn].Row = dstRow;
            mapImages[dstRow].cells[dstColumn].Column = dstColumn;
        }

        public void deselectAll()
        {
            int numrows = getNumRow();
            for (int r = 0; r < numrows; r++)
            {
                int numcols = getNumColumns(r);
                for (int c = 0; c < numcols; c++)
                {
                    deselect(c, r);
                }
            }
        }

        /// <summary>
        /// Writes this object through GetObjectData, so only the version, the grid and the
        /// output-size fields are stored. The file is created or truncated.
        /// </summary>
        public void serialize(string filename)
        {
            Stream stream = File.Open(filename, FileMode.Create);
            BinaryFormatter bformatter = new BinaryFormatter();
            bformatter.Serialize(stream, this);
            stream.Close();
        }

        /// <summary>
        /// A new MapImages is built from the file and its fields are copied into this instance, so
        /// other references to this object see the restored state. A version mismatch or unreadable
        /// data ends in a message box and a false result, and the stream is closed in every case.
        /// </summary>
        public bool deserialize(string filename)
        {
            Stream stream = File.Open(filename, FileMode.Open);
            BinaryFormatter bformatter = new BinaryFormatter();
            try
            {
                MapImages mapImages2 = (MapImages)bformatter.Deserialize(stream);
                mapImages = mapImages2.mapImages;
                finalHeight=mapImages2.FinalHeight;
                finalWidth = mapImages2.FinalWidth;
                finalSize = mapImages2.FinalSize;
                RedimensionType = mapImages2.RedimensionType;
                return true;
            }
            catch (Exception e)
            {
                // Shows the inner exception's message when there is one, otherwise the exception's
                // own message.
                MessageBox.Show((e.InnerException ?? e).Message, General.TITLEAPP, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            finally
            {
                stream.Close();
            }
        }

        /// <summary>
        /// Returns false at the first cell whose file name is set but no longer exists on disk.
        /// Cells with a null name count as empty.
        /// </summary>
        public bool checkIntegrity()
        {
            for (int r = 0; r < mapImages.Count; r++)
            {
                for (int c = 0; c < mapImages[r].cells.Count; c++)
                {
                    if (mapImages[r].cells[c].FileName != null && !File.Exists(mapImages[r].cells[c].FileName))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Resets only the counters. Snapshot files already on disk stay in place and are
        /// overwritten as the numbering starts again.
        /// </summary>
        public void clearMemo()
        {
            undoCounter = 0;
            redoCounter = 0;
        }

        /// <summary>
        /// Drops every row and both counters, but keeps the output-size settings and the Modified
        /// flag.
        /// </summary>
        public void reset()
        {
            mapImages = new List<Row>();
            undoCounter = 0;
            redoCounter = 0;
        }

        public Row getRow(int index)
        {
            return mapImages[index];
        }

        /// <summary>
        /// this procedure is needed when pictures are resized and should changed into the final size
        /// </summary>
        public void recalculateImage()
        {
            // Starts at row 1, so row 0 is never reloaded, and takes the column count from row 0.
            // Each cell that has a file name loads its image again from that file through
            // setImage.
            for (int r = 1; r < mapImages.Count; r++)
            {
                for (int c = 0; c < mapImages[0].cells.Count; c++)
                {
                    if (mapImages[r].cells[c].FileName != null)
                    {
                        mapImages[r].cells[c].setImage(mapImages[r].cells[c].FileName);
                    }
                }
            }
        }


        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("version", version);
            info.AddValue("mapImages", mapImages);
            info.AddValue("finalWidth", finalWidth);
            info.AddValue("finalHeight", finalHeight);
            info.AddValue("redimensionType", redimensionType);
            info.AddValue("finalSize", finalSize);
        }  

        /// <summary>
        /// Called when BinaryFormatter reads a stream. It throws before reading any other value if
        /// the stored version differs from the current one.
        /// </summary>
        public MapImages(SerializationInfo info, StreamingContext ctxt)
        {
            int thisversion = (int)info.GetValue("version", typeof(int));
            if (thisversion != version)
                throw new Exception("File version not supported");
            //Get the values from info and assign them to the appropriate properties
            mapImages = (List<Row>)info.GetValue("mapImages", typeof(List<Row>));
            finalWidth = (long)info.GetValue("finalWidth", typeof(long));
            finalHeight = (long)info.GetValue("finalHeight", typeof(long));
            redimensionType = (int)info.GetValue("redimensionType", typeof(int));
            finalSize = (int)info.GetValue("finalSize", typeof(int));
        }
        /// <summary>
        /// Needed alongside the serialization constructor so the object can also be created
        /// normally.
        /// </summary>
        public MapImages(){}

    }
}
