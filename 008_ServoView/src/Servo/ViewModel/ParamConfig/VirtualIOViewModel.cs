/*
 * Holds two lists of virtual IO parameters read from the current project, P3-00 to P3-04 and P3-23
 * to P3-27, and refills them on each ParamsLoaded event or a call to Init. While InitParams is in
 * effect, every ParamsModified event writes back those listed parameters whose serial numbers the
 * event names. DisposeParams or DisposeData ends that.
 */
using CommunityToolkit.Mvvm.Messaging;

using Servo.BaseTool;
using Servo.BaseTool.Events;
using Servo.Project.Utility;

using ServoView;
using ServoView.ViewModel.Base;
using System.Collections.ObjectModel;

namespace Servo.ViewModel.ParamConfig;

/// <summary>
/// 虚拟IO模型
/// </summary>
public class VirtualIOViewModel : BaseViewModel
{
    public VirtualIOViewModel()
    {
        // Refilling runs through the application dispatcher so the collections change on the UI
        // thread; with no current application nothing happens.
        ServoEvents.ParamsLoaded += (s, e) =>
        System.Windows.Application.Current?.Dispatcher.Invoke(() =>
        {
            InitData();
        });
    }

    /// <summary>
    /// 参数
    /// </summary>
    public ObservableCollection<RealParaItem> ParametersSpeed { get; set; } = [];
    /// <summary>
    /// 端子号集合
    /// </summary>
    public ObservableCollection<RealParaItem> ParametersToqure { get; set; } = [];


    private void UpdateParams(object sender, ListEventArgs e)
    {
        if (e?.Values?.Count <= 0)
            return;
        // Each list is filtered and written separately, and a write is made only when that list
        // has matches.
        var toSends = ParametersSpeed.Where(x => e.Values.Contains(x.SerialNumber)).ToList();
        if (toSends.Count > 0)
            ProjectManager.Instance.CurrentProject.WriteParams(toSends);
        var toSends2 = ParametersToqure.Where(x => e.Values.Contains(x.SerialNumber)).ToList();
        if (toSends2.Count > 0)
            ProjectManager.Instance.CurrentProject.WriteParams(toSends2);
    }
    /// <summary>
    /// 激活参数（需自行控制频率与数量）
    /// </summary>
    public void InitParams()
    {
        // Each call adds another subscription, so calling it twice without a dispose writes twice
        // per event.
        ServoEvents.ParamsModified += UpdateParams;
    }
    public void DisposeParams()
    {
        ServoEvents.ParamsModified -= UpdateParams;

    }

    public void Init()
    {
        InitData();
    }

    private void InitData()
    {
        if (ProjectManager.Instance.CurrentProject == null) return;
        List<string> paraNames = new();
        for (int i = 0; i < 5; i++)
        {
            paraNames.Add($"P3-0{i}");
        }
        var para50s = ProjectManager.Instance.CurrentProject?.GetParamsByName(paraNames, dowithoutput: false);
        //端子转换参数
        paraNames.Clear();
        // The bound 12 + 16 is 28, so this adds P3-23 through P3-27.
        for (int i = 23; i < (12 + 16); i++)
        {
            paraNames.Add($"P3-{i}");
        }
        var doubles = ProjectManager.Instance.CurrentProject?.GetParamsByName(paraNames, dowithoutput: false);
        ParametersSpeed.Clear();
        ParametersToqure.Clear();
        para50s.ForEach(x => ParametersSpeed.Add(x));
        doubles.ForEach(x => ParametersToqure.Add(x));
        RaisePropertyChanged(nameof(ParametersSpeed));
        RaisePropertyChanged(nameof(ParametersToqure));
    }
    /// <summary>
    /// 释放参数（需自行控制频率与数量）
    /// </summary>
    public void DisposeData()
    {
        ServoEvents.ParamsModified -= UpdateParams;
    }
}
