/*
 * Gives callers the plot note collection that App exposes, as an observable collection.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Drawing.Text;

namespace QuasaNor
{
    class CurrentPlotnotes
    {
        public ObservableCollection<PlotNote> GetPlotNotes()
        {
            return App.PlotNotes;
        }
    }
}
