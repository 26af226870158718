/*
 * Marks an adorned element with a small red shape at its top-left corner, and turns off hit
 * testing so the mark ignores the mouse.
 */
using System.Windows.Documents;
using System.Windows;
using System.Windows.Media;

namespace QuasaNor
{
    class adornerShape:Adorner
    {


        private Point pos;

        public adornerShape(UIElement adornedElement, Point position) : base(adornedElement)
        {

            pos = position;
            this.IsHitTestVisible = false;

        }

        protected override void OnRender(DrawingContext drawingContext)

        {
            Point ptTopLeft = new Point(0, 0);
            Point ptBottomRight = new Point(10, 10);

            // A 10 by 10 square with corner radii of 5 renders as a circle.
            Rect rect = new Rect(ptTopLeft, ptBottomRight);

            drawingContext.DrawRoundedRectangle(Brushes.Red, null, rect, 5, 5);


        }

    }
}
