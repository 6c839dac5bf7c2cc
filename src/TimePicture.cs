/*
 * Holds one image cell of a grid as a PictureBox, together with layout settings for it: opacity, a
 * background color, final position and size, stretch mode and angle. Loading scales the source
 * into a letterboxed bitmap at the control's client size and keeps it in origImage. The displayed
 * Image can then carry overlays that origImage can undo. Clicking toggles a translucent blue
 * selection overlay. A preview copy linked through updateData shows the source's image and shares
 * its selection flag. Row groups cells with the same row-level settings, and both classes
 * serialize their fields under string keys that their constructors read back.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace TimeLapse__
{
    /// <summary>
    /// The -1 defaults on the Final* and grid fields mean "not set", and reset restores them. The
    /// displayed Image and the kept origImage can differ while an overlay is drawn on top.
    /// </summary>
    [Serializable()]
    public class TimePicture : PictureBox, System.Runtime.Serialization.ISerializable
    {
        /// <summary>
        /// When FinalTop is not -1, updateData draws a small size hint on the preview image.
        /// </summary>
        public float FinalWidth
        {
            get { return finalWidth; }
            set { finalWidth = value; }
        }

        public float FinalHeight
        {
            get { return finalHeight; }
            set { finalHeight = value; }
        }

        public float FinalTop
        {
            get { return finalTop; }
            set { finalTop = value; }
        }

        public float FinalLeft
        {
            get { return finalLeft; }
            set { finalLeft = value; }
        }

        /// <summary>
        /// FinalStretched is copied by clonePic and by serialization, but not by updateData,
        /// updateDataNoParent or either reset.
        /// </summary>
        public int FinalStretched
        {
            get { return finalStretched; }
            set { finalStretched = value; }
        }

        public Color BackgroundColor
        {
            get { return backgroundColor; }
            set { backgroundColor = value; }
        }

        /// <summary>
        /// At 255, the default, updateData draws no opacity label on the preview.
        /// </summary>
        public int Opacity
        {
            get { return opacity; }
            set { opacity = value; }
        }

        #region fields
        private float finalWidth = -1;
        private float finalHeight = -1;
        private float finalTop = -1;
        private float finalLeft = -1;
        private int finalStretched = -1;

        private int opacity = 255;
        private Color backgroundColor = Color.Black;

        /// <summary>
        /// The angle defaults to 0 rather than -1, and neither reset nor updateData touches it.
        /// </summary>
        private float finalAngle = 0f;

        public float FinalAngle
        {
            get { return finalAngle; }
            set { finalAngle = value; }
        }
        /// <summary>
        /// Set by setImage(string), but setImage(Bitmap) leaves it as it was.
        /// </summary>
        private string fileName; // to help the loading and the saving

        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }
        /// <summary>
        /// This bitmap always has the control's client size at load time, with the source
        /// letterboxed inside it. select draws over a clone of the current image, and deselect
        /// brings this bitmap back.
        /// </summary>
        public Bitmap origImage; //we could have saved bitmap in the image of the picture box , but zoom some  times make jittering
        /// <summary>
        /// reset(x, y, color) stores x as the column and y as the row.
        /// </summary>
        private int row = -1;
        private int column = -1;

        public int Row
        {
            get { return row; }
            set { row = value; }
        }

        public int Column
        {
            get { return column; }
            set { column = value; }
        }

        /// <summary>
        /// Only updateData sets this field. Once set, select, deselect and clicks act on the
        /// parent's Selected flag and image, and this control only mirrors them.
        /// </summary>
        private TimePicture parent; //this is just final picture
        private int fixX = -1; //current column x

        public int FixX
        {
            get { return fixX; }
            set { fixX = value; }
        }
        private int fixY = -1; //current row y

        /// <summary>
        /// This flag only records whether the overlay is drawn; select and deselect keep the two in
        /// step. The setters assign it without drawing anything.
        /// </summary>
        private bool selected = false;
        public bool Selected
        {
            get { return selected; }
            set { selected = value; }
        }
        /// <summary>
        /// These hold the source image's pixel size before scaling, since origImage has the
        /// control's size instead.
        /// </summary>
        public int widthOrig = 0; // Backup  of width
        public int heightOrig = 0; // Backup of height

        #endregion
        
        /// <summary>
        /// The deserializing constructor chains here, so restored pictures also toggle selection on
        /// click.
        /// </summary>
        public TimePicture()
        {
            this.MouseClick += new MouseEventHandler(evMouseClick);
            
        }

        /// <summary>
        /// The flag is read from the parent when one is linked, so clicking a preview toggles the
        /// selection of its source.
        /// </summary>
        private void evMouseClick(object sender, MouseEventArgs e)
        {
            if ((parent != null ? parent : this).Selected)
                deselect();
            else
                select();
        }

        public int FixY
        {
            get { return fixY; }
            set { fixY = value; }
        }

        /// <summary>
        /// Draws the overlay on a clone of the current image, or on a blank client-size bitmap if
        /// there is none. The displayed image is replaced and origImage stays untouched. The
        /// Selected guard stops a second overlay from being stacked and darkening the image
        /// further.
        /// </summary>
        public void select()// selection !!!
        {
            if (parent != null)
            {
                if (!parent.Selected)
                {
                    Bitmap bmp = null;
                    if (parent.Image!=null)
                    bmp=(Bitmap)parent.Image.Clone();
                    else
                        bmp = new Bitmap(this.ClientSize.Width, this.ClientSize.Height);

                    Graphics g = Graphics.FromImage(bmp);
                    // Alpha 127 out of 255 tints the picture with roughly half-strength blue.
                    g.FillRectangle(new SolidBrush (Color.FromArgb (127,Color.Blue)),0, 0, bmp.Width, bmp.Height); 
                    g.Dispose();
                    parent.Image = bmp;
                    // The preview shows the very same bitmap object as its parent.
                    this.Image = parent.Image;
                    parent.Selected = true;
                }
            }
            else
            {
                if (!this.Selected)
                {
                    Bitmap bmp = null;
                    if(this.Image !=null)
                        bmp = (Bitmap)this.Image.Clone();
                    else
                        bmp = new Bitmap(this.ClientSize.Width, this.ClientSize.Height);

                    Graphics g = Graphics.FromImage(bmp);
                    g.FillRectangle(new SolidBrush(Color.FromArgb(127, Color.Blue)), 0, 0, bmp.Width, bmp.Height);
                    g.Dispose();
                    this.Image = bmp;
                    this.Selected = true;
                }
            }

        }

        /// <summary>
        /// Undoes select by showing origImage again, which discards the overlaid clone. When there
        /// is no origImage, the image is cleared. In the linked case, the null test reads this
        /// control's own origImage, which updateData copied from the parent, while the image put
        /// back is the parent's.
        /// </summary>
        public void deselect()
        {
            if (parent != null)
            {
                if (parent.Selected)
                {
                    if (origImage != null)
                    {
                        parent.Image = parent.origImage;
                        this.Image = parent.Image;
                    }
                    else
                        parent.Image = this.Image = null;
                    parent.Selected = false;
                }
            }
            else
            {
                if (this.Selected)
                {
                    if (origImage != null)
                    {
                        this.Image = origImage;
                    }
                    else
                        this.Image = null;
                    this.Selected = false;
                }
            }
        }

        /// <summary>
        /// Decodes the file and records its size. It stores a scaled copy at the current client
        /// size, so resizing the control afterwards does not rescale origImage.
        /// </summary>
        public void setImage(string filename)
        {
            this.fileName = filename;
            Bitmap img;
            using (System.IO.FileStream fs = System.IO.File.OpenRead(filename)) // open while the image is drawn
            {
                // A bitmap decoded from a stream needs that stream while it is used, so scaling
                // happens before the using block closes it. The scaled result no longer depends on
                // the file.
                img = (Bitmap)Bitmap.FromStream(fs);
                this.widthOrig = img.Width; //back up
                this.heightOrig = img.Height;//back up
                this.origImage = getProportionateBitmap(img, this.ClientSize.Width, this.ClientSize.Height);
            }
            this.Image = origImage;
            img.Dispose();
            this.Refresh();
        }
        /// <summary>
        /// Takes ownership of bmp: it is disposed here, so the caller must not use it afterwards.
        /// FileName is not changed.
        /// </summary>
        public void setImage(Bitmap bmp)
        {
            this.widthOrig = bmp.Width; //back up
            this.heightOrig = bmp.Height;//back up
            this.origImage = getProportionateBitmap(bmp, this.ClientSize.Width, this.ClientSize.Height);
            this.Image = origImage;
            bmp.Dispose();
            this.Refresh();
        }

        /// <summary>
        /// new Bitmap(img) copies the pixels, so the returned bitmap stays usable after the stream
        /// and file are closed.
        /// </summary>
        public static Bitmap getBitmapFromFile(string filename)
        {
            using (System.IO.FileStream fs = System.IO.File.OpenRead(filename))
            using (Image img = Bitmap.FromStream(fs))
                return new Bitmap(img); // a copy that does not need the stream
        }       

        /// <summary>
        /// Links this control to picdata and copies its state. Image and origImage are shared
        /// references, not copies. FinalStretched and FinalAngle are not copied.
        /// </summary>
        public void updateData(TimePicture picdata) //used when preview
        {
            this.parent = picdata;
            this.Row = picdata.Row;
            this.Column = picdata.Column;
            this.FileName = picdata.FileName;
            this.Image = picdata.Image;
            this.origImage = picdata.origImage;
            this.Selected =picdata.Selected;
            this.widthOrig = picdata.widthOrig;
            this.heightOrig = picdata.heightOrig;
            this.opacity = picdata.Opacity;
            this.backgroundColor = picdata.BackgroundColor;
            this.finalHeight = picdata.FinalHeight;
            this.finalWidth = picdata.FinalWidth;
            this.finalTop = picdata.FinalTop;
            this.finalLeft = picdata.FinalLeft;

            // Hints are drawn on a clone, so the parent's shared bitmap stays clean. For example,
            // opacity 128 writes "Opacity 128" in red at (1, 1), and any FinalTop other than -1
            // adds a 6×3 red box at (3, 16).
            if (this.Image != null)
                if (this.opacity != 255 || this.finalTop != -1) {
                    Bitmap bmp = (Bitmap)this.Image.Clone();
                    Graphics g = Graphics.FromImage(bmp);

                    if (this.opacity != 255)
                    {
                        using (Font font = new Font("Microsoft Sans Serif", 6.75f, FontStyle.Bold))
                            g.DrawString("Opacity " + this.opacity, font, Brushes.Red, new PointF(1, 1));
                    }

                    if (this.finalTop != -1)
                    {
                        g.DrawRectangle(Pens.Red, 3, 16, 6, 3); //draw little hint when size changes   
                    }
                    g.Dispose();
                    this.Image = bmp;
                }
        }

        /// <summary>
        /// Copies the same values as updateData, but it leaves parent as it was and draws no hints.
        /// </summary>
        public void updateDataNoParent(TimePicture picdata) //used when preview
        {
            this.Row = picdata.Row;
            this.Column = picdata.Column;
            this.FileName = picdata.FileName;
            this.Image = picdata.Image;
            this.origImage = picdata.origImage;
            this.Selected = picdata.Selected;
            this.widthOrig = picdata.widthOrig;
            this.heightOrig = picdata.heightOrig;
            this.opacity = picdata.Opacity;
            this.backgroundColor = picdata.BackgroundColor;
            this.finalHeight = picdata.FinalHeight;
            this.finalWidth = picdata.FinalWidth;
            this.finalTop = picdata.FinalTop;
            this.finalLeft =picdata.FinalLeft;
        }
        /// <summary>
        /// Empties the cell. The control's BackColor takes the given color, while the separate
        /// backgroundColor setting goes back to black. FinalStretched and FinalAngle keep their
        /// values.
        /// </summary>
        public void reset(Color color)
        {
            this.Row = -1;
            this.Column = -1;
            this.FileName = null;
            this.Image = null;
            this.origImage = null;
            this.BackColor = color;
            this.Selected = false;
            this.widthOrig = 0;
            this.heightOrig = 0;
            this.opacity = 255;
            this.backgroundColor = Color.Black;
            this.finalHeight = -1;
            this.finalWidth = -1;
            this.finalTop = -1;
            this.finalLeft = -1;
        }
        /// <summary>
        /// Works like reset(Color) but places the cell at column x and row y instead of -1.
        /// </summary>
        public void reset(int x,int y,Color color)
        {
            this.Row = y;
            this.Column = x;
            this.FileName = null;
            this.Image = null;
            this.origImage = null;
            this.BackColor = color;
            this.Selected = false;
            this.widthOrig = 0;
            this.heightOrig = 0;
            this.opacity = 255;
            this.backgroundColor = Color.Black;
            this.finalHeight = -1;
            this.finalWidth = -1;
            this.finalTop = -1;
            this.finalLeft = -1;
        }
        /// <summary>
        /// quality is passed as the JPEG encoder's Quality parameter, which GDI+ reads on a 0 to
        /// 100 scale. The JPEG codec is looked up by MIME type.
        /// </summary>
        public static void SaveJpeg(string path, Image img, int quality)
        {
            EncoderParameter qualityParam =new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)quality);
            ImageCodecInfo jpegCodec = GetEncoderInfo("image/jpeg");
            EncoderParameters encoderParams = new EncoderParameters(1);
            encoderParams.Param[0] = qualityParam;
            img.Save(path, jpegCodec, encoderParams);
        }

        /// <summary>
        /// Linear search over the installed encoders. Returns null when no MIME type matches.
        /// </summary>
        private static ImageCodecInfo GetEncoderInfo(string mimeType)
        {
            ImageCodecInfo[] encoders;
            encoders = ImageCodecInfo.GetImageEncoders();
            for (int j = 0; j < encoders.Length; ++j)
            {
                if (encoders[j].MimeType == mimeType)
                    return encoders[j];
            }
            return null;
        }

        /// <summary>
        /// q1 is the height per 100 units of width, and q4 is the width per 100 units of height. q2
        /// and q3 are the height and width that fitting to the other side would need; when one
        /// overflows, that side shrinks. The result packs the fitted size into X and Y and the
        /// centering offsets into Width and Height. Example: 400×200 into 100×100 gives q1=50,
        /// q4=200, q2=50, q3=200. Only q3 exceeds 100, so y=50, and the result is X=100, Y=50,
        /// Width=0, Height=25.
        /// </summary>
        public static Rectangle getProportionateBitmapSize(int origW, int origH, int destW, int destH)
        {
            double q1 = 0, q4 = 0, q2 = 0, q3 = 0;
            int x = destW, y = destH;
            q1 = 100.0 / origW * origH;
            q4 = 100.0 / origH * origW;
            q2 = destW / 100.0 * q1;
            q3 = destH / 100.0 * q4;
            if (q2 > destH)
                x = (int)(destH / 100.0 * q4);
            if (q3 > destW)
                y = (int)(destW / 100.0 * q1);
            return new Rectangle(x, y, (destW - x) / 2, (destH - y) / 2);

        }
        /// <summary>
        /// Uses the same fit as above, then draws the source centered on a new tx×ty bitmap whose
        /// uncovered margins stay transparent. The input bitmap is disposed. Example: 200×400 into
        /// 100×100 gives q2=200, which exceeds 100, so x=50 and the image is drawn at (25, 0) with
        /// size 50×100.
        /// </summary>
        public static Bitmap getProportionateBitmap(Bitmap bmp, int tx, int ty)
        {
            int x = tx, y = ty;
            double q1 = 100.0 / bmp.Width * bmp.Height;
            double q4 = 100.0 / bmp.Height * bmp.Width;
            double q2 = tx / 100.0 * q1;
            double q3 = ty / 100.0 * q4;
            if (q2 > ty) x = (int)(ty / 100.0 * q4);
            if (q3 > tx) y = (int)(tx / 100.0 * q1);
            Bitmap res = new Bitmap(tx, ty);
            Graphics g = Graphics.FromImage(res);
            g.DrawImage(bmp, (tx - x) / 2, (ty - y) / 2, x, y);
            g.Dispose();
            bmp.Dispose();
            return res;
        }

        /// <summary>
        /// Letterboxes like getProportionateBitmap, but Matrix33 scales each pixel's alpha by
        /// imgOpac, so 0.5 halves it. The input bitmap is disposed.
        /// </summary>
        public static Bitmap getProportionateBitmapWithOpacity(Bitmap bmp, int tx, int ty, float imgOpac)
        {
            int x = tx, y = ty;
            double q1 = 100.0 / bmp.Width * bmp.Height;
            double q4 = 100.0 / bmp.Height * bmp.Width;
            double q2 = tx / 100.0 * q1;
            double q3 = ty / 100.0 * q4;
            if (q2 > ty) x = (int)(ty / 100.0 * q4);
            if (q3 > tx) y = (int)(tx / 100.0 * q1);
            Bitmap res = new Bitmap(tx, ty);
            Graphics g = Graphics.FromImage(res);
            g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            ColorMatrix m = new ColorMatrix();
            m.Matrix33 = imgOpac;
            ImageAttributes imgAttr = new ImageAttributes();
            imgAttr.SetColorMatrix(m, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
            g.DrawImage(bmp, new Rectangle((tx - x) / 2, (ty - y) / 2, x, y)
                    , 0, 0, bmp.Width, bmp.Height, GraphicsUnit.Pixel, imgAttr);
            g.Dispose();
            bmp.Dispose();
            return res;
        }

        /// <summary>
        /// Returns a new control carrying this cell's values. Its Image is origImage, so the copy
        /// shows no selection overlay or hints. Bitmaps are shared, not duplicated. Selected,
        /// parent, FixX and FixY are left at their defaults.
        /// </summary>
        public TimePicture clonePic()
        {
            TimePicture result =new TimePicture();
            result.FileName =FileName;
            result.origImage =origImage;
            result.Row=this.Row;
            result.Column =Column;
            result.Image =origImage;
            result.Size =this.Size;
            result.widthOrig =widthOrig;
            result.heightOrig =heightOrig;
            result.Opacity =opacity;
            result.BackgroundColor =backgroundColor;
            result.FinalHeight =finalHeight;
            result.FinalWidth=finalWidth;
            result.FinalLeft =finalLeft;
            result.FinalTop =finalTop;
            result.FinalStretched =finalStretched;
            result.FinalAngle =finalAngle;
            return result;
        }

        // Methods for Serialization
        #region Serialization
        void System.Runtime.Serialization.ISerializable.GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // These keys must stay identical to those read by the deserializing constructor,
            // spelling included. Image, Selected, parent and the Fix values are not written; the
            // displayed image is rebuilt from origImage.
            info.AddValue("FileName", fileName);
            info.AddValue("origImage", origImage);
            info.AddValue("Row", this.Row);
            info.AddValue("Column", this.Column);
            info.AddValue("Size", this.Size);
            info.AddValue("widthOrig", widthOrig);
            info.AddValue("heightOrig", heightOrig);
            info.AddValue("opacity", opacity);
            info.AddValue("backcoloro", backgroundColor);
            info.AddValue("finalHeight", finalHeight);
            info.AddValue("finalWidth", finalWidth);
            info.AddValue("finalLeft", finalLeft);
            info.AddValue("finalTop", finalTop);
            info.AddValue("finalStrached", finalStretched);
            info.AddValue("finalAngle", finalAngle);
        }

        /// <summary>
        /// Chaining to this() attaches the click handler. Setting Image to origImage at the end
        /// means restored pictures always appear unselected.
        /// </summary>
        public TimePicture(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : this() //restruct the data
        {
            this.FileName = (string)info.GetValue("FileName", typeof(string));
            this.origImage = (Bitmap)info.GetValue("origImage", typeof(Bitmap));
            this.Row = (int)info.GetValue("Row", typeof(int));
            this.Column = (int)info.GetValue("Column", typeof(int));
            this.Size = (Size)info.GetValue("Size", typeof(Size));
            this.widthOrig = (int)info.GetValue("widthOrig", typeof(int));
            this.heightOrig = (int)info.GetValue("heightOrig", typeof(int));
            this.opacity = (int)info.GetValue("opacity", typeof(int));
            this.backgroundColor = (Color)info.GetValue("backcoloro", typeof(Color));
            this.finalHeight = (float)info.GetValue("finalHeight", typeof(float));
            this.finalWidth = (float)info.GetValue("finalWidth", typeof(float));
            this.finalLeft = (float)info.GetValue("finalLeft", typeof(float));
            this.finalTop = (float)info.GetValue("finalTop", typeof(float));
            this.finalStretched = (int)info.GetValue("finalStrached", typeof(int));
            this.finalAngle = (float)info.GetValue("finalAngle", typeof(float));

            this.Image = origImage;

        }
        #endregion

        /// <summary>
        /// Returns a new bitmap of the same size with every pixel's alpha scaled by imgOpac; for
        /// example, 0.5 turns alpha 255 into about 128. The input is left undisposed, and a null
        /// image gives null.
        /// </summary>
        public static Image SetImgOpacity(string name, Image imgPic, float imgOpac)
        {
            if (imgPic != null)
            {
                Bitmap bmpOut = new Bitmap(imgPic.Width, imgPic.Height);
                Graphics gfxPic = Graphics.FromImage(bmpOut);

                gfxPic.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;

                ColorMatrix cmxPic = new ColorMatrix();
                cmxPic.Matrix33 = imgOpac;
                ImageAttributes iaPic = new ImageAttributes();
                iaPic.SetColorMatrix(cmxPic, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
                gfxPic.DrawImage(imgPic, new Rectangle(0, 0, bmpOut.Width, bmpOut.Height), 0, 0, imgPic.Width, imgPic.Height, GraphicsUnit.Pixel, iaPic);
                gfxPic.Dispose();
                return bmpOut;
            }
            else
                return null;
        }
    }


    /// <summary>
    /// One grid row: its cells in list order plus row-level settings. These use the same defaults,
    /// -1 meaning unset, and the same serialization keys as TimePicture.
    /// </summary>
    [Serializable()]
    public class Row : System.Runtime.Serialization.ISerializable
    {
        /// <summary>
        /// The deserializing constructor replaces this list as a whole.
        /// </summary>
        public List<TimePicture> cells = new List<TimePicture>();
        private Color backgroundColor = Color.Black;
        private int opacity = 255;
        private float finalWidth = -1;
        private float finalHeight = -1;
        private float finalTop = -1;
        private float finalLeft = -1;
        private int finalStretched = -1;
        private float finalAngle = 0f;

        public int Opacity
        {
            get { return opacity; }
            set { opacity = value; }
        }

        public Color BackgroundColor
        {
            get { return backgroundColor; }
            set { backgroundColor = value; }
        }

        public float FinalWidth
        {
            get { return finalWidth; }
            set { finalWidth = value; }
        }

        public float FinalHeight
        {
            get { return finalHeight; }
            set { finalHeight = value; }
        }

        public float FinalTop
        {
            get { return finalTop; }
            set { finalTop = value; }
        }

        public float FinalLeft
        {
            get { return finalLeft; }
            set { finalLeft = value; }
        }
        public int FinalStretched
        {
            get { return finalStretched; }
            set { finalStretched = value; }
        }

        public float FinalAngle
        {
            get { return finalAngle; }
            set { finalAngle = value; }
        }
        public Row()
        {

        }
        /// <summary>
        /// The cell list goes under the key "Row", and each cell is written through TimePicture's
        /// own GetObjectData.
        /// </summary>
        void System.Runtime.Serialization.ISerializable.GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            info.AddValue("Row", cells);
            info.AddValue("backcoloro", backgroundColor);
            info.AddValue("opacity", opacity);
            info.AddValue("finalHeight", finalHeight);
            info.AddValue("finalWidth", finalWidth);
            info.AddValue("finalLeft", finalLeft);
            info.AddValue("finalTop", finalTop);
            info.AddValue("finalStrached", finalStretched);
            info.AddValue("finalAngle", finalAngle);
        }

        /// <summary>
        /// This constructor does not chain to Row(), but the field initializers still run first.
        /// Every field is then overwritten from the stored keys.
        /// </summary>
        public Row(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) //restruct the data
        {
            this.cells = (List<TimePicture>)info.GetValue("Row", typeof(List<TimePicture>));
            this.backgroundColor = (Color)info.GetValue("backcoloro", typeof(Color));
            this.opacity = (int)info.GetValue("opacity", typeof(int));
            this.finalHeight = (float)info.GetValue("finalHeight", typeof(float));
            this.finalWidth = (float)info.GetValue("finalWidth", typeof(float));
            this.finalLeft = (float)info.GetValue("finalLeft", typeof(float));
            this.finalTop = (float)info.GetValue("finalTop", typeof(float));
            this.finalStretched = (int)info.GetValue("finalStrached", typeof(int));
            this.finalAngle = (float)info.GetValue("finalAngle", typeof(float));
        }
    }
}
