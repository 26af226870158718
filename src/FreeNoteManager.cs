/*
 * Rebuilds the shared App.FreeNotes collection from a tagged text string. Load splits the text on
 * each "<note>" marker and turns each piece into a FreeNote with its text and a background brush.
 * getTag reads the value between an opening tag and its matching closing tag. The list is emptied
 * first, so after any call it holds only the notes from the latest string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using System.Text.RegularExpressions;
using System.Collections.ObjectModel;

namespace QuasaNor
{
    class FreeNoteManager
    {
        public string  Load(string taglist)
        {
            string xRetCode = "ok";
            ObservableCollection<FreeNote> fn = App.FreeNotes;
            // Clearing happens before the marker check, so input without "<note>" leaves the list
            // empty and returns "No Notes" rather than "ok".
            fn.Clear();
          
            if (!taglist.Contains("<note>"))
            {
                return "No Notes";
            }

            Regex regex = new Regex("<note>");
            string[] substrings = regex.Split(taglist);


            foreach (string substring in substrings)
            {
                if (substring.Length > 0)
                { 
                    FreeNote fNote = new FreeNote();
                    string strNote = substring;
                    Brush bg = Brushes.AntiqueWhite;
                    if (substring.Contains("<background>"))

                    {   string strBackground = getTag(substring,  "<background>");

                        BrushConverter bc = new BrushConverter();
                        if (strBackground == "Error")
                        {
                            bg = Brushes.AntiqueWhite;
                        }
                        else
                        {
                            bg = bc.ConvertFromString(strBackground) as Brush;

                        }

                    }


                    if (substring.Contains("<top>") && substring.Contains("</left>"))
                    {
                        // Cuts everything from "<top>" through the end of "</left>" (7 characters)
                        // out of the note text.
                        strNote = substring.Remove(substring.IndexOf("<top>"), substring.IndexOf("</left>") + 7 - substring.IndexOf("<top>"));
                    }

                    if (strNote.Contains("</note>"))
                    {
                        strNote = strNote.Replace("</note>", "");
                    }

                    if (strNote.Contains("\n"))
                    {
                        strNote = strNote.Replace("\n", "");
                    }
                    fNote.NoteText = strNote;
                    fNote.BackGroundColor = bg;

                    // Pieces that hold only tags and newlines end up empty and are not added.
                    if (strNote != "")
                    {
                        fn.Add(fNote);
                    }

                }

                
            }

            return xRetCode;
        }


         /// <summary>
         /// Builds the closing tag by inserting "/", then returns the text between the two tags, or
         /// "Error" if either tag is absent; e.g. "&lt;background&gt;Red&lt;/background&gt;" gives
         /// start 12 and length 15 - 0 - 13 + 1 = 3, so "Red".
         /// </summary>
         string getTag(string source, string tag)
        {
            string ct = "</" + tag.Substring(1);
            if (source.Contains(tag))
            {
                if (source.Contains(ct))
                {
                    string val = source.Substring(source.IndexOf(tag)+tag.Length, source.IndexOf(ct)-source.IndexOf(tag)-ct.Length+1);
                    return val;
                }
            }
            return "Error";
        }

    }
}
