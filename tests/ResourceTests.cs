/*
 * Checks the data loaders against shipped resources: Global.ItemRead on the item catalogue,
 * StringReader.LoadCSV on a temporary CSV with a quoted field, and Global.LoadStrings under two
 * LANG values. Each process-wide change (current culture, LANG, a file in the output Resources
 * folder) is undone in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class ResourceTests
{
    [Fact]
    public void ItemReadLoadsTheShippedCatalogue()
    {
        var items = Global.ItemRead("XML/Items");
        Assert.Equal(43, items.Count);
        // Indexes run from 1 to 43 with no gaps or duplicates.
        for (int i = 0; i < items.Count; i++) Assert.Equal(i + 1, items[i].index);
        Assert.Equal(12, items[0].attack);
        Assert.Equal(25, items[1].crit);
        Assert.Equal(20, items[2].defence);
        Assert.Equal(60, items[3].HP);
        Assert.Equal(0.35f, items[4].speed);
        // A device whose culture writes decimals with a comma reads the same values.
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        // de-DE writes 0,35, so reading 0.35 here shows the reader doesn't parse with the current
        // culture.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try { Assert.Equal(0.35f, Global.ItemRead("XML/Items")[4].speed); }
        finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
    }

    [Fact]
    public void LoadCsvKeepsAQuotedCommaInsideItsField()
    {
        string dir = Path.Combine(AppContext.BaseDirectory, "Resources", "Text");
        // Written under the build output's Resources/Text, where LoadCSV finds it by the path
        // without extension.
        File.WriteAllText(Path.Combine(dir, "QuotedTest.csv"), "a,b\n\"x, y\",z");
        try
        {
            // Row 0 is the header a,b; row 1 keeps x, y whole in column 0 and z in column 1.
            string[,] table = Assets.Scripts.StringReader.LoadCSV("Text/QuotedTest");
            Assert.Equal("x, y", table[1, 0]);
            Assert.Equal("z", table[1, 1]);
            // With a column argument, LoadCSV returns that column as one array indexed by row.
            Assert.Equal("x, y", Assets.Scripts.StringReader.LoadCSV("Text/QuotedTest", 0)[1]);
        }
        finally { File.Delete(Path.Combine(dir, "QuotedTest.csv")); }
    }

    [Fact]
    public void LoadStringsFollowsTheSystemLanguageAndEveryReadRowHasText()
    {
        string lang = Environment.GetEnvironmentVariable("LANG");
        try
        {
            Environment.SetEnvironmentVariable("LANG", "ko_KR.UTF-8");
            Global.LoadStrings();
            Assert.Equal(0, PlayerData.Language);
            Assert.Equal("롱소드", Global.Strings[0][1]);
            // The Korean row-3 array is kept for the check against source uses after the English
            // reload.
            string[] korean = Global.Strings[3];

            Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
            Global.LoadStrings();
            Assert.Equal(1, PlayerData.Language);
            Assert.Equal("Long Sword", Global.Strings[0][1]);
            Assert.Equal(44, Global.Strings[1].Length);

            string src = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../src"));
            // Collects every literal index written as Strings[3][N] in the source files; finding
            // more than 50 shows the scan reached the source, and each row must be non-empty in
            // both languages.
            var rows = Directory.GetFiles(src, "*.cs").SelectMany(f => Regex.Matches(File.ReadAllText(f), @"Strings\[3\]\[(\d+)\]"))
                .Select(m => int.Parse(m.Groups[1].Value)).Distinct().ToList();
            Assert.True(rows.Count > 50);
            foreach (int row in rows)
            {
                Assert.False(string.IsNullOrEmpty(korean[row]), "Korean row " + row);
                Assert.False(string.IsNullOrEmpty(Global.Strings[3][row]), "English row " + row);
            }
        }
        finally { Environment.SetEnvironmentVariable("LANG", lang); }
    }
}
