/*
 * Builds a table of layout settings for one named script format at construction and exposes it as
 * formatSettings. Every value, numbers included, is stored as a string, so readers must parse
 * margins and sizes themselves. Formats do not share one key set: some give the transition margin
 * from the left and others from the right, and some omit parenthetical, endMarker or
 * FirstActIsTeaser entries, so lookups must handle missing keys.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace QuasaNor
{
    class formatManager 
    {
       
        /// <summary>
        /// The public setter lets callers replace the whole table after construction; the
        /// constructor itself always leaves it non-null.
        /// </summary>
        public Dictionary<string,string> formatSettings {get;set;}
 
        /// <summary>
        /// fType is matched case-sensitively against the case labels; an unknown or null fType
        /// matches none and gives an empty dictionary.
        /// </summary>
        public formatManager(string fType)
        {
   
            // Add throws on a duplicate key, so each case may list a key only once.
            Dictionary<string, string> format = new Dictionary<string, string>();
            switch (fType)
            {
                // screenplay and ukstage are the two formats without endMarker and
                // FirstActIsTeaser entries.
                case "screenplay":
                    format.Add("fontName", "Courier New");
                    format.Add("fontSize", "12");
                    format.Add("sceneHeaderLeftMargin", "1.5");
                    format.Add("stageDirectionLeftMargin", "1.5");
                    format.Add("characterNameLeftMargin", "3.5");
                    format.Add("parentheticalLeftMargin", "3.0");
                    format.Add("parentheticalRightMargin", "2.5");
                    format.Add("dialogLeftMargin", "2.5");
                    format.Add("dialogRightMargin", "3.5");
                    format.Add("transitionRightMargin", "1.5");
                    // breakSentences appears only in screenplay, screenplaytv and ukstage; every
                    // other format uses "no".
                    format.Add("dialogPageBreaking", "breakSentences");
                    break;
                // Differs from screenplay only in a parentheticalRightMargin of 2.0 instead of
                // 2.5, a dialogRightMargin of 3.0 instead of 3.5, and the added endMarker and
                // FirstActIsTeaser entries.
                case "screenplaytv":
                    format.Add("fontName", "Courier New");
                    format.Add("fontSize", "12");
                    format.Add("sceneHeaderLeftMargin", "1.5");
                    format.Add("stageDirectionLeftMargin", "1.5");
                    format.Add("characterNameLeftMargin", "3.5");
                    format.Add("parentheticalLeftMargin", "3.0");
                    format.Add("parentheticalRightMargin", "2.0");
                    format.Add("dialogLeftMargin", "2.5");
                    format.Add("dialogRightMargin", "3.0");
                    format.Add("transitionRightMargin", "1.5");
                    format.Add("dialogPageBreaking", "breakSentences");
                    format.Add("endMarker", "END OF SHOW");
                    // FirstActIsTeaser is "true" for screenplaytv, tapedlive and threecam and
                    // "false" for the other formats that set it.
                    format.Add("FirstActIsTeaser", "true");
                    break;
                // tapeddrama and tapedsitcom set no right margins and no parenthetical margins,
                // and they place transitions by a left margin.
                case "tapeddrama":
                    format.Add("fontName", "Arial");
                    format.Add("fontSize", "12");
                    format.Add("sceneHeaderLeftMargin", "2.5");
                    format.Add("stageDirectionLeftMargin", "3.5");
                    format.Add("characterNameLeftMargin", "2.5");
                    format.Add("dialogLeftMargin", "2.5");
                    format.Add("transitionLeftMargin", "2.5");
                    format.Add("dialogPageBreaking", "no");
                    format.Add("endMarker", "END OF EPISODE");
                    format.Add("FirstActIsTeaser", "false");
                    break;
                // Identical to tapeddrama except for a stageDirectionLeftMargin of 3.0 instead of
                // 3.5.
                case "tapedsitcom":
                    format.Add("fontName", "Arial");
                    format.Add("fontSize", "12");
                    format.Add("sceneHeaderLeftMargin", "2.5");
                    format.Add("stageDirectionLeftMargin", "3.0");
                    format.Add("characterNameLeftMargin", "2.5");
                    format.Add("dialogLeftMargin", "2.5");
                    format.Add("transitionLeftMargin", "2.5");
                    format.Add("dialogPageBreaking", "no");
                    format.Add("endMarker", "END OF EPISODE");
                    format.Add("FirstActIsTeaser", "false");
                    break;
                // tapedlive sets both stage direction margins and both parenthetical margins, and
                // its dialogLeftMargin of 1.5 sits left of its characterNameLeftMargin of 2.5.
                case "tapedlive":
                    format.Add("fontName", "Courier New");
                    format.Add("fontSize", "12");
                    format.Add("sceneHeaderLeftMargin", "1.0");
                    format.Add("stageDirectionLeftMargin", "1.0");
                    format.Add("stageDirectionRightMargin", "3.0");
                    format.Add("characterNameLeftMargin", "2.5");
                    format.Add("parentheticalLeftMargin", "1.0");
                    format.Add("parentheticalRightMargin", "3.0");
                    format.Add("dialogLeftMargin", "1.5");
                    format.Add("dialogRightMargin", "3.0");
                    format.Add("transitionLeftMargin", "1.0");
                    format.Add("dialogPageBreaking", "no");
                    format.Add("endMarker", "END OF SHOW");
                    format.Add("FirstActIsTeaser", "true");
                    break;
                // threecam has a parentheticalLeftMargin but no parentheticalRightMargin, and its
                // stageDirectionRightMargin of 6.0 is the largest margin in the table.
                case "threecam":
                    format.Add("fontName", "Courier New");
                    format.Add("fontSize", "12");
                    format.Add("sceneHeaderLeftMargin", "1.0");
                    format.Add("stageDirectionLeftMargin", "1.0");
                    format.Add("characterNameLeftMargin", "3.5");
                    format.Add("parentheticalLeftMargin", "1.0");
                    format.Add("stageDirectionRightMargin", "6.0");
                    format.Add("dialogLeftMargin", "2.0");
                    format.Add("dialogRightMargin", "4.0");
                    format.Add("transitionLeftMargin", "1.0");
                    format.Add("dialogPageBreaking", "no");
                    format.Add("endMarker", "END OF SHOW");
                    format.Add("FirstActIsTeaser", "true");
                    break;
                // radioscene and radiocue share every value except sceneHeaderLeftMargin and
                // stageDirectionLeftMargin, which are 3.5 here against 2.5, and
                // transitionLeftMargin, which is 1.0 against 2.5.
                case "radioscene":
                    format.Add("fontName", "Arial");
                    format.Add("fontSize", "12");
                    format.Add("sceneHeaderLeftMargin", "3.5");
                    format.Add("stageDirectionLeftMargin", "3.5");
                    format.Add("stageDirectionRightMargin", "1.0");
                    // In both radio formats the character name starts at 1.0 and the dialog at
                    // 2.0, so dialog is indented past the name.
                    format.Add("characterNameLeftMargin", "1.0");
                    format.Add("dialogLeftMargin", "2.0");
                    format.Add("dialogRightMargin", "1.0");
                    format.Add("transitionLeftMargin", "1.0");
                    format.Add("dialogPageBreaking", "no");
                    format.Add("endMarker", "END");
                    format.Add("FirstActIsTeaser", "false");
                    break;
                case "radiocue":
                    format.Add("fontName", "Arial");
                    format.Add("fontSize", "12");
                    format.Add("sceneHeaderLeftMargin", "2.5");
                    format.Add("stageDirectionLeftMargin", "2.5");
                    format.Add("stageDirectionRightMargin", "1.0");
                    format.Add("characterNameLeftMargin", "1.0");
                    format.Add("dialogLeftMargin", "2.0");
                    format.Add("dialogRightMargin", "1.0");
                    format.Add("transitionLeftMargin", "2.5");
                    format.Add("dialogPageBreaking", "no");
                    format.Add("endMarker", "END");
                    format.Add("FirstActIsTeaser", "false");
                    break;
                // ukstage is the only format with actNumberLeftMargin and sceneNumberLeftMargin;
                // it places stage directions and parentheticals at 3.5 while dialog starts at 1.5.
                case "ukstage":
                    format.Add("fontName", "Courier New");
                    format.Add("fontSize", "12");
                    format.Add("sceneHeaderLeftMargin", "1.0");
                    format.Add("stageDirectionLeftMargin", "3.5");
                    format.Add("parentheticalLeftMargin", "3.5");
                    format.Add("characterNameLeftMargin", "1.0");
                    format.Add("dialogLeftMargin", "1.5");
                    format.Add("transitionRightMargin", "3.5");
                    format.Add("actNumberLeftMargin", "1.0");
                    format.Add("sceneNumberLeftMargin", "1.5");
                    format.Add("dialogPageBreaking", "breakSentences");
                    break;
                // greendraft is the only format with a fontSize other than 12, using 10, and it
                // sets every margin it defines to 1.0 from the left.
                case "greendraft":
                    format.Add("fontName", "Arial");
                    format.Add("fontSize", "10");
                    format.Add("sceneHeaderLeftMargin", "1.0");
                    format.Add("stageDirectionLeftMargin", "1.0");
                    format.Add("characterNameLeftMargin", "1.0");
                    format.Add("dialogLeftMargin", "1.0");
                    format.Add("transitionLeftMargin", "1.0");
                    format.Add("dialogPageBreaking", "no");
                    format.Add("endMarker", "END OF SCRIPT");
                    format.Add("FirstActIsTeaser", "false");
                    break;
            }
            // Assigned once after the switch, so the property holds either a filled table or an
            // empty one, never null.
            formatSettings = format;
        }
      
    }

}
