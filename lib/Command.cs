namespace MIRIVO.Bg.CommonLib
{
    /// <summary>
    /// Commands that the background app sends to a Sys module.
    /// </summary>
    public enum Command
    {
        FetchProcessData
    }
}
