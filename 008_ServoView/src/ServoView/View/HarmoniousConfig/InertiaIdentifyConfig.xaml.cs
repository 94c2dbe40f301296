/*
 * A version of AutoInertiaIdentifyConfig that sets its Group and SubTitle names. It passes each
 * lifecycle hook to an InertiaIdentifyViewModel taken from DataContext. If DataContext is null or
 * holds another type, every hook does nothing. InitEvents calls InitData, and both DisposeEvents
 * and DisposeDatas end in DisposeData.
 */
using Servo.ViewModel.HarmoniousConfig;


namespace ServoView.View.HarmoniousConfig
{
    /// <summary>
    /// InertiaIdentifyConfig.xaml 的交互逻辑
    /// </summary>
    public class InertiaIdentifyConfig : AutoInertiaIdentifyConfig
    {
        #region 构造方法
        /// <summary>
        /// 构造函数
        /// </summary>
        public InertiaIdentifyConfig() : base()
        {
            // Group and SubTitle share the same literal.
            this.Group = "InertiaIdentifyConfig";
            this.SubTitle = "InertiaIdentifyConfig";
        }
        #endregion



        #region 注册事件
        /// <summary>
        /// 注册事件
        /// </summary>
        public override void InitEvents()
        {
            if (this.DataContext != null)
            {
                // The as cast yields null for any other view model type, and ?. then skips the
                // call. The null check above only saves the cast.
                InertiaIdentifyViewModel viewModel = this.DataContext as InertiaIdentifyViewModel;
                viewModel?.InitData();
            }
        }
        #endregion



        #region 注销事件
        /// <summary>
        /// 注销事件
        /// </summary>
        public override void DisposeEvents()
        {
            if (this.DataContext != null)
            {
                InertiaIdentifyViewModel viewModel = this.DataContext as InertiaIdentifyViewModel;
                viewModel?.DisposeData();
            }
        }
        #endregion


        #region 注销资源
        /// <summary>
        /// 注销资源
        /// </summary>
        public override void DisposeDatas()
        {
            this.DisposeEvents();
        }
        #endregion



        #region 初始化资源
        /// <summary>
        /// 初始化资源
        /// </summary>
        public override void initDatas()
        {
            if (this.DataContext != null)
            {
                InertiaIdentifyViewModel viewModel = this.DataContext as InertiaIdentifyViewModel;
                viewModel?.DisposeData();
            }
        }
        #endregion
    }
}
