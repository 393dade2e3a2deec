using Newtonsoft.Json;

namespace CynoTo.Containers
{
    /// <summary>
    /// One size of a simulator model, with its default dimensions in inches. ToString gives the
    /// row's JSON, with the properties in this order: SystemInfo and Tracking split it and read
    /// each value at a fixed position. A size without a DSP config has an empty DSPConfigFile.
    /// </summary>
    public class SimSizeDBModel
    {
        public int SizeId { get; set; }
        public int ModelId { get; set; }
        public string Model { get; set; }
        public string ModelSize { get; set; }
        public double TrackingWidth { get; set; }
        public double TrackingHeight { get; set; }
        public double ImageWidth { get; set; }
        public double ImageHeight { get; set; }
        public double FrameSpacingVertical { get; set; }
        public bool MirrorOnX { get; set; }
        public double TeeToScreenDistance { get; set; }
        public double CenterlineOffset { get; set; }
        public string DSPConfigFile { get; set; } = "";
        public string DSPConfigFileLegacy { get; set; } = "";

        public override string ToString() => JsonConvert.SerializeObject(this);
    }
}
