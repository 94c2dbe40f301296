using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Xml.Serialization;

namespace Servo.BaseTool.Tools
{
    /// <summary>
    /// A newer version on the update server: its number, what changed and the installer to get.
    /// </summary>
    [XmlRoot("update")]
    public class DownloadModel
    {
        public string version { get; set; }

        public string desc { get; set; }

        /// <summary>
        /// Installer file name (relative to the server address) or full address.
        /// </summary>
        public string file { get; set; }
    }

    /// <summary>
    /// Update check against the server named by [Update] url of the setup ini, which serves
    /// version.xml (a DownloadModel) and the installer.
    /// </summary>
    public static class AutoUpdate
    {
        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        private static string _downloaded;

        public static string LastError { get; private set; } = string.Empty;

        private static string ServerUrl => InIHelper.ReadString("Update", "url", "http://127.0.0.1:8080/update/", ConstValue.SetupIniFile).TrimEnd('/') + "/";

        /// <summary>
        /// The server's version when it is newer than the installed one, otherwise null.
        /// </summary>
        public static DownloadModel CheckMain()
        {
            LastError = string.Empty;
            try
            {
                using var stream = Client.GetStreamAsync(ServerUrl + "version.xml").GetAwaiter().GetResult();
                var model = (DownloadModel)new XmlSerializer(typeof(DownloadModel)).Deserialize(stream);
                var current = InIHelper.ReadString("AboutForm", "ver", "1.0.0.0", ConstValue.SetupIniFile);
                if (model != null && Version.TryParse(model.version, out var remote)
                    && (!Version.TryParse(current, out var local) || remote > local))
                {
                    return model;
                }
            }
            catch (Exception ex)
            {
                LastError = ex.Message;
                LogHelper.Error(ex);
            }
            return null;
        }

        /// <summary>
        /// Downloads the installer into the temp folder; LastError tells a failure.
        /// </summary>
        public static void DownloadMain(DownloadModel model)
        {
            LastError = string.Empty;
            try
            {
                var address = model.file.Contains("://") ? model.file : ServerUrl + model.file;
                var target = Path.Combine(Path.GetTempPath(), Path.GetFileName(new Uri(address).LocalPath));
                var bytes = Client.GetByteArrayAsync(address).GetAwaiter().GetResult();
                File.WriteAllBytes(target, bytes);
                _downloaded = target;
            }
            catch (Exception ex)
            {
                LastError = ex.Message;
                LogHelper.Error(ex);
            }
        }

        /// <summary>
        /// Starts the downloaded installer and ends this program.
        /// </summary>
        public static void StartConsole()
        {
            if (string.IsNullOrEmpty(_downloaded) || !File.Exists(_downloaded))
                return;
            Process.Start(new ProcessStartInfo(_downloaded) { UseShellExecute = true });
            System.Windows.Application.Current?.Shutdown();
        }
    }
}
