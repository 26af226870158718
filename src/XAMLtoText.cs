/*
 * Turns a XAML rich-text string into plain text by loading it into a WPF RichTextBox, saving that
 * as RTF, and reading the Text of a Windows Forms RichTextBox.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.IO;

namespace QuasaNor
{
    class XAMLToText
    {
        public string convert(String xaml)
        {
            // Null or empty input returns an empty string without creating any controls.
            if (xaml == null) { return ""; }
            if (xaml.Length == 0) {  return "";} 

            String textReturn = string.Empty;
            System.Windows.Forms.RichTextBox rtb = new System.Windows.Forms.RichTextBox();

            using (MemoryStream ms = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xaml)))
            {
                RichTextBox rtbXAML = new RichTextBox();
                TextRange textRange = new TextRange(rtbXAML.Document.ContentStart, rtbXAML.Document.ContentEnd);
                textRange.Load(ms, DataFormats.Xaml);

                TextRange tr = new TextRange(rtbXAML.Document.ContentStart, rtbXAML.Document.ContentEnd);
                MemoryStream output = new MemoryStream();
                tr.Save(output, DataFormats.Rtf);
                // Rewinds the stream after writing, so LoadFile reads the RTF from its start.
                output.Position = 0;
                rtb.LoadFile(output, System.Windows.Forms.RichTextBoxStreamType.RichText);
                textReturn = rtb.Text;
            }
            rtb.Dispose();
            return textReturn;
        }
    }
}
