/*
 * Shows a progress overlay by driving controls already in the main window. The constructor finds
 * them by name, sizes the canvas to the grid, shows it and centres the bar; setValue moves the bar
 * and End hides the overlay.
 */
using System.Windows;
using System.Windows.Controls;

namespace QuasaNor
{
    class progBar:ProgressBar
    {
        ProgressBar p = new ProgressBar();
        Canvas c = new Canvas();
        public progBar(double minVal, double maxVal)
        {
          
            // The main window must contain elements named ProgressCanvas, MainGrid and pb1, or a
            // lookup returns null and the next use throws.
            c = (Canvas)Application.Current.MainWindow.FindName("ProgressCanvas");
            
               
            Grid pMain = (Grid)Application.Current.MainWindow.FindName("MainGrid");
            c.Width = pMain.ActualWidth;
            c.Height = pMain.ActualHeight;
            c.Visibility = Visibility.Visible;
            p = (ProgressBar)Application.Current.MainWindow.FindName("pb1");
            p.Minimum = minVal;
            p.Maximum = maxVal;
            // Centres the bar on the grid; e.g. an 800 by 600 grid and a 200 by 20 bar give top
            // 290 and left 300. Auto sizes read as NaN here.
            double top = pMain.ActualHeight / 2 - p.Height / 2;
            double left = pMain.ActualWidth / 2 - p.Width / 2;
            Canvas.SetTop(p, top);
            Canvas.SetLeft(p, left);

        }

        internal void End()
        {
              c.Visibility = Visibility.Hidden;
            p.Value = 0;
            System.Windows.Forms.Application.DoEvents();
            
        }

        internal void setValue(double Val)
        {
            p.Value = Val;
            // DoEvents processes pending window messages so the bar repaints while long work runs
            // on the UI thread.
            System.Windows.Forms.Application.DoEvents();
        }
    }
}
