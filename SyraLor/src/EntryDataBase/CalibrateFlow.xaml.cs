/*
 * Builds a chain of step boxes inside FlowPanel and reveals it a part at a time. NewFlow appends
 * each step collapsed and, from the second step on, a collapsed arrow border before it, so the
 * children alternate step, arrow, step, with step k at index 2k. SetShowCount reveals a leading
 * run of children, colors the last revealed one red and greys the others; the two-argument
 * overload reveals up to a given child index instead. ShowItemCount stores a count and applies it
 * through SetShowCount.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SyraLor.EntryDataBase
{
    /// <summary>
    /// CalibrateFlow.xaml 的交互逻辑
    /// </summary>
    public partial class CalibrateFlow : UserControl
    {
        /// <summary>
        /// Holds the raw value given to ShowItemCount, before SetShowCount adds its offset.
        /// </summary>
        int showItemCount;
        public CalibrateFlow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Every child added here is a Border holding a TextBlock, which the casts in SetShowCount
        /// rely on.
        /// </summary>
        public void NewFlow(string strFlow)
        {
            // The arrow goes in only when a step already exists, so the panel never starts or ends
            // with an arrow.
            if (FlowPanel.Children.Count != 0)
            {
                TextBlock tbArrow = new TextBlock();
                tbArrow.Style = this.FindResource("ArrowLabel") as Style;
                tbArrow.Visibility = Visibility.Collapsed;

                Border bdArrow = new Border();
                bdArrow.Child = tbArrow;
                bdArrow.Visibility = Visibility.Collapsed;
                this.FlowPanel.Children.Add(bdArrow);
            }


            TextBlock textBlock = new TextBlock();
            textBlock.Style = this.FindResource("StepLabel") as Style;
                textBlock.Text = strFlow;
                textBlock.Visibility = Visibility.Collapsed;
                textBlock.TextWrapping=TextWrapping.Wrap;

                Border bd = new Border();
                // TryFindResource yields null when the key is missing, leaving the border without
                // a background or border color instead of throwing.
                bd.Background = this.TryFindResource("DefaultColor16") as Brush;
                bd.BorderBrush = this.TryFindResource("DefaultColor18") as Brush;
                bd.BorderThickness = new Thickness(1);
                bd.MinWidth = 200;
                bd.MinHeight = 24;
                bd.Child = textBlock;
                bd.Visibility = Visibility.Collapsed;
                this.FlowPanel.Children.Add(bd);            
        }

        /// <summary>
        /// 显示流程条目数量
        /// </summary>
        public int ShowItemCount
        {
            get { return showItemCount; }
            set
            {
                showItemCount = value;                
                SetShowCount(showItemCount);                 
            }
        }

        /// <summary>
        /// 设置显示数量
        /// </summary>
        /// <param name="count"></param>
        public void SetShowCount(int count)
        {
            // Zero shows just children 0 and 1, the first step and the arrow after it, and
            // collapses the rest without touching any colors.
            if (count == 0)
            {
                for (int i = 0; i < FlowPanel.Children.Count; i++)
                {
                    Border bd = FlowPanel.Children[i] as Border;
                    if (bd != null)
                    {
                        TextBlock tb = (TextBlock)bd.Child;
                        if(i <= 1)
                        {
                            bd.Visibility = Visibility.Visible;
                            tb.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            bd.Visibility = Visibility.Collapsed;
                            tb.Visibility = Visibility.Collapsed;
                        }                        
                    }
                }
            }
            else if (count > 0 && (count <= FlowPanel.Children.Count))
            {
                // Adding 3 turns the count into the number of children to show: count 1 shows
                // indices 0 to 3 and ends on an arrow, count 2 shows 0 to 4 and ends on the third
                // step. A negative count or one above the child count changes nothing.
                count = count + 3;
                for (int i = 0; i < count; i++)
                {
                    if (i < FlowPanel.Children.Count)
                    {
                        Border bd = FlowPanel.Children[i] as Border;
                        if (bd != null)
                        {
                            TextBlock tb = (TextBlock)bd.Child;
                            // The last revealed child turns red unless it is the panel's final
                            // child; with three steps (five children) and count 2 the limit is 5,
                            // index 4 is the final child, so it is greyed instead.
                            if (i == (count-1)&&(i!=FlowPanel.Children.Count-1))
                            {
                                tb.Foreground = new SolidColorBrush(Colors.Red);
                            }
                            else if ( (i != 0)&&tb.Tag == null)
                            {
                                // Index 0 and any TextBlock with a Tag keep their foreground; the
                                // ones created by NewFlow have no Tag, so arrows are greyed too.
                                tb.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#898989"));
                            }

                            bd.Visibility = Visibility.Visible;
                            tb.Visibility = Visibility.Visible;
                        }
                    }
                }

                // Starts at the adjusted limit, so everything past the revealed run is collapsed.
                for (int i = count; i < FlowPanel.Children.Count; i++)
                {
                    Border bd = FlowPanel.Children[i] as Border;
                    if (bd != null)
                    {
                        bd.Visibility = Visibility.Collapsed;
                        TextBlock tb = (TextBlock)bd.Child;
                        tb.Visibility = Visibility.Collapsed;
                    }
                }
            }

        }

        /// <summary>
        /// startindex counts children, arrows included, so the step k is at startindex 2k.
        /// </summary>
        public void SetShowCount(int count,int startindex)
        {
            // Only a count of zero does anything: children before startindex are shown unchanged,
            // the one at startindex is shown red and the rest are collapsed; any other count
            // leaves the panel as it is.
            if (count == 0)
            {
                for (int i = 0; i < FlowPanel.Children.Count; i++)
                {
                    Border bd = FlowPanel.Children[i] as Border;
                    if (bd != null)
                    {
                        TextBlock tb = (TextBlock)bd.Child;
                        if (i < startindex)
                        {  
                            bd.Visibility = Visibility.Visible;
                            tb.Visibility = Visibility.Visible;
                        }
                        else if (i == startindex)
                        {
                            bd.Visibility = Visibility.Visible;
                            tb.Visibility = Visibility.Visible;
                            tb.Foreground = new SolidColorBrush(Colors.Red);
                        }
                        else
                        {                            
                            bd.Visibility = Visibility.Collapsed;
                            tb.Visibility = Visibility.Collapsed;
                        }
                    }                
                }          
            }            
        }
          
    }
}
