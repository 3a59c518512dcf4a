/*
 * Runs a logic simulation of the module collection on the UI dispatcher. Start orders the
 * non-comment modules by their computation index, puts each into simulate state, sets input ports
 * and sensors low and hooks their clicks to toggle them. It then runs one cycle at once and one
 * every PERIOD_MS on the timer. Each cycle calls every module's Function in that order and writes
 * pin values into the pins' text blocks. Stop undoes what Start set up. SimulatorBar is a separate
 * topmost window whose closing raises Event_OnEndSimulator.
 */
using SaftyRelay8901.Database;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace SaftyRelay8901.Simulator
{
    /// <summary>
    /// 仿真器：定时按计算顺序（m_IndexCalculate）运行各模块的 Function，值经连线传到输入管脚并显示在管脚上；
    /// 点击输入端口或传感器切换其输出
    /// </summary>
    public class CSimulator
    {
        /// <summary> 运算周期（毫秒） </summary>
        public const int PERIOD_MS = 10;

        private readonly CModCollection m_cModCollection;
        private readonly DispatcherTimer m_Timer;
        /// <summary>
        /// Modules in computation order; filled by Start and emptied by Stop, so Calculate does
        /// nothing outside a run.
        /// </summary>
        private List<CModuleBase> m_listCalculate = new List<CModuleBase>();

        public CSimulator(CModCollection cModCollection)
        {
            m_cModCollection = cModCollection;
            m_Timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(PERIOD_MS) };
            // Environment.TickCount is milliseconds since system start, so each cycle gets the
            // current time in the same unit Function expects.
            m_Timer.Tick += (sender, e) => Calculate(Environment.TickCount);
        }

        /// <summary>
        /// 开始：各模块进入仿真状态，输入端口与传感器的输出为低
        /// </summary>
        public void Start()
        {
            // Indices are refreshed first so the ordering below matches the current wiring.
            m_cModCollection.RefreshIndexCalculate();
            // Comment modules take no part in computation and are left out of the cycle.
            m_listCalculate = m_cModCollection.m_listModule.Where(m => !(m is CModuleBase_Comment)).OrderBy(m => m.m_IndexCalculate).ToList();
            foreach (CModuleBase cMod in m_listCalculate)
            {
                cMod.StatusSimulateEnter();
                if (IsInput(cMod))
                {
                    // Only the first output is driven; IsInput guarantees it exists.
                    cMod.m_ListOutput[0].SetValue(CModuleBase.cValueLow);
                    cMod.PreviewMouseLeftButtonDown += Input_PreviewMouseLeftButtonDown;
                }
            }
            // One cycle runs immediately so the pins show values before the first tick.
            Calculate(Environment.TickCount);
            m_Timer.Start();
        }

        /// <summary>
        /// 结束：各模块回到编辑状态
        /// </summary>
        public void Stop()
        {
            // The timer stops first so no tick runs while modules leave simulate state.
            m_Timer.Stop();
            foreach (CModuleBase cMod in m_listCalculate)
            {
                cMod.PreviewMouseLeftButtonDown -= Input_PreviewMouseLeftButtonDown;
                cMod.StatusSimulateExit();
            }
            // After this, a stray Calculate call iterates an empty list.
            m_listCalculate.Clear();
        }

        /// <summary>
        /// 一个周期：time_ms 为毫秒计的时刻
        /// </summary>
        public void Calculate(int time_ms)
        {
            foreach (CModuleBase cMod in m_listCalculate)
            {
                cMod.Function(time_ms);
                // Because modules run in computation order, an upstream output has already been
                // updated this cycle; an input pin shows the value of the output it is connected
                // to, or its own value when unconnected.
                foreach (CModuleBase.CSubInPin cPin in cMod.m_ListInput)
                    ShowValue(cPin, cPin.m_cPinConnected?.GetValue() ?? cPin.GetValue());
                foreach (CModuleBase.CSubOutPin cPin in cMod.m_ListOutput)
                    ShowValue(cPin, cPin.GetValue());
            }
        }

        private static void ShowValue(CModuleBase.CSubPin cPin, CModuleBase.CValue cValue)
        {
            // Pins without a value text block are skipped; a null value shows as empty text.
            if (cPin.tb_ValueText != null)
                cPin.tb_ValueText.Text = cValue?.ValueText;
        }

        /// <summary>
        /// 输入端口与传感器：输出由用户切换
        /// </summary>
        private static bool IsInput(CModuleBase cMod)
        {
            // Requiring at least one output keeps m_ListOutput[0] in the click handler valid.
            return (cMod is CModuleInputPort || cMod.IsSensor()) && cMod.m_ListOutput.Count > 0;
        }

        private void Input_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            CModuleBase.CSubOutPin cPin = ((CModuleBase)sender).m_ListOutput[0];
            // Toggle: high becomes low, and any other value, including low, becomes high.
            cPin.SetValue(cPin.GetValue() == CModuleBase.cValueHigh ? CModuleBase.cValueLow : CModuleBase.cValueHigh);
            // Marking the preview event handled stops the click from reaching the normal
            // mouse-down handlers, so clicking does not start editing actions.
            e.Handled = true;
        }
    }

    /// <summary>
    /// 仿真工具栏窗口：显示仿真时间；停止或关闭即结束仿真
    /// </summary>
    public class SimulatorBar : Window
    {
        public delegate void Event_Handler();

        public event Event_Handler Event_OnEndSimulator;

        /// <summary>
        /// Taken when the bar is created; elapsed time is measured from here.
        /// </summary>
        private readonly DateTime m_TimeStart = DateTime.Now;
        private readonly TextBlock m_Runtime = new TextBlock { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(8, 0, 8, 0) };
        private readonly DispatcherTimer m_Timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };

        public SimulatorBar()
        {
            Title = "Simulator";
            Width = 380;
            Height = 80;
            ResizeMode = ResizeMode.NoResize;
            Topmost = true;
            Button btnStop = new Button { Content = "Stop", Padding = new Thickness(12, 2, 12, 2), Margin = new Thickness(4) };
            // Stop only closes the window; the Closed handler ends the simulation, so Stop and the
            // window's own close button behave the same.
            btnStop.Click += (sender, e) => Close();
            StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(btnStop);
            panel.Children.Add(m_Runtime);
            Content = panel;
            m_Timer.Tick += (sender, e) => ShowRuntime();
            ShowRuntime();
            m_Timer.Start();
            // Stops the clock, then notifies the owner that simulation has ended.
            Closed += (sender, e) =>
            {
                m_Timer.Stop();
                Event_OnEndSimulator?.Invoke();
            };
        }

        private void ShowRuntime()
        {
            // The hh format shows only the hours part of the span, days dropped; e.g. 1 h 2 min 5
            // s shows as 01:02:05.
            m_Runtime.Text = "Click an input or sensor to switch it.  " + (DateTime.Now - m_TimeStart).ToString(@"hh\:mm\:ss");
        }
    }
}
