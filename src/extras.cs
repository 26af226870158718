/*
 * Defines an attached string property, OriginalText, that any UIElement can carry, with the static
 * Set and Get pair WPF uses to write and read it.
 */
using System.Windows;
using System.Windows.Controls;
using C1.WPF.RichTextBox;
using C1.WPF.Core;
using C1.WPF.Preview;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Printing;
using System.Windows.Markup;

namespace QuasaNor
{
    class extras
    {
        // methods
       public void New()
        {
           
            

        }


        public static readonly DependencyProperty OriginalTextProperty = DependencyProperty.RegisterAttached("OriginalText", typeof(string), typeof(extras));

        public static void SetOriginalText(UIElement el, string ot)
        {
            el.SetValue(OriginalTextProperty, ot);
        }

        public static string GetOriginalText(UIElement el)
        {
            // An element with no value set returns null, the default for a string property
            // registered without metadata.
            return (string)el.GetValue(OriginalTextProperty);
        }

    
    }
}
