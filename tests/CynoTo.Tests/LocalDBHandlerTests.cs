/*
 * Checks the product line, model and size data that LocalDBHandler returns. A product line's entry
 * gives the tracking type and the ID that selects its models, and each model's name selects its
 * sizes. The helpers split each ToString on JSON punctuation, so names and values become
 * alternating tokens. Fixed indexes then pick out values, and spaces and dots survive inside
 * tokens such as "Pro 2" or "13.5". The last test walks every product line except Custom and
 * checks that each position still parses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CynoTo.Containers;
using CynoTo.Handlers;
using Xunit;

namespace CynoTo.Tests
{
    /// <summary>
    /// The shipped data read as the product line, model and size dropdowns' handlers read it:
    /// by splitting a row's ToString and taking fixed positions.
    /// </summary>
    public class LocalDBHandlerTests
    {
        /// <summary>
        /// The extra '[' and ']' strip the brackets that a dictionary entry's key-value pair puts
        /// around its ToString.
        /// </summary>
        private static readonly char[] ProductLineSymbols = { '[', '{', '"', ':', '"', '}', ',', ']' };
        private static readonly char[] SizeSymbols = { '{', '"', ':', '"', '}', ',' };
        private readonly LocalDBHandler db = new LocalDBHandler();

        private string[] ProductLineEntry(string name) =>
            db.GetProductLines().Single(entry => entry.Key == name).ToString().Split(ProductLineSymbols, StringSplitOptions.RemoveEmptyEntries);

        private static string[] SizeRow(SimSizeDBModel size) => size.ToString().Split(SizeSymbols, StringSplitOptions.RemoveEmptyEntries);

        // As SystemInfo.SetDefaultValues reads the DSP config: the token after "DSPConfigFile"
        private static string DspConfigOf(string[] row)
        {
            int at = Array.IndexOf(row, "DSPConfigFile");
            // When the next token is the key DSPConfigFileLegacy, the DSPConfigFile value gave no
            // token, as an empty string would under RemoveEmptyEntries; that case reads as "None".
            // If the key is missing, the index is -1, and row[0] is used.
            return row[at + 1] != "DSPConfigFileLegacy" ? row[at + 1] : "None";
        }

        [Fact]
        public void ProductLineEntry_GivesItsIdAndTrackingTypeToTheModelList()
        {
            string[] entry = ProductLineEntry("Pro 2");

            // Token 7 is the tracking type, and token 3 is the ID that GetSimModelsList takes; a
            // non-numeric token makes Convert.ToInt32 throw.
            Assert.Equal("G3LS", entry[7]);
            List<SimModelDBModel> models = db.GetSimModelsList(Convert.ToInt32(entry[3]));
            Assert.Equal(new[] { "Pro 2 Standard", "Pro 2 Wide" }, models.Select(model => model.Model));
        }

        [Fact]
        public void SizeRow_ReadsAtTheCallersPositions()
        {
            string[] wide = SizeRow(db.GetSimSizeList("Pro 2 Wide").Single());
            // Odd positions 9 to 23 hold the values; 19 is the text "true" or "false", not a
            // number.
            Assert.Equal(192, double.Parse(wide[9]));
            Assert.Equal(120, double.Parse(wide[11]));
            Assert.Equal(190, double.Parse(wide[13]));
            Assert.Equal(118, double.Parse(wide[15]));
            Assert.Equal(13.5, double.Parse(wide[17]));
            Assert.Equal("false", wide[19]);
            Assert.Equal(156, double.Parse(wide[21]));
            Assert.Equal(24, double.Parse(wide[23]));
            Assert.Equal("1610_Pro2", DspConfigOf(wide));

            // Sizes come back in this order, so classic[0] is the 10x8 row.
            List<SimSizeDBModel> classic = db.GetSimSizeList("Classic");
            Assert.Equal(new[] { "10x8", "12x10" }, classic.Select(size => size.ModelSize));
            string[] small = SizeRow(classic[0]);
            Assert.Equal("true", small[19]);
            Assert.Equal("None", DspConfigOf(small));
        }

        [Fact]
        public void EveryProductLineButCustom_HasModelsWithReadableSizes()
        {
            var trackingTypes = new Dictionary<string, string>
            {
                ["Legacy"] = "IR Tracks", ["Sport"] = "Linescan", ["Pro"] = "IR Tracks", ["Pro 2"] = "G3LS", ["K.I.T. Studio"] = "K.I.T.",
            };
            // Custom must exist but is left out of the loop, so it may have no models or sizes.
            Assert.Contains("Custom", db.GetProductLines().Keys);
            foreach (var (line, trackingType) in trackingTypes)
            {
                string[] entry = ProductLineEntry(line);
                Assert.Equal(trackingType, entry[7]);
                List<SimModelDBModel> models = db.GetSimModelsList(Convert.ToInt32(entry[3]));
                Assert.NotEmpty(models);
                foreach (SimModelDBModel model in models)
                {
                    List<SimSizeDBModel> sizes = db.GetSimSizeList(model.Model);
                    Assert.NotEmpty(sizes);
                    foreach (string[] row in sizes.Select(SizeRow))
                    {
                        // double.Parse throws on a non-numeric token, which fails Assert.All;
                        // row[24] must be the DSPConfigFile key so the value after it can be
                        // found.
                        Assert.All(new[] { 9, 11, 13, 15, 17, 21, 23 }, at => double.Parse(row[at]));
                        Assert.Contains(row[19], new[] { "true", "false" });
                        Assert.Equal("DSPConfigFile", row[24]);
                    }
                }
            }
        }
    }
}
