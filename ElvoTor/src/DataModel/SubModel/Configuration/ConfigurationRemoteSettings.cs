namespace ElvoTor.DataModel.SubModel.Configuration
{
    /// <summary>
    /// Remote settings: the controller heartbeat time and the offline revalidation of keys.
    /// </summary>
    public class ConfigurationRemoteSettings
    {
        public int HeartbeatTime { get; set; }

        public bool EnableOfflineSettings { get; set; }

        public int OfflineRevalidationsPerKey { get; set; }

        public int OfflineRevalidationPeriod { get; set; }
    }
}
