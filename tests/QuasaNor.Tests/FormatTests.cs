/*
 * Tests that every script format's settings hold the keys its layout reads, with values that
 * parse, and that related formats differ only where intended. Each test builds a formatManager for
 * a format name and checks its formatSettings dictionary. A format name no case matches gives an
 * empty dictionary rather than an error.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace QuasaNor.Tests
{
    /// <summary>
    /// The layouts read their settings from formatManager by key and parse the numbers, so a
    /// missing key or a bad value stops a print preview.
    /// </summary>
    public class FormatTests
    {
        /// <summary>
        /// Keys that every layout reads, whatever its format, so they are checked for all nine
        /// format names.
        /// </summary>
        private static readonly string[] Common = { "fontName", "fontSize", "sceneHeaderLeftMargin", "stageDirectionLeftMargin", "characterNameLeftMargin", "dialogPageBreaking" };

        /// <summary>
        /// The keys each layout reads beside the common ones, by the format name it asks for.
        /// </summary>
        private static readonly Dictionary<string, string[]> ReadByLayout = new Dictionary<string, string[]>
        {
            { "screenplay", new[] { "parentheticalLeftMargin", "parentheticalRightMargin", "dialogLeftMargin", "dialogRightMargin", "transitionRightMargin" } },
            { "screenplaytv", new[] { "parentheticalLeftMargin", "parentheticalRightMargin", "dialogLeftMargin", "dialogRightMargin", "transitionRightMargin", "FirstActIsTeaser", "endMarker" } },
            { "radioscene", new[] { "dialogLeftMargin", "transitionLeftMargin", "endMarker" } },
            { "tapeddrama", new[] { "endMarker" } },
            { "tapedsitcom", new[] { "endMarker" } },
            { "greendraft", new[] { "endMarker" } },
            { "ukstage", new[] { "actNumberLeftMargin", "sceneNumberLeftMargin", "parentheticalLeftMargin", "dialogLeftMargin", "transitionRightMargin" } },
            { "tapedlive", new[] { "FirstActIsTeaser", "transitionLeftMargin", "parentheticalLeftMargin", "parentheticalRightMargin", "dialogLeftMargin", "dialogRightMargin", "stageDirectionRightMargin", "endMarker" } },
            { "threecam", new[] { "FirstActIsTeaser", "transitionLeftMargin", "stageDirectionRightMargin", "parentheticalLeftMargin", "dialogLeftMargin", "dialogRightMargin" } },
        };

        [Fact]
        public void EveryLayoutFindsTheSettingsItReads()
        {
            // Checks each format on its own, and the failure message names the format and the key
            // it lacks.
            foreach (KeyValuePair<string, string[]> layout in ReadByLayout)
            {
                Dictionary<string, string> settings = new formatManager(layout.Key).formatSettings;
                foreach (string key in Common.Concat(layout.Value))
                {
                    // A key check comes before the parses below, so a missing key fails with that
                    // message rather than a KeyNotFoundException.
                    Assert.True(settings.ContainsKey(key), layout.Key + " lacks " + key);
                }
                // No assert is needed: int.Parse throws on a value such as "12pt", which fails the
                // test.
                int.Parse(settings["fontSize"]);
                // Only these two values pass, so a typo such as "No" fails here.
                Assert.Contains(settings["dialogPageBreaking"], new[] { "breakSentences", "no" });
                // Only the formats that define FirstActIsTeaser are checked; bool.Parse accepts
                // "true" or "false" in any case and throws on anything else.
                if (settings.ContainsKey("FirstActIsTeaser")) bool.Parse(settings["FirstActIsTeaser"]);
            }
        }

        [Fact]
        public void TvScreenplayIsScreenplayInActsWithNarrowerRightMargins()
        {
            Dictionary<string, string> screenplay = new formatManager("screenplay").formatSettings;
            Dictionary<string, string> tv = new formatManager("screenplaytv").formatSettings;

            // Ordinal order is needed: it puts "FirstActIsTeaser" (capital F) before "endMarker",
            // whereas a culture-aware sort puts "endMarker" first and the test would fail.
            Assert.Equal(new[] { "FirstActIsTeaser", "endMarker" }, tv.Keys.Except(screenplay.Keys).OrderBy(k => k, System.StringComparer.Ordinal));
            // Indexing tv[k] for every screenplay key also proves tv has each of them, since a
            // missing one throws KeyNotFoundException.
            Assert.Equal(new[] { "dialogRightMargin", "parentheticalRightMargin" },
                screenplay.Keys.Where(k => screenplay[k] != tv[k]).OrderBy(k => k));
            Assert.Equal("true", tv["FirstActIsTeaser"]);
            Assert.Equal("END OF SHOW", tv["endMarker"]);
        }

        [Fact]
        public void GreenDraftHasTheKeysOfTapedDramaAtItsOwnSizes()
        {
            Dictionary<string, string> drama = new formatManager("tapeddrama").formatSettings;
            Dictionary<string, string> green = new formatManager("greendraft").formatSettings;

            // Sorting both key lists makes the comparison ignore dictionary order, so only the key
            // sets must match.
            Assert.Equal(drama.Keys.OrderBy(k => k), green.Keys.OrderBy(k => k));
            Assert.Equal("10", green["fontSize"]);
            Assert.Equal("END OF SCRIPT", green["endMarker"]);
        }

        /// <summary>
        /// A name no case matches, such as the window's "screenplayTV", gives no settings rather
        /// than an error, so the window asks in lower case.
        /// </summary>
        [Fact]
        public void UnknownFormatNameGivesNoSettings()
        {
            Assert.Empty(new formatManager("screenplayTV").formatSettings);
        }
    }
}
