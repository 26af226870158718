/*
 * Draws a text message over an adorned element inside a rounded WhiteSmoke box, at the position
 * given to the constructor. Hit testing is turned off, so the balloon takes no mouse input from
 * the element beneath.
 */
using System.Windows.Documents;
using System.Windows;
using System.Windows.Media;


namespace QuasaNor
{
    class adornerBalloon:Adorner
    {
       private string tm ;
       private Point pos ;
    
        public adornerBalloon(UIElement adornedElement, string textMessage, Point position) : base(adornedElement)
        {
       
            tm = textMessage;
            pos = position;
            this.IsHitTestVisible = false ;
            
        }

        protected override void OnRender(DrawingContext drawingContext)

        {


            FormattedText formattedText = new FormattedText(tm,
                                                        System.Globalization.CultureInfo.GetCultureInfo("en-GB"),
                                                        FlowDirection.LeftToRight,
                                                        new Typeface("Calibri"),
                                                        14,
                                                        Brushes.Black);

            // Text wraps at 200 units wide, and the box reaches 20 past the text on each side;
            // e.g. pos (50,30) with text 100 by 18 gives corners (30,10) and (170,68), which Rect
            // accepts in either order.
            formattedText.MaxTextWidth = 200;
            int padding = 20 ;
            Point ptBottomRight = new Point(formattedText.Width+pos.X+padding, formattedText.Height+pos.Y+padding);
            Point ptTopLeft = new Point(pos.X-padding, pos.Y-padding);



            Rect rect = new Rect(ptBottomRight, ptTopLeft);

            drawingContext.DrawRoundedRectangle(Brushes.WhiteSmoke, null, rect, 5, 5);
            drawingContext.DrawText(formattedText, pos);
        }

    }
}
