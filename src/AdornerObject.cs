using System.Linq;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows;
using System.Globalization;

namespace QuasaNor
{
    /// <summary>
    /// Draws a text message in a rounded box over the adorned element, without affecting how the
    /// element responds to input.
    /// </summary>
    class adornerObject : Adorner
    {
        private string tm;

        private Point pos;
        

        //Called from inital event, initalising parameters
        public adornerObject(UIElement adornedElement, string textMessage, Point position)

            : base(adornedElement)
        {
            // position is the text's top-left, in the adorned element's coordinates.
            tm = textMessage;
            pos = position;
            
            //Makes the Adorner not interact with the Mouse Movement, Clicks etc at all, allowing TextBox to act as normal while adorner shows on top
            this.IsHitTestVisible = false;
        }

        /// <summary>
        /// The box reaches padding (3) pixels past the text on every side. For 100×20 text at
        /// (10,10), the box runs from (7,7) to (113,33). Rect accepts its two corners in either
        /// order.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            //Create a gradient brush from grey to light grey
            LinearGradientBrush grayBrush = new LinearGradientBrush();
            grayBrush.GradientStops.Add(new GradientStop(Colors.Gray, 0.0));
            grayBrush.GradientStops.Add(new GradientStop(Colors.LightGray, 1.0));

            //Create the FormattedText with the text message, the en-GB culture, left to right direction, Verdana at size 18 and a grey brush
            FormattedText ft = new FormattedText(tm, CultureInfo.GetCultureInfo("en-GB"
             
                ), FlowDirection.LeftToRight
               , new Typeface("Verdana"), 18, Brushes.Gray);
           
            //Padding around the text for the rounded rectangle
            int padding = 3;
            //Bottom right point of the rectangle, adding the text width and height to the x and y pos (Left Top) 
            Point bottomRight = new Point(ft.Width + pos.X + padding, ft.Height + pos.Y + padding);
            //Top left point, shifted out by the padding
            Point topLeft = new Point(pos.X - padding, pos.Y - padding);
            //Using the points, build the rectangle
            Rect rect = new Rect(bottomRight, topLeft);
            //Draw the rectangle with corner radius 15 and a white smoke background
            drawingContext.DrawRoundedRectangle(Brushes.WhiteSmoke, null, rect, 15, 15);
            //Draw text with the values above(the co-ordinates)
            drawingContext.DrawText(ft, pos);
        }
    

        

        

    }
}
