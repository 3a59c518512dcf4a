/*
 * A modal dialog built in code to edit a module's parameters. It lays out one grid row per
 * parameter (explanation, text box, unit) and a button row. For a CModuleFunctionBlockControl the
 * text boxes are handed to the module, so its range checks can write clamped values into them. OK
 * checks each value in order; the first failure shows a notice and keeps the dialog open. When
 * every value passes, OK writes them to the module and closes. Closing any other way makes the
 * module reapply its stored parameters.
 */
using SaftyRelay8901.Database;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace SaftyRelay8901.View
{
    /// <summary>
    /// 双击模块时编辑其参数：每个参数一行（说明、输入框、单位）；确定时逐个检查，
    /// 有超出范围的就提示并留在窗口中，全部合法才写回模块
    /// </summary>
    public class ParameterWindow : Window
    {
        private readonly CModuleBase m_cMod;
        /// <summary>
        /// One box per parameter, at the same index as m_ParameterLsit; OK relies on this.
        /// </summary>
        private readonly List<TextBox> m_listTextBox = new List<TextBox>();

        public ParameterWindow(CModuleBase cMod)
        {
            m_cMod = cMod;
            Title = cMod.m_DisplayName;
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            // The owner is the window that holds the module; without one the dialog centres on
            // screen.
            Owner = GetWindow(cMod);
            WindowStartupLocation = Owner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;

            Grid grid = new Grid { Margin = new Thickness(10) };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            // Comment modules get a larger, multi-line, wrapping box.
            bool bMultiLine = cMod is CModuleComment;
            for (int i = 0; i < cMod.m_ParameterLsit.Count; i++)
            {
                CModuleBase.Parameter cParameter = cMod.m_ParameterLsit[i];
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                TextBox textBox = new TextBox
                {
                    Text = cParameter.lastValue,
                    MinWidth = bMultiLine ? 240 : 120,
                    MinHeight = bMultiLine ? 80 : 0,
                    AcceptsReturn = bMultiLine,
                    TextWrapping = bMultiLine ? TextWrapping.Wrap : TextWrapping.NoWrap,
                    Margin = new Thickness(4),
                };
                AddToGrid(grid, new TextBlock { Text = cParameter.explain, Margin = new Thickness(4), VerticalAlignment = VerticalAlignment.Center }, i, 0);
                AddToGrid(grid, textBox, i, 1);
                AddToGrid(grid, new TextBlock { Text = cParameter.unit, Margin = new Thickness(4), VerticalAlignment = VerticalAlignment.Center }, i, 2);
                m_listTextBox.Add(textBox);
            }
            // 延时的检查会把超出的值改成边界值，写在这些输入框里
            if (cMod is CModuleFunctionBlockControl cFB)
            {
                // Cleared first so boxes from an earlier dialog are not kept.
                cFB.GetParamTextBox().Clear();
                cFB.GetParamTextBox().AddRange(m_listTextBox);
            }

            // IsDefault lets Enter press OK; IsCancel lets Esc close the modal dialog with
            // DialogResult false.
            Button btnOK = new Button { Content = "OK", IsDefault = true, MinWidth = 70, Margin = new Thickness(4) };
            Button btnCancel = new Button { Content = "Cancel", IsCancel = true, MinWidth = 70, Margin = new Thickness(4) };
            btnOK.Click += BtnOK_Click;
            StackPanel panelButton = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            panelButton.Children.Add(btnOK);
            panelButton.Children.Add(btnCancel);
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // The button row sits below the last parameter row, at index Count.
            AddToGrid(grid, panelButton, cMod.m_ParameterLsit.Count, 0);
            Grid.SetColumnSpan(panelButton, 3);
            Content = grid;
            // The first box gets focus on load, so the module is expected to have at least one
            // parameter.
            Loaded += (sender, e) => m_listTextBox[0].Focus();
        }

        private static void AddToGrid(Grid grid, UIElement element, int row, int column)
        {
            Grid.SetRow(element, row);
            Grid.SetColumn(element, column);
            grid.Children.Add(element);
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            List<CModuleBase.Parameter> listParameter = m_cMod.m_ParameterLsit;
            List<string> listValue = new List<string>();
            for (int i = 0; i < listParameter.Count; i++)
            {
                // strTrim starts as the raw text; a checker may replace it through ref with its
                // normalized value, and without a checker the raw text is used.
                string strTrim = m_listTextBox[i].Text;
                if (listParameter[i].FuncCheckIfLegal != null && !listParameter[i].FuncCheckIfLegal(m_listTextBox[i].Text, ref strTrim))
                {
                    // A text from the module's resources is used when found, otherwise the English
                    // fallback.
                    string strOutOfRange = m_cMod.TryFindResource("strValueOutOfRange") as string ?? "Value out of range";
                    new MessageWindow("notice", listParameter[i].explain + ": " + strOutOfRange, "OK") { Owner = this }.ShowDialog();
                    m_listTextBox[i].Focus();
                    m_listTextBox[i].SelectAll();
                    return;
                }
                listValue.Add(strTrim);
            }

            // The module's full string list is fetched and the first listValue.Count entries are
            // overwritten, so both lists must use the same parameter order.
            List<string> listStrParam = m_cMod.ParamTransToStringArray();
            for (int i = 0; i < listValue.Count; i++)
            {
                listParameter[i].lastValue = listValue[i];
                listStrParam[i] = listValue[i];
            }
            // The strings are parsed back into m_Param and then change listeners are notified with
            // it.
            m_cMod.ParamTransFromStringArray(listStrParam);
            m_cMod.Trigger_OnContenDataChanged(m_cMod.m_Param);
            // Setting DialogResult on a modal window closes it.
            DialogResult = true;
        }

        protected override void OnClosed(EventArgs e)
        {
            // 取消时：检查中改过的界面值回到模块原有的参数
            if (DialogResult != true)
                m_cMod.SetContentParam(m_cMod.m_Param);
            base.OnClosed(e);
        }
    }
}
