// Stand-in for ComponentOne's C1RichTextBox (C1.WPF.RichTextBox), which no package registry serves.
// It is a plain multi-line TextBox: Html holds the same text as one <p> per line, HTML-encoded, and
// Document gives that text as paragraphs of one run each. Only the members QuasaNor calls are here.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using C1.WPF.RichTextBox.Documents;

namespace C1.WPF.RichTextBox
{
    public class C1RichTextBox : TextBox
    {
        public static readonly DependencyProperty HtmlProperty = DependencyProperty.Register(
            "Html", typeof(string), typeof(C1RichTextBox),
            new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnHtmlChanged));

        private bool syncing;

        public C1RichTextBox()
        {
            AcceptsReturn = true;
            TextWrapping = TextWrapping.Wrap;
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
        }

        public string Html
        {
            get { return (string)GetValue(HtmlProperty); }
            set { SetValue(HtmlProperty, value); }
        }

        public C1Document Document
        {
            get { return new C1Document(Lines()); }
        }

        private string[] Lines()
        {
            return Text.Replace("\r\n", "\n").Split('\n');
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (syncing) return;
            syncing = true;
            string html = string.Empty;
            foreach (string line in Lines())
            {
                html += "<p>" + WebUtility.HtmlEncode(line) + "</p>";
            }
            Html = html;
            syncing = false;
        }

        private static void OnHtmlChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            C1RichTextBox box = (C1RichTextBox)d;
            if (box.syncing) return;
            box.syncing = true;
            string html = (string)e.NewValue ?? string.Empty;
            // lines end as a typed Enter ends them, so a place in Text is the same after a round trip
            string text = Regex.Replace(html, @"</p>\s*", Environment.NewLine, RegexOptions.IgnoreCase);
            text = Regex.Replace(text, "<[^>]*>", string.Empty);
            box.Text = WebUtility.HtmlDecode(text.TrimEnd('\r', '\n'));
            box.syncing = false;
        }
    }
}

namespace C1.WPF.RichTextBox.Documents
{
    public abstract class C1Block { }

    public abstract class C1Inline { }

    public class C1Run : C1Inline
    {
        public string Text { get; set; }
    }

    public class C1Paragraph : C1Block
    {
        public C1Paragraph(string text)
        {
            Inlines = new List<C1Inline> { new C1Run { Text = text } };
        }

        public IList<C1Inline> Inlines { get; private set; }
    }

    public class C1Document
    {
        public C1Document(IEnumerable<string> lines)
        {
            Blocks = new List<C1Block>();
            foreach (string line in lines)
            {
                Blocks.Add(new C1Paragraph(line));
            }
        }

        public IList<C1Block> Blocks { get; private set; }
    }
}
