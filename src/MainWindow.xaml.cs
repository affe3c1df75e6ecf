/*
 * Turns touch and left-button mouse input into a full-window finger-painting surface. DrawLine
 * appends each short stroke segment to the canvas as a rounded Path, using the color and width
 * held in the shared static brush and penSize. Color buttons set both fields from the slider and
 * highlight the chosen swatch through resetColors, while the eraser paints wide white strokes.
 * Touch handlers detach the mouse handlers while touch input arrives and reattach them on TouchUp.
 * saveImage renders the canvas to a PNG in the temp folder and deleteImage removes that file; the
 * close button minimizes the window and raises CommandComplete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.IO;
using System.Windows.Input;
using Application = System.Windows.Application;
using System.Xml.Serialization;
using Intel.CFC.Plugin;

namespace NativeScratchpadPlugin
{
    /// <summary>
    /// This class represents the main WPF window of you plugin.  
    /// </summary>
    public partial class MainWindow : Window
    {

        /// <summary>
        /// Stroke width in device-independent units; it is static, so every MainWindow instance
        /// draws with the same width, and it changes only when a color button, erase_Click or
        /// changePenSize runs.
        /// </summary>
        static double penSize = 20;
        /// <summary>
        /// Amount by which editThin_Click and editThick_Click move the slider per press.
        /// </summary>
        int tickIncrement = 5;
        /// <summary>
        /// Latest position of each active touch, keyed by TouchDevice.Id, so several fingers can
        /// draw at once.
        /// </summary>
        Dictionary<int, Point> TouchPositions = new Dictionary<int, Point>();
        /// <summary>
        /// Position each touch last drew to; a move draws only once its id is present here, and the
        /// entry then advances to the new position.
        /// </summary>
        Dictionary<int, Point> lastPoint = new Dictionary<int, Point>();
        Point currentPoint;
        /// <summary>
        /// Start of the next mouse segment; the point (0,0) serves as the marker for no stroke in
        /// progress, set by Mouse_Up.
        /// </summary>
        Point lastPointMouse;

        /// <summary>
        /// Shared stroke color; DrawLine assigns this instance to each new path, and the color
        /// buttons replace the field rather than changing the brush, so earlier strokes keep their
        /// color.
        /// </summary>
        static SolidColorBrush brush = new SolidColorBrush(System.Windows.Media.Colors.Black);
        /// <summary>
        /// Last Path created by DrawLine; it is static and overwritten on every segment.
        /// </summary>
        static System.Windows.Shapes.Path path = null;

        /// <summary>
        /// Names added and removed as users connect and disconnect; duplicates are allowed, and
        /// Remove drops only the first match.
        /// </summary>
        List<String> allUsers = new List<String>();

        public string fromAddress;
        public string Subject;
        public string Smtp;


//-------------------------------TouchEvents-------------------------------------------------------------
        private void Canvas_TouchDown(object sender, TouchEventArgs e)
        {
            // WPF promotes unhandled touch input to mouse events, and detaching the mouse handlers
            // here keeps those events from drawing a second stroke. Removing a handler that is not
            // attached does nothing, so repeating this on every touch event causes no error.
            canvas.MouseDown -= Mouse_Down;
            canvas.MouseMove -= Mouse_Move;
            canvas.MouseUp -= Mouse_Up;
            // TouchMove makes the same GetTouchPoint(null) call, which keeps the stored start and
            // the later positions in one coordinate space.
            TouchPoint p = e.GetTouchPoint(null);
            int TouchID = p.TouchDevice.Id;

            // Only the first down for an id records a start point; the segment itself is drawn
            // later by TouchMove.
            if (lastPoint.ContainsKey(TouchID) == false)
            {
                lastPoint.Add(TouchID, p.Position);
            }

            e.Handled = true;

        }

        private void Canvas_TouchMove(object sender, TouchEventArgs e)
        {
            canvas.MouseDown -= Mouse_Down;
            canvas.MouseMove -= Mouse_Move;
            canvas.MouseUp -= Mouse_Up;
            TouchPoint p = e.GetTouchPoint(null);
            int TouchID = e.TouchDevice.Id;

            if (TouchPositions.ContainsKey(TouchID) == false)
            {
                TouchPositions.Add(TouchID, p.Position);
            }
            else
            {
                TouchPositions[TouchID] = p.Position;
            }

            // A move for an id with no recorded start draws nothing and only seeds lastPoint
            // below, so drawing begins with the next move.
            if (lastPoint.ContainsKey(TouchID) && TouchPositions.ContainsKey(TouchID))
            {
                // Each move draws one segment from the previous position to the current one: a
                // finger at (100,50) and then at (110,58) adds a single path from (100,50) to
                // (110,58).
                DrawLine(canvas, lastPoint[TouchID].X, lastPoint[TouchID].Y, TouchPositions[TouchID].X, TouchPositions[TouchID].Y);
            }
            // Advancing the start lets consecutive moves chain into one continuous stroke.
            lastPoint[TouchID] = TouchPositions[TouchID];

            e.Handled = true;
        }

        private void Canvas_TouchUp(object sender, TouchEventArgs e)
        {
            canvas.MouseDown -= Mouse_Down;
            canvas.MouseMove -= Mouse_Move;
            canvas.MouseUp -= Mouse_Up;

            // Clearing every entry ends all touches at once, not only the lifted one; fingers
            // still down restart drawing from their next move.
            TouchPositions.Clear();
            lastPoint.Clear();
            e.Handled = true;

            // Reattaches mouse drawing; because the handlers were removed just above, each one
            // stays subscribed at most once.
            canvas.MouseDown += Mouse_Down;
            canvas.MouseMove += Mouse_Move;
            canvas.MouseUp += Mouse_Up;
        }
//-----------------------------------------------------------------------------------------------------------------

        public MainWindow()
        {
            // InitializeComponent builds the XAML-named elements, such as canvas, slider and the
            // swatch ellipses, that the handlers use.
            InitializeComponent();
            TouchPositions = new Dictionary<int, Point>();
            lastPoint = new Dictionary<int, Point>();
            // Because brush is static, creating a window resets the shared color to black for all
            // instances, while penSize keeps its current value.
            brush = new SolidColorBrush(System.Windows.Media.Colors.Black);
            allUsers = new List<string>();
        }

        /// <summary>
        /// Stores the caller's values in the public fields without checking them.
        /// </summary>
        public void initializeSettings(string from, string subject, string smtp)
        {
            fromAddress = from;
            Subject = subject;
            Smtp = smtp;
        }

        public void addUsers(string user)
        {
            allUsers.Add(user);
        }

        public void removeUsers(string user)
        {
            allUsers.Remove(user);
        }

        public void clearAllUsers()
        {
            allUsers.Clear();
        }
//-------------------------Mouse Events------------------------------------------

        private void Mouse_Down(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Only a left-button press records a start point; the position is relative to the
            // window, the same space Mouse_Move uses.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                lastPointMouse = e.GetPosition(this);
            }
            e.Handled = true;
        }

        private void Mouse_Move(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {

                currentPoint = e.GetPosition(this);
                // A zero start means Mouse_Up has reset the stroke or no press was seen, so the
                // first segment becomes a round dot at the current point.
                if (lastPointMouse.Equals(new Point(0, 0)))
                {
                    lastPointMouse = currentPoint;
                }
                // Draws from the previous mouse position to the current one, then advances the
                // start so the segments join.
                DrawLine(canvas, lastPointMouse.X, lastPointMouse.Y, currentPoint.X, currentPoint.Y);
                lastPointMouse = currentPoint;
            }
            e.Handled = true;
        }

        private void Mouse_Up(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Resetting both points to (0,0) marks the end of the stroke for the check in
            // Mouse_Move.
            currentPoint = new Point(0, 0);
            lastPointMouse = new Point(0, 0);
            e.Handled = true;
        }
//------------------------------------Methods-----------------------------------------------------

        private static System.Windows.Shapes.Path DrawLine(Canvas canvas, double X1 , double Y1, double X2, double Y2)
        {
            // Builds one segment as a cubic Bezier whose first control point is the start and
            // whose second is the midpoint, so the curve stays on the straight line between the
            // two ends; a segment from (10,20) to (30,40) gets control points (10,20) and (20,30).
            double midX = (X1 + X2)/2;
            double midY = (Y1 + Y2)/2;
            
            // The final true marks the segment as stroked.
            BezierSegment bs = new BezierSegment(new Point(X1, Y1), new Point(midX, midY), new Point(X2, Y2), true);
            PathSegmentCollection ps = new PathSegmentCollection();
            ps.Add(bs);
            PathFigure pf = new PathFigure();
            pf.Segments = ps;
            pf.StartPoint = new Point(X1, Y1);
            PathFigureCollection pfc = new PathFigureCollection();
            pfc.Add(pf);
            PathGeometry pg = new PathGeometry();
            pg.Figures = pfc;

            path = new System.Windows.Shapes.Path();
            path.Data = pg;
            // Round caps at both ends let consecutive segments overlap without visible gaps at the
            // joints.
            path.StrokeStartLineCap=PenLineCap.Round;
            path.StrokeEndLineCap=PenLineCap.Round;
            // The current brush and penSize are read now, so later color or size changes do not
            // alter this segment.
            path.Stroke = brush;
            path.StrokeThickness = penSize;
            // Every segment becomes its own child of the canvas, which clearCanvas_Click removes
            // in one call.
            canvas.Children.Add(path);
            return path;
        }

//-----------------------------Tool Buttons-----------------------------------
        private void clearCanvas_Click(object sender, RoutedEventArgs e)
        {
            // Removes every stroke; pen color and size stay as they are.
            canvas.Children.Clear();
        }

        private void resetColors(Ellipse selected)
        {
            // Restores each swatch to an outline of its own color, clearing any earlier highlight
            // before the chosen one is marked.
            RedEllipse.Stroke = new SolidColorBrush(System.Windows.Media.Colors.Red);
            OrangeRedEllipse.Stroke = new SolidColorBrush(System.Windows.Media.Colors.OrangeRed);
            YellowEllipse.Stroke = new SolidColorBrush(System.Windows.Media.Colors.Yellow);
            GreenEllipse.Stroke = new SolidColorBrush(System.Windows.Media.Colors.Green);
            BlueEllipse.Stroke = new SolidColorBrush(System.Windows.Media.Colors.Blue);
            PurpleEllipse.Stroke = new SolidColorBrush(System.Windows.Media.Colors.Purple);
            BlackEllipse.Stroke = new SolidColorBrush(System.Windows.Media.Colors.Black);
            // The chosen swatch gets a black outline, or gray for the black swatch, where a black
            // outline would match its own color.
            if (selected == BlackEllipse)
            {
                selected.Stroke = new SolidColorBrush(System.Windows.Media.Colors.Gray);
            }
            else
            {
                selected.Stroke = new SolidColorBrush(System.Windows.Media.Colors.Black);
            }
            selected.StrokeThickness = 5;
        }
//---------------------Color Buttons----------------------------------------
        private void bluePen_Click(object sender, RoutedEventArgs e)
        {
            // The slider value is copied when a color is chosen, which also restores a normal
            // width after the eraser's 70.
            penSize = slider.Value;
			brush = new SolidColorBrush(System.Windows.Media.Colors.Blue);
            resetColors(BlueEllipse);  
        }

        private void changePenSize(object sender, RoutedEventArgs e)
        {
            penSize = slider.Value;
        }

        private void redPen_Click(object sender, RoutedEventArgs e)
        {
            penSize = slider.Value;
            brush = new SolidColorBrush(System.Windows.Media.Colors.Red);
            resetColors(RedEllipse);  
        }

        private void greenPen_Click(object sender, RoutedEventArgs e)
        {
            penSize = slider.Value;
            brush = new SolidColorBrush(System.Windows.Media.Colors.Green);
            resetColors(GreenEllipse);  
        }

        private void erase_Click(object sender, RoutedEventArgs e)
        {
            // Erasing paints opaque white strokes over earlier ones rather than removing shapes,
            // using a fixed width of 70 that ignores the slider.
            brush = new SolidColorBrush(System.Windows.Media.Colors.White);
            penSize = 70;
            // Swatch outlines return to their own colors with none highlighted, whereas
            // resetColors always marks one swatch.
            RedEllipse.Stroke = new SolidColorBrush(System.Windows.Media.Colors.Red);
            OrangeRedEllipse.Stroke = new SolidColorBrush(System.Windows.Media.Colors.OrangeRed);
            YellowEllipse.Stroke = new SolidColorBrush(System.Windows.Media.Colors.Yellow);
            GreenEllipse.Stroke = new SolidColorBrush(System.Windows.Media.Colors.Green);
            BlueEllipse.Stroke = new SolidColorBrush(System.Windows.Media.Colors.Blue);
            PurpleEllipse.Stroke = new SolidColorBrush(System.Windows.Media.Colors.Purple);
            BlackEllipse.Stroke = new SolidColorBrush(System.Windows.Media.Colors.Black);
        }

        private void blackPen_Click(object sender, RoutedEventArgs e)
        {
            penSize = slider.Value;
			brush = new SolidColorBrush(System.Windows.Media.Colors.Black);
            resetColors(BlackEllipse); 
        }
//-------------------------Saving/Deleting Image------------------------------
        public void saveImage()
        {
            // The bitmap takes the size of the window's rendered content, truncated to whole
            // pixels: bounds of 800.6 by 600.2 give an 800 by 600 image.
            Rect bounds = VisualTreeHelper.GetDescendantBounds(window);
            // At 96 dpi one device-independent unit maps to one pixel.
            double dpi = 96d;

            RenderTargetBitmap rtb = new RenderTargetBitmap((int)bounds.Width, (int)bounds.Height, dpi, dpi, System.Windows.Media.PixelFormats.Pbgra32);

            // The canvas is painted through a VisualBrush into a rectangle of the bitmap's size at
            // (0,0), and the brush's default Fill stretch scales the canvas content to that
            // rectangle.
            DrawingVisual dv = new DrawingVisual();
            using (DrawingContext dc = dv.RenderOpen())
            {
                VisualBrush vb = new VisualBrush(canvas);
                dc.DrawRectangle(vb, null, new System.Windows.Rect(new System.Windows.Point(), bounds.Size));
            }
            rtb.Render(dv);

            BitmapEncoder pngEncoder = new PngBitmapEncoder();
            pngEncoder.Frames.Add(BitmapFrame.Create(rtb));

            try
            {
                System.IO.MemoryStream ms = new System.IO.MemoryStream();

                // The PNG is encoded into memory first; MemoryStream.ToArray still returns the
                // bytes after Close.
                pngEncoder.Save(ms);
                ms.Close();

                // Each save overwrites the same canvas.png in the temp folder, the file
                // deleteImage removes.
                File.WriteAllBytes(System.IO.Path.GetTempPath() + "\\canvas.png", ms.ToArray());
            }
            catch (Exception err)
            {
                // Any failure in encoding or writing is shown in a message box instead of
                // propagating.
                System.Windows.MessageBox.Show(err.ToString(), ScratchpadPluginStrings.ErrorMessage, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        public void deleteImage()
        {
            // Removes the file written by saveImage; File.Delete does not throw when the file is
            // absent.
            File.Delete(System.IO.Path.GetTempPath() + "\\canvas.png");
        }

//------------------More buttons---------------------------------

        private void orangePen_Click(object sender, RoutedEventArgs e)
        {
            // Follows the same pattern as the other color buttons: width from the slider, a new
            // brush, then the swatch highlight.
            penSize = slider.Value;
            brush = new SolidColorBrush(System.Windows.Media.Colors.OrangeRed);
            resetColors(OrangeRedEllipse);
        }

        private void yellowPen_Click(object sender, RoutedEventArgs e)
        {
            penSize = slider.Value;
            brush = new SolidColorBrush(System.Windows.Media.Colors.Yellow);
            resetColors(YellowEllipse);
        }


        private void purplePen_Click(object sender, RoutedEventArgs e)
        {
            penSize = slider.Value;
            brush = new SolidColorBrush(System.Windows.Media.Colors.Purple);
            resetColors(PurpleEllipse);
        }

//-----------------Exit buttons-----------------------------------
        public event EventHandler CommandComplete;
        /// <summary>
        /// Raises CommandComplete for its subscribers; the null check skips the call when nobody
        /// listens, and any exception thrown by a handler is swallowed, so the click that triggered
        /// it is unaffected.
        /// </summary>
        public void OnCommandComplete(EventArgs e)
        {
            //fires an event back to the Plugin (ScratchpadPlugin.cs)
            if (CommandComplete != null)
            {
                try
                {
                    CommandComplete(this, e);
                }
                catch
                {
                  
                }
            }


        }


        private void closeScratchpad_Click(object sender, RoutedEventArgs e)
        {
            // Minimizing rather than closing keeps the same window instance and its strokes
            // available, because a closed WPF window cannot be shown again.
            this.WindowState = WindowState.Minimized;
            OnCommandComplete(EventArgs.Empty);
        }
//----------------incrementing brush size-------------------------

        private void editThin_Click(object sender, RoutedEventArgs e)
        {
            // Moves the slider by tickIncrement, and the slider clamps to its own Minimum and
            // Maximum; penSize follows only when changePenSize or a color button runs.
            slider.Value = slider.Value - tickIncrement;
        }

        private void editThick_Click(object sender, RoutedEventArgs e)
        {
            slider.Value = slider.Value + tickIncrement;
        }
    }
}
