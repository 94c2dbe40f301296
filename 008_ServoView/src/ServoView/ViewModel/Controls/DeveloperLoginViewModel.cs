/*
 * Grants an access level from a typed password and then rebuilds the left menu, and ExitMode
 * returns the level to Normal and rebuilds the menu the same way. The level lives on the shared
 * ProjectManager instance, so other code reading it sees the change.
 */
using System;
using CustomView;
using Servo.BaseTool;
using Servo.BaseTool.Enum;
using Servo.ViewModel;

namespace ServoView.ViewModel.Controls
{
    class DeveloperLoginViewModel : BaseViewModel
    {
        public bool CheckPwd(string passWord)
        {
            // Null and empty input stop here with a localized prompt, leaving the current level
            // and the menu untouched.
            if (string.IsNullOrEmpty(passWord))
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("请输入密码"));
                return false;
            }
            // The four constants are compared in this order, and the first match wins; any other
            // input shows a localized error and returns false without changing the level.
            if (ConstValue.DeveloperPwd.Equals(passWord))
            {
                ProjectManager.Instance.AuthorityLevel = AuthorityType.Developer;
            }
            else if (ConstValue.GantryPwd.Equals(passWord))
            {
                ProjectManager.Instance.AuthorityLevel = AuthorityType.Gantry;
            }
            else if (ConstValue.ParamPassword.Equals(passWord))
            {
                ProjectManager.Instance.AuthorityLevel = AuthorityType.Param;
            }
            else if (ConstValue.SuperPwd.Equals(passWord))
            {
                ProjectManager.Instance.AuthorityLevel = AuthorityType.SuperUser;
            }
            else
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("输入密码错误"));
                return false;
            }
            // This runs only after a level was set, so the menu reflects the new level before true
            // is returned.
            ViewHelper.LeftMenu.RefreshMenus();
            return true;
        }

        //退出开发者模式
        public void ExitMode()
        {
            ProjectManager.Instance.AuthorityLevel = AuthorityType.Normal;
            ViewHelper.LeftMenu.RefreshMenus();
        }
    }
}
