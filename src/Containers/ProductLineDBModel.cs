using Newtonsoft.Json;

namespace CynoTo.Containers
{
    /// <summary>
    /// One product line of the local database. ToString gives the row's JSON, with the properties
    /// in this order, because the dropdowns' handlers read the id and tracking type from it.
    /// </summary>
    public class ProductLineDBModel
    {
        public int ProductLineId { get; set; }
        public string ProductLine { get; set; }
        public string TrackingType { get; set; }

        public override string ToString() => JsonConvert.SerializeObject(this);
    }
}
