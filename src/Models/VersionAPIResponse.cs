namespace BorderlandsHexMultitool.Models
{
    public class VersionAPIResponse
    {
        public string LatestVersion { get; set; }

        public string SHA256 { get; set; }
    }
}
