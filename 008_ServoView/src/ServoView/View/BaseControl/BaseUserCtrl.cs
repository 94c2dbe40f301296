using System.Windows.Controls;

namespace ServoView.View
{
    /// <summary>
    /// Base of every page the docks host. Group picks the tab a page shows in (one page per
    /// Group) and defaults to the class name; SubTitle is the page's title, by default the
    /// resource text named after the class (the menu names pages the same way).
    /// </summary>
    public class BaseUserCtrl : UserControl
    {
        private string _subTitle;

        public BaseUserCtrl()
        {
            Group = GetType().Name;
        }

        public string Group { get; set; }

        public string SubTitle
        {
            get => _subTitle ?? Servo.Resources.Properties.Resources.ResourceManager.GetString(GetType().Name, Servo.Resources.Properties.Resources.Culture) ?? GetType().Name;
            set => _subTitle = value;
        }

        /// <summary>
        /// Comma-separated Groups that may not be open at the same time as this page.
        /// </summary>
        public string ConflictItem { get; set; }

        public bool CanClose { get; set; } = true;

        public bool CanFloat { get; set; } = true;

        /// <summary>
        /// Checked before the page is shown; false keeps it closed.
        /// </summary>
        public virtual bool CheckData()
        {
            return true;
        }

        /// <summary>
        /// Checked when the tab closes; true lets DisposeDatas run.
        /// </summary>
        public virtual bool ClosingCheckData()
        {
            return true;
        }

        public virtual void initDatas()
        {
        }

        public virtual void InitEvents()
        {
        }

        public virtual void DisposeEvents()
        {
        }

        public virtual void DisposeDatas()
        {
        }

        public virtual void ResetUI()
        {
        }
    }
}
