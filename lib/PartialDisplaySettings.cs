namespace MIRIVO.Cross.Sys
{
    /// <summary>
    /// The content of the background app's command to the PartialDisplay module.
    /// </summary>
    public class PartialDisplaySettings
    {
        public bool IsPartialDisplyOn { get; set; }
        /// <summary>
        /// Darkness of the overlay, as a percentage.
        /// </summary>
        public int DimmingOpacity { get; set; }
    }
}
