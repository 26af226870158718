/*
 * Shows one flagged word inside its surrounding text, lists suggestions, and records which of four
 * actions the user picked. The caller sets ErrorStart and ErrorLength before ContainingText,
 * because that setter splits the text at those offsets. ErrorWord, ContainingXaml and doctype must
 * be set before Change is pressed. The Change, Ignore, Ignore All and Add handlers each store a
 * string in actionTaken, set DialogResult to true and close the window, so the caller tells them
 * apart only by actionTaken. After "change", the rewritten document is in newXaml.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;

namespace QuasaNor
{
    /// <summary>
    /// Interaction logic for SpellDialog.xaml
    /// </summary>
    ///

    public partial class SpellDialog : Window
    {
        private string containingText;
       public int ErrorStart, ErrorLength;
        public string ContainingXaml, actionTaken, newXaml, doctype;
        private string[] listOfSuggestions;

        public SpellDialog()
        {
            InitializeComponent();

        }

        public SpellDialog(double dialogHeight, double dialogWidth)
        {
            InitializeComponent();
            this.Height = dialogHeight;
            this.Width = dialogWidth;
           
        }

       

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            
        }
        public String ContainingText
        {
            get { return containingText; }
            set { 
            containingText = value;
            if(!(String.IsNullOrEmpty(value)))
            {
                String pre = value.Substring(0, ErrorStart);
                String err = value.Substring(ErrorStart, ErrorLength);
                String post = value.Substring(ErrorStart + ErrorLength);
                this.cText.Inlines.Add(new Run(pre));
                Run r = new Run(err);
                r.Foreground = Brushes.Red;
                this.cText.Inlines.Add(r);
                this.cText.Inlines.Add(new Run(post));
            }
            }
        }

        public String ErrorWord { get; set; }

        public String[] ListOfSuggestions
       {
           get { return listOfSuggestions; }
           set {
               // A Binding with no path binds ItemsSource to the DataContext itself, which is the
               // collection. A null array throws in the ObservableCollection constructor.
               ObservableCollection<String> obsCollection = new ObservableCollection<String>(value);
               this.suggestionList.DataContext = obsCollection;
               System.Windows.Data.Binding myBinding = new System.Windows.Data.Binding();
               this.suggestionList.SetBinding(ListBox.ItemsSourceProperty, myBinding);
               listOfSuggestions = value;
           }
       }

        private void suggestionList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedValue is null when the selection is cleared, for instance when the list is
            // rebound, and the typed text then stays.
            if (this.suggestionList.SelectedValue != null)
            {
                this.changeTo.Text = this.suggestionList.SelectedValue.ToString();
            }
        }

        private void bChange_Click(object sender, RoutedEventArgs e)
        {
            // Any doctype other than "treatment", null included, goes through XAMLReplacer, which
            // is given the word rather than its position.
            if (doctype != "treatment")
            {
                
                XAMLReplacer xr = new XAMLReplacer();
                xr.ContainingXaml = ContainingXaml;
                xr.WordToReplace = ErrorWord;
                xr.ReplacementWord = changeTo.Text;
                newXaml = xr.replace();
                
            }
            else
            {
                // Treatment documents are HTML, so the replacement goes through a throwaway rich
                // text box. Only the flagged word is replaced, and the rest keeps its formatting.
                C1.WPF.RichTextBox.C1RichTextBox c1 = new C1.WPF.RichTextBox.C1RichTextBox();
                c1.Html = ContainingXaml;
                // This reuses the same ErrorStart and ErrorLength offsets that split
                // ContainingText, here as positions in the rich text box content.
                c1.Select(ErrorStart, ErrorLength);
                c1.SelectedText = changeTo.Text;
                newXaml = c1.Html;
            }
            actionTaken = "change";
            this.DialogResult = true; 
            this.Close();
        }

        private void bIgnore_Click(object sender, RoutedEventArgs e)
        {
            actionTaken = "ignore";
            this.DialogResult = true;
            this.Close();
        }

        private void bIgnoreAll_Click(object sender, RoutedEventArgs e)
        {
               actionTaken = "ignoreAll";
                this.DialogResult = true;
            this.Close();
        }

        private void bAdd_Click(object sender, RoutedEventArgs e)
        {
            actionTaken = "add";
            this.DialogResult = true;
            this.Close();
        }

        

    }
    
    
}
