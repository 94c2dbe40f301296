using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using Login;
using UninstallHelper;

namespace Servo.BaseTool.Tools
{
    /// <summary>
    /// A newer version on the update server: its number, what changed and its package.
    /// </summary>
    public class DownloadModel
    {
        public string version { get; set; }

        public string desc { get; set; }

        /// <summary>
        /// Package folder name (DateValue); the server holds the package as file + ".zip".
        /// </summary>
        public string file { get; set; }
    }

    /// <summary>
    /// Update check against the server named by [General] updateurl of the setup ini, which serves
    /// ServoVer/Version.xml (SoftWareVersion) and the packages it lists. The download lands in the
    /// install folder beside setup.ini: ServoVer/Version.xml and the package folder DateValue.
    /// </summary>
    public static class AutoUpdate
    {
        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        private static string _downloaded;

        public static string LastError { get; private set; } = string.Empty;

        public static string ServerUrl => InIHelper.ReadString("General", "updateurl", "http://127.0.0.1:8088/", ConstValue.SetupIniFile).TrimEnd('/') + "/";

        private static string InstallDir => Path.GetDirectoryName(ConstValue.SetupIniFile);

        /// <summary>
        /// The newest version the server lists when it is newer than the installed one, otherwise null.
        /// </summary>
        public static DownloadModel CheckMain()
        {
            LastError = string.Empty;
            try
            {
                var bytes = Client.GetByteArrayAsync(ServerUrl + "ServoVer/Version.xml").GetAwaiter().GetResult();
                object versions = new SoftWareVersion();
                XMLFile.Read(ref versions, new StreamReader(new MemoryStream(bytes)));
                Version.TryParse(InIHelper.ReadString("AboutForm", "ver", "1.0.0.0", ConstValue.SetupIniFile), out var newest);
                SetUpVersion found = null;
                foreach (var item in ((SoftWareVersion)versions).setupVersion)
                {
                    if (Version.TryParse(item.Version, out var v) && (newest == null || v > newest))
                    {
                        newest = v;
                        found = item;
                    }
                }
                if (found != null)
                {
                    return new DownloadModel
                    {
                        version = found.Version,
                        desc = LanguageManager.Instance.IsEn ? found.UpdateMessage_en : found.UpdateMessage,
                        file = found.DateValue
                    };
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
        /// Stores the server's ServoVer/Version.xml and unpacks the package into its folder; LastError tells a failure.
        /// </summary>
        public static void DownloadMain(DownloadModel model)
        {
            LastError = string.Empty;
            try
            {
                var versionFile = Path.Combine(InstallDir, "ServoVer", "Version.xml");
                Directory.CreateDirectory(Path.GetDirectoryName(versionFile));
                File.WriteAllBytes(versionFile, Client.GetByteArrayAsync(ServerUrl + "ServoVer/Version.xml").GetAwaiter().GetResult());
                var zip = Client.GetByteArrayAsync(ServerUrl + model.file + ".zip").GetAwaiter().GetResult();
                var target = Path.Combine(InstallDir, model.file);
                using (var archive = new ZipArchive(new MemoryStream(zip)))
                {
                    archive.ExtractToDirectory(target, true);
                }
                _downloaded = target;
            }
            catch (Exception ex)
            {
                LastError = ex.Message;
                LogHelper.Error(ex);
            }
        }

        /// <summary>
        /// Starts the program of the downloaded package and ends this one.
        /// </summary>
        public static void StartConsole()
        {
            var exe = string.IsNullOrEmpty(_downloaded) ? null : Path.Combine(_downloaded, Path.GetFileName(Environment.ProcessPath));
            if (exe == null || !File.Exists(exe))
                return;
            Process.Start(new ProcessStartInfo(exe) { UseShellExecute = true, WorkingDirectory = _downloaded });
            System.Windows.Application.Current?.Shutdown();
        }
    }
}
