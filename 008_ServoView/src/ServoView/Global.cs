namespace ServoView
{
    /// <summary>
    /// Program-wide values; SoftVersion is set by the program's start (App.OnStartup).
    /// </summary>
    public static class Global
    {
        public static string SoftVersion { get; set; } = string.Empty;
    }
}
