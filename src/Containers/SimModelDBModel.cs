using Newtonsoft.Json;

namespace CynoTo.Containers
{
    /// <summary>
    /// One simulator model of a product line; ToString gives the row's JSON.
    /// </summary>
    public class SimModelDBModel
    {
        public int ModelId { get; set; }
        public int ProductLineId { get; set; }
        public string Model { get; set; }

        public override string ToString() => JsonConvert.SerializeObject(this);
    }
}
