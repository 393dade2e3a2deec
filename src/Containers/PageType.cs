namespace CynoTo.Containers
{
    /// <summary>
    /// The main window's pages, for MainWindow.LoadFromJsonFile.
    /// </summary>
    public enum PageType
    {
        Overview,
        Software,
        Tracking
    }
}
