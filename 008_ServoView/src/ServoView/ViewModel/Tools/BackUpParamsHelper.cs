/*
 * Restores a set of servo parameter values when disposed, for a using block around code that
 * changes them for a while. On Dispose, the values given to the constructor are written back one
 * by one if the current project is running. Otherwise they are only logged as a warning, and
 * nothing is logged when there are none.
 */
using Servo.BaseTool;
using Servo.Project.Utility;
using System;
using System.Linq;

namespace ServoView.ViewModel.Tools
{
    /// <summary>
    /// 备份并恢复参数
    /// </summary>
    internal class BackUpParamsHelper : IDisposable
    {

        private ServoParaVal[] SavedParas { get; set; }
        public BackUpParamsHelper(params ServoParaVal[] paras)
        {
            SavedParas = paras;
        }

        public void Dispose()
        {
            if (ProjectManager.Instance.CurrentProject?.IsRunning ?? false)
            {
                foreach (var para in SavedParas)
                {
                    ProjectManager.Instance.CurrentProject.WriteSingle(para, true);
                }
            }
            else if (SavedParas?.Length > 0)
            {
                LogHelper.Warn("Params backup failed, reason: offline" + string.Join(",", SavedParas.ToList()));
            }
        }
    }
}
