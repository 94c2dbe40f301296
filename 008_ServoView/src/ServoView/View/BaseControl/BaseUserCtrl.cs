using System.Windows.Controls;

namespace ServoView.View
{
    /// <summary>
    /// Base of every page the docks host. Group picks the tab a page shows in (one page per
    /// Group), SubTitle is the resource name of its title; both default to the class name.
    /// </summary>
    public class BaseUserCtrl : UserControl
    {
        public BaseUserCtrl()
        {
            Group = GetType().Name;
            SubTitle = GetType().Name;
        }

        public string Group { get; set; }

        public string SubTitle { get; set; }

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
