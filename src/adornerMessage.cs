/*
 * Draws a fixed text message onto the adorner layer over an element, at a position given in the
 * adorned element's coordinates.
 */
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows;

namespace QuasaNor
{
    class adornerMessage : Adorner
    {
        string tm;
        Point pos;

        public adornerMessage(UIElement adornedElement,
                              string textMessage,
                              Point position)
            : base(adornedElement)
        {
            tm = textMessage;
            pos = position;
            // With hit testing off, mouse input passes through the text to the element below.
            this.IsHitTestVisible = false;
        }
        protected override void OnRender(DrawingContext drawingContext)
        {
          // Drawn in white Verdana at size 30 with en-GB culture; with no MaxTextWidth set, the
          // text wraps only at its own line breaks.
          FormattedText ft = new FormattedText(tm,
                                             System.Globalization.CultureInfo.GetCultureInfo("en-GB"),
                                             FlowDirection.LeftToRight,
                                             new Typeface("Verdana"),
                                             30,
                                             Brushes.White);

            drawingContext.DrawText(ft, pos);
        }
    }
 }
