using Servo.Project.Utility;

namespace ServoView.ViewModel.OscillogramConfig
{
    /// <summary>
    /// Keeps the drive's sampling channels (P8-00～P8-03) while a page uses them for its own
    /// capture, and puts them back afterwards. Nothing happens while the drive is offline.
    /// </summary>
    public class HistoryConfig
    {
        private const int ChannelCount = 4;

        private List<ServoParaVal> _channels = new List<ServoParaVal>();

        public HistoryConfig()
        {
            InitHistoryConfig();
        }

        /// <summary>
        /// Forgets any saved values.
        /// </summary>
        public void InitHistoryConfig()
        {
            _channels = new List<ServoParaVal>();
            for (int i = 0; i < ChannelCount; i++)
            {
                _channels.Add(new ServoParaVal($"P8-{i:D2}", (short)0));
            }
        }

        /// <summary>
        /// Reads the channels the drive holds now.
        /// </summary>
        public void ReadHistoryConfig()
        {
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
            {
                return;
            }
            _channels = ProjectManager.Instance.CurrentProject.ReadParams(_channels);
        }

        /// <summary>
        /// Sets every channel to 0 (none).
        /// </summary>
        public void ClearChannel()
        {
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
            {
                return;
            }
            var empty = _channels.Select(x => new ServoParaVal(x.SerialNumber, (short)0)).ToList();
            ProjectManager.Instance.CurrentProject.WriteParams(empty, true);
        }

        /// <summary>
        /// Writes back the channels ReadHistoryConfig saved.
        /// </summary>
        public void RestoreHistoryConfig()
        {
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true || _channels.Count == 0)
            {
                return;
            }
            ProjectManager.Instance.CurrentProject.WriteParams(_channels, true);
        }
    }
}
