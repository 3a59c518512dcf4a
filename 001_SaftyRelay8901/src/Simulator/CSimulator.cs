using System.Windows;

namespace SaftyRelay8901.Simulator
{
    /// <summary>
    /// 仿真器
    /// </summary>
    public class CSimulator
    {
    }

    /// <summary>
    /// 仿真工具栏窗口；关闭即结束仿真
    /// </summary>
    public class SimulatorBar : Window
    {
        public delegate void Event_Handler();

        public event Event_Handler Event_OnEndSimulator;

        public SimulatorBar()
        {
            Title = "Simulator";
            Width = 240;
            Height = 80;
            Closed += (sender, e) => Event_OnEndSimulator?.Invoke();
        }
    }
}
