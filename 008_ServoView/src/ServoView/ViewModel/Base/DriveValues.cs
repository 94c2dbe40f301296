using System;
using System.Collections.Generic;
using Servo.BaseTool;
using Servo.Project.Utility;

namespace ServoView.ViewModel.Base
{
    /// <summary>
    /// The pages' parameter lists show the drive's values when it is online.
    /// </summary>
    internal static class DriveValues
    {
        /// <summary>
        /// Reads the list's values from the drive when it is online; a failed read is logged and
        /// the library values stay.
        /// </summary>
        public static void ReadIfOnline(global::Servo.Project.Project project, List<RealParaItem> list)
        {
            if (!project.IsRunning || list.Count == 0)
                return;
            try
            {
                project.ReadParams(ref list);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }
    }
}
