/*
 * Draws a label's text in one of three layouts chosen by TextOrientation: turned as one string
 * about the control's centre, laid letter by letter along an arc, or spread evenly round a full
 * circle. Each property setter stores its value and invalidates the control. OnPaint then works
 * everything out again from the current size, font and fields on each repaint. Arc and circle
 * letters sit on a circle whose radius is 90% of half the smaller client dimension.
 */
namespace TimeLapse__
{
    using System;
    using System.Windows.Forms;
    using System.Drawing;

    /// <summary>
    /// A Class Derived from Label Rotating the Text
    /// </summary>
    /// 
    /// <remarks>
    /// This class is derived from Label. It provides rotating the label.
    /// </remarks>

    public class RotatingLabel : Label
    {
        /// <summary>
        /// Degrees. In Rotate mode it turns the whole string; in Arc and Circle modes it is the
        /// starting angle of the first letter.
        /// </summary>
        private double rotationAngle;
        /// <summary>
        /// Holds the text that OnPaint draws. The Text override reads and writes this field instead
        /// of the base label's.
        /// </summary>
        string text;
        Orientation textOrientation;
        Direction textDirection;

        public RotatingLabel()
        {
            rotationAngle = 0.0d;
            textOrientation = Orientation.Rotate;
            // At this default size the smaller side is 12, so the arc and circle radius is 12 ×
            // 0.9 / 2 = 5.4 pixels.
            this.Size = new Size(105, 12);
        }


        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Description("Rotation Angle")]
        public double RotationAngle
        {
            get
            {
                return rotationAngle;
            }
            set
            {
                rotationAngle = value;
                this.Invalidate();
            }
        }

        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Description("Kind of Text Orientation")]
        public Orientation TextOrientation
        {
            get
            {
                return textOrientation;
            }
            set
            {
                textOrientation = value;
                this.Invalidate();
            }
        }

        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Description("Direction of the Text")]
        public Direction TextDirection
        {
            get
            {
                return textDirection;
            }
            set
            {
                textDirection = value;
                this.Invalidate();
            }
        }


        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Description("Display Text")]
        public override string Text
        {
            get
            {
                return text;
            }
            set
            {
                text = value;
                this.Invalidate();
            }
        }


        /// <summary>
        /// The base label painting is not called, so only the text drawn here appears.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // get the Graphics used to paint the RotatingLabel 
            Graphics g = e.Graphics;
            if (text == null)
                return; // nothing to draw

            // String Format for the Text 
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Center;
            format.Trimming = StringTrimming.None;

            // Brush for the Text
            Brush textBrush = new SolidBrush(this.ForeColor);

            // Calculation for the Text: 
            float lenText = g.MeasureString(text, this.Font).Width;
            float heightText = g.MeasureString(text, this.Font).Height;




            // Position of the Text:
            float radius = 0;
            if (this.ClientRectangle.Width < this.ClientRectangle.Height)
            {
                // if the width less than the height:
                radius = this.ClientRectangle.Width * 0.9f / 2;
            }
            else
            {
                radius = this.ClientRectangle.Height * 0.9f / 2;
            }


            // draw the Text:
            switch (textOrientation)
            {

                case Orientation.Arc:

                    // Spreads the letters over an angle, in radians, proportional to the measured
                    // text width. Example: width 100, radius 50 and ten letters give 2 × 100 / 50
                    // / 10 = 0.4 radians per letter.
                    float letterAngle = 2 * lenText / radius / text.Length; // angle between two letters
                    float m;

                    if (textDirection == Direction.Clockwise)
                    {
                        for (int i = 0; i < text.Length; i++)
                        {
                            m = letterAngle * i + (float)rotationAngle / 180 * (float)Math.PI; // angle of the current letter
                            // Each letter's origin lies on a circle centred at (radius, radius),
                            // so at start angle 0 the first letter sits at (0, radius). The
                            // rotation converts the per-letter radian step into degrees so that
                            // each letter follows the curve.
                            g.TranslateTransform(radius * (1 - (float)Math.Cos(m)), radius * (1 - (float)Math.Sin(m)));
                            g.RotateTransform(-90 + (float)rotationAngle + 180 * letterAngle * i / (float)Math.PI);
                            g.DrawString(text[i].ToString(), this.Font, textBrush, 0, 0);
                            // Resetting after each letter keeps the translations from adding up
                            // across letters.
                            g.ResetTransform();
                        }
                    }

                    else
                    {
                        for (int i = 0; i < text.Length; i++)
                        {
                            m = letterAngle * i + (float)rotationAngle / 180 * (float)Math.PI; // angle of the current letter
                            // Flipping the sign of the sine mirrors the path vertically, so the
                            // letters advance the other way round the circle and turn in the
                            // opposite sense.
                            g.TranslateTransform(radius * (1 - (float)Math.Cos(m)), radius * (1 + (float)Math.Sin(m)));
                            g.RotateTransform(-90 - (float)rotationAngle - 180 * letterAngle * i / (float)Math.PI);
                            g.DrawString(text[i].ToString(), this.Font, textBrush, 0, 0);
                            g.ResetTransform();
                        }

                    }
                    break;




                case Orientation.Circle:

                    if (textDirection == Direction.Clockwise)
                    {
                        for (int i = 0; i < text.Length; i++)
                        {
                            // Letters are spaced 2π / length radians apart whatever the text's
                            // width; with four letters, each sits a quarter turn from the next.
                            g.TranslateTransform(
                                (((1.0f - (float)Math.Cos((2 * Math.PI) / text.Length * i + rotationAngle / 180 * Math.PI))) * radius),
                                (((1.0f - (float)Math.Sin((2 * Math.PI) / text.Length * i + rotationAngle / 180 * Math.PI))) * radius));

                            g.RotateTransform(-90 + (float)rotationAngle + (360f / text.Length) * i);
                            g.DrawString(text[i].ToString(), this.Font, textBrush, 0, 0);
                            g.ResetTransform();
                        }
                    }

                    else
                    {
                        for (int  i = 0;   i < text.Length;  i++)
                        {
                            g.TranslateTransform(
                                (((1.0f - (float)Math.Cos((2*Math.PI) / text.Length * i + rotationAngle / 180 * Math.PI))) * radius),
                                (((1.0f + (float)Math.Sin((2 * Math.PI) / text.Length * i + rotationAngle / 180 * Math.PI))) * radius) );

                            

                            g.RotateTransform(-90 - (float)rotationAngle - (360f / text.Length) * i); 
                            g.DrawString(text[i].ToString(), this.Font, textBrush, 0, 0);
                            g.ResetTransform();
                        }
                        
                    }
                   

                    break;

                case Orientation.Rotate:
                    // The translation moves the origin so that the rotated text's centre lands on
                    // the client centre. Example: at angle 0 it is ((width − textWidth) / 2,
                    // (height − textHeight) / 2), which is plain centring. At 90 it becomes
                    // ((width + textHeight) / 2, (height − textWidth) / 2).
                    double rAn = rotationAngle / 180 * Math.PI; //Radian rAn
                    g.TranslateTransform(   (this.ClientRectangle.Width + (float)(heightText * Math.Sin(rAn)) - (float)(lenText * Math.Cos(rAn))) / 2,
                                        (this.ClientRectangle.Height - (float)(heightText * Math.Cos(rAn)) - (float)(lenText * Math.Sin(rAn))) / 2);
                    g.RotateTransform((float)(rotationAngle));
                    g.DrawString(text, this.Font, textBrush, 0, 0);
                    g.ResetTransform();
                    break;
            }
            // The brush and format are created on every paint and released here.
            textBrush.Dispose();
            format.Dispose();



        }

    }
}
