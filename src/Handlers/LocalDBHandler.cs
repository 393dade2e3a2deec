/*
 * Reads the product lines, simulator models and simulator sizes from the local database, a JSON
 * file shipped beside the program (Data\LocalDB.json).
 */
using CynoTo.Containers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CynoTo.Handlers
{
    public class LocalDBHandler
    {
        private class LocalDB
        {
            public List<ProductLineDBModel> ProductLines { get; set; }
            public List<SimModelDBModel> SimModels { get; set; }
            public List<SimSizeDBModel> SimSizes { get; set; }
        }

        private static LocalDB Load()
        {
            return JsonConvert.DeserializeObject<LocalDB>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "LocalDB.json")));
        }

        // Product lines by name
        public Dictionary<string, ProductLineDBModel> GetProductLines()
        {
            return Load().ProductLines.ToDictionary(line => line.ProductLine);
        }

        // One product line for each tracking type, for the tracking type dropdowns
        public List<ProductLineDBModel> GetProductLinesList()
        {
            return Load().ProductLines.GroupBy(line => line.TrackingType).Select(group => group.First()).ToList();
        }

        public List<SimModelDBModel> GetSimModelsList(int productLineId)
        {
            return Load().SimModels.Where(model => model.ProductLineId == productLineId).ToList();
        }

        public List<SimSizeDBModel> GetSimSizeList(string model)
        {
            return Load().SimSizes.Where(size => size.Model == model).ToList();
        }
    }
}
