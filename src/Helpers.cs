/*
 * Helpers for a WPF text editor that uses ComponentOne controls. XAMLReplacer does a whole-word,
 * case-sensitive replace on XAML rich text by converting it to RTF, editing it in a Windows Forms
 * RichTextBox and converting it back. messageFlasher puts a temporary adorner over an element and
 * fades its adorner layer out, then removes the adorners; adornerBackupMessage is one of the
 * adorners it draws. The rest are small pieces: a bool-to-visibility converter, a mouse-wheel
 * forwarding behavior and two accessors. Shared state comes from App.fileLoading,
 * App.CurrentScript and an element named slider1 in the main window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Windows.Markup;
using Microsoft.Win32;
using System.IO;
using System.CodeDom.Compiler;
using System.Windows.Media;
using C1.WPF.SpellChecker;
using C1.WPF.RichTextBox;
using C1.WPF.RichTextBox.Print;
using System.Windows.Forms;
using System.Windows.Media.Animation;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Automation;
using System.Windows.Data;
using System.Text;
using System.Printing;
using C1.WPF;


	
namespace QuasaNor
{
    /// <summary>
    /// Set all three fields, then call replace. None of them are checked, and a null ContainingXaml
    /// throws at the Length test.
    /// </summary>
    class XAMLReplacer
    {
        public string ContainingXaml;
        public string WordToReplace;
        public string ReplacementWord;
        public string replace()
        {
            // A word that is not found leaves the XAML as it was.
            string rsXAML = ContainingXaml;
            // Empty input returns an empty string without creating any controls.
            if (ContainingXaml.Length == 0) return "";

            //CONVERT XAML TO RTF
            System.Windows.Forms.RichTextBox rtfBox = new System.Windows.Forms.RichTextBox();
            
            //A temporary rich text box is created to belpfully convert to and from XAML
            //To RTF requires firstly loading the RTB with XAML and then getting the RTF. This is then loaded into
            //a RichTextBox that normal WPF Applications would use. This is necessary because RTFs are
            //the only type of rich text document that can be loaded into a System.Windows.Forms.RichTextBox which
            //contains a find function to find words and count occurences and related functionality.

            //This is where the RTB is loaded with XAML and the RTF version is exported
            using (MemoryStream stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(ContainingXaml)))
            {
                // The WPF box is only a converter here and is never shown. Loading XAML into its
                // whole document and saving the same range as RTF does the format change.
                System.Windows.Controls.RichTextBox tRtb = new System.Windows.Controls.RichTextBox();
                TextRange tR = new TextRange(tRtb.Document.ContentStart, tRtb.Document.ContentEnd);
                tR.Load(stream, System.Windows.DataFormats.Xaml);

                TextRange trRTF = new TextRange(tRtb.Document.ContentStart, tRtb.Document.ContentEnd);
                System.IO.MemoryStream stream2 = new MemoryStream();
                trRTF.Save(stream2, System.Windows.DataFormats.Rtf);
                // The stream must be rewound after saving, or LoadFile would start reading at its
                // end.
                stream2.Position = 0;
                rtfBox.LoadFile(stream2, System.Windows.Forms.RichTextBoxStreamType.RichText);
            }

            //REPLACEMENT OF WORDS
            if (rtfBox.Find(WordToReplace) >= 0)
            {
            // The gate above uses Find with no options, so it ignores case and word boundaries.
            // Text with only differently-cased or embedded matches passes the gate and then goes
            // through the loop with no replacement, but it still comes back re-serialized in the
            // new font size.
            int startChar = 0;
            // WholeWord and MatchCase together mean "cat" matches neither "Cat" nor "concat".
            System.Windows.Forms.RichTextBoxFinds options = System.Windows.Forms.RichTextBoxFinds.WholeWord | System.Windows.Forms.RichTextBoxFinds.MatchCase;
            // This Find and the one inside the loop search from the same startChar, so both return
            // the same index. The second one leaves that match selected for the assignment below.
            while (rtfBox.Find(WordToReplace, startChar, options) >= 0)
            {
                // The Find selects the match so the next line overwrites it. startChar
                // then moves past the replacement: a 3-letter replacement found at 10 gives 13,
                // and the increment below gives 14.
                startChar = (rtfBox.Find(WordToReplace, startChar, options)) + ReplacementWord.Length;
                rtfBox.SelectedText = ReplacementWord;
                startChar++;
                // The clamp keeps the next search start within the text length that Find accepts.
                // Once it reaches the end, the next search finds nothing and the loop stops.
                if (startChar > rtfBox.TextLength) { startChar = rtfBox.TextLength; }
            };
            
            //CONVERT BACK TO XAML
            
            //Get the newly-changed RTF back into XAML
            string rtfText = rtfBox.Rtf;
            // ASCII is enough because RTF writes characters outside that range as escape
            // sequences.
            MemoryStream RTFMemStream = new MemoryStream(System.Text.Encoding.ASCII.GetBytes(rtfText));

            System.Windows.Controls.RichTextBox wpfrtb = new System.Windows.Controls.RichTextBox();
            // Clearing the fresh document's default empty paragraph stops the loaded RTF from
            // gaining an extra blank block.
            wpfrtb.Document.Blocks.Clear();
            System.Windows.Documents.TextRange rtfRange = new System.Windows.Documents.TextRange(wpfrtb.Document.ContentStart, wpfrtb.Document.ContentEnd);
            rtfRange.Load(RTFMemStream, System.Windows.DataFormats.Rtf);
            TextRange xamlRange = new TextRange(wpfrtb.Document.ContentStart, wpfrtb.Document.ContentEnd);

            using (MemoryStream xamlmem = new MemoryStream())
            {
                // The main window must contain a Slider named slider1. If it doesn't, the cast or
                // the Value read fails.
                Slider currentsize = (Slider)System.Windows.Application.Current.MainWindow.FindName("slider1");
                double currentfontsize = currentsize.Value;
                // Every run in the result is set to the slider's size, so sizes that differed
                // within the original XAML are lost.
                xamlRange.ApplyPropertyValue(TextElement.FontSizeProperty, currentfontsize);
                xamlRange.Save(xamlmem, System.Windows.DataFormats.Xaml);
                rsXAML = System.Text.Encoding.UTF8.GetString(xamlmem.ToArray());
            };
            }
            // rtfBox is disposed on both paths, whether or not a replacement was made.
            rtfBox.Dispose();
            return rsXAML;  
        }
    }

    class CurrentScript
    {
        /// <summary>
        /// Gives callers the collection held in App.CurrentScript.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<ScenePart> GetScript()
        {
            return App.CurrentScript;
        }
    }

    /// <summary>
    /// Shows short-lived notices over an element. Each call first clears the element's existing
    /// adorners, so only one notice from this class is visible on an element at a time.
    /// </summary>
    class messageFlasher
    {
        public void Flash(string message, System.Windows.UIElement uieByElement, double x, double y, string flashType)
        {
            // No notice is shown while a file is loading. Any adorners already present stay in
            // place.
            if (App.fileLoading)
            {
                return;
            }

            // The position, width and height
            Point Pos = new Point();
            Pos.X = x;
            Pos.Y = y;

            // Get the adorner layer of the specified UIelement:
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(uieByElement);

            //Remove all existing animations on the object
            FadeAnimationCompleted(uieByElement);

            //Set generic variables that can be applied now
            //and used in all animations to create one single animation
            //for this whole class.
            double Seconds = 2;
            DoubleAnimation da = new DoubleAnimation();
            // the layer's own opacity comes back once the fade is over
            da.FillBehavior = FillBehavior.Stop;
            BackEase ease = new BackEase();

            // flashType picks the adorner and the timing. "normal", "quick" and "quickfind" fade
            // over 2 seconds, "backup" and "actwarning" over 5, and "activation" uses the default
            // 2 with no easing. Any other value shows nothing, but it has still cleared the old
            // adorners.
            switch (flashType)
            {
                case "normal":
                    adornerObject innerAd = new adornerObject(uieByElement, message, Pos);
                    layer.Add(innerAd);

                    Seconds = 2;
                    da.From = 1;
                    da.To = 0;
                    ease.EasingMode = EasingMode.EaseInOut;
                    da.EasingFunction = ease;
                    da.Duration = new Duration(TimeSpan.FromSeconds(Seconds));
                    da.Completed += (s, _) => FadeAnimationCompleted(uieByElement);
                    // The animation runs on the whole adorner layer, so any other adorners in that
                    // layer fade along with this one.
                    layer.BeginAnimation(UIElement.OpacityProperty, da);

                    break;

                case "quick":
                    FadeAnimationCompleted(uieByElement);

                    // This is the only case that adds a shape with no text, so message is ignored
                    // here.
                    adornerShape innerAds = new adornerShape(uieByElement, Pos);
                    layer.Add(innerAds);

                    Seconds = 2;
                    da.From = 1;
                    da.To = 0;
                    ease.EasingMode = EasingMode.EaseInOut;
                    da.EasingFunction = ease;
                    da.Duration = new Duration(TimeSpan.FromSeconds(Seconds));
                    da.Completed += (s, _) => FadeAnimationCompleted(uieByElement);
                    layer.BeginAnimation(UIElement.OpacityProperty, da);

                    break;

                case "activation":
                    adornerMessage msg = new adornerMessage(uieByElement, message, Pos);
                    layer.Add(msg);

                    da.From = 1;
                    da.To = 0;
                    da.Duration = new Duration(TimeSpan.FromSeconds(Seconds));
                    da.Completed += (s, _) => FadeAnimationCompleted(uieByElement);
                    layer.BeginAnimation(UIElement.OpacityProperty, da);

                    break;

                case "backup":
                    // Text-box notices are drawn 10 units above the requested point.
                    Pos.Y -= 10;
                    adornerBackupMessage backupmsg = new adornerBackupMessage(uieByElement, message, Pos);
                    layer.Add(backupmsg);

                    Seconds = 5;
                    da.From = 1;
                    da.To = 0;
                    ease.EasingMode = EasingMode.EaseIn;
                    da.EasingFunction = ease;
                    da.Duration = new Duration(TimeSpan.FromSeconds(Seconds));
                    da.Completed += (s, _) => FadeAnimationCompleted(uieByElement);
                    layer.BeginAnimation(UIElement.OpacityProperty, da);

                    break;

                case "quickfind":
                    Pos.Y -= 10;
                    adornerBackupMessage backupmsg_quick = new adornerBackupMessage(uieByElement, message, Pos);
                    layer.Add(backupmsg_quick);

                    Seconds = 2;
                    da.From = 1;
                    da.To = 0;
                    ease.EasingMode = EasingMode.EaseIn;
                    da.EasingFunction = ease;
                    da.Duration = new Duration(TimeSpan.FromSeconds(Seconds));
                    da.Completed += (s, _) => FadeAnimationCompleted(uieByElement);
                    layer.BeginAnimation(UIElement.OpacityProperty, da);

                    break;

                case "actwarning":
                    Pos.Y -= 10;
                    adornerBackupMessage actwarning = new adornerBackupMessage(uieByElement, message, Pos);
                    layer.Add(actwarning);

                    Seconds = 5;
                    da.From = 1;
                    da.To = 0;
                    ease.EasingMode = EasingMode.EaseIn;
                    da.EasingFunction = ease;
                    da.Duration = new Duration(TimeSpan.FromSeconds(Seconds));
                    da.Completed += (s, _) => FadeAnimationCompleted(uieByElement);
                    layer.BeginAnimation(UIElement.OpacityProperty, da);

                    break;

                default:
                    break;
            }
        }
        /// <summary>
        /// Removes every adorner attached to the element, not only the one a given flash added.
        /// GetAdorners returns null when there are none, which is why it is checked.
        /// </summary>
        private void FadeAnimationCompleted(System.Windows.UIElement uieByElement)
        {
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(uieByElement);
            Adorner[] adornersByElement = layer.GetAdorners(uieByElement);
            if (adornersByElement != null)
            {
                for (int j = 0; j < adornersByElement.Length; j++)
                {
                    {
                        layer.Remove(adornersByElement[j]);
                    }
                }
            }
        }

    }

    class currentUserSettings
    {
        public userSettings getSettings()
        {
            return new userSettings();
        }
    }

    /// <summary>
    /// Maps false to Hidden rather than Collapsed, so a hidden element still takes up its layout
    /// space.
    /// </summary>
    class ConverterBooleanToVisibility : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The unboxing cast throws on null or on any non-bool value.
            bool bVisibility = (bool)value;
            if (bVisibility)
            {
                return System.Windows.Visibility.Visible;
            }
            return System.Windows.Visibility.Hidden;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Reverse binding always yields false, whatever the visibility is.
            return false;
        }


    }

    /// <summary>
    /// Draws the message as white 12-point Verdana text on a black rounded box, anchored at pos in
    /// the adorned element's coordinates.
    /// </summary>
    class adornerBackupMessage : Adorner
    {
        private string tm;
        private Point pos;
        public adornerBackupMessage(UIElement adornedElement, string textMessage, Point position)
            : base(adornedElement)
        {
            tm = textMessage;
            pos = position;
            // Not hit-testable, so mouse input passes through the notice to the element below.
            this.IsHitTestVisible = false;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {

            FormattedText formattedText = new FormattedText(tm, System.Globalization.CultureInfo.GetCultureInfo("en-GB"), System.Windows.FlowDirection.LeftToRight, new Typeface("Verdana"), 12, System.Windows.Media.Brushes.White);
            int space = 4;
            // The box reaches 4 units past the text on every side. For text 100 wide and 15 high
            // at (10,20), the corners are (6,16) and (114,39). Rect accepts the corners in either
            // order.
            Point p1 = new Point((formattedText.Width + pos.X + space), (formattedText.Height + pos.Y + space));
            Point p2 = new Point(pos.X - space, pos.Y - space);
            Rect rect = new Rect(p1, p2);
            drawingContext.DrawRoundedRectangle(System.Windows.Media.Brushes.Black, null, rect, 5, 5);
            drawingContext.DrawText(formattedText, pos);
        }
    }
    
	
	/// <summary>
	///Ignores mouse wheel and forwards it to the parent control. Useful for sliders when you want the mouse wheel to scroll
	///the view rather than interacting with the slider.
	/// </summary>
public sealed class IgnoreMouseWheelBehavior : System.Windows.Interactivity.Behavior<UIElement>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.PreviewMouseWheel += AssociatedObject_PreviewMouseWheel;
        }

        protected override void OnDetaching()
        {
            // Unsubscribing on detach keeps the element from calling into a behavior that is no
            // longer attached.
            this.AssociatedObject.PreviewMouseWheel -= AssociatedObject_PreviewMouseWheel;
            base.OnDetaching();
        }

        void AssociatedObject_PreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            // Marking the tunnelling event handled also marks the paired bubbling MouseWheel event
            // as handled. That stops the element's own normal wheel handling.
            e.Handled = true;

            // A fresh, unhandled MouseWheel event with the same device, timestamp and delta starts
            // at the element and bubbles up to its ancestors, so an enclosing scroll view can
            // scroll.
            var eventArg = new System.Windows.Input.MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = UIElement.MouseWheelEvent;

            this.AssociatedObject.RaiseEvent(eventArg);
        }
    }

}
