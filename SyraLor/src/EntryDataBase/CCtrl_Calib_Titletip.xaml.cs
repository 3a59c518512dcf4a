/*
 * Builds a titled group box for calibration controls. The title text and one brush are pushed
 * straight into the controls, and AddControl stacks child controls inside.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using LocalTool.BaseINotify;

namespace SyraLor.EntryDataBase
{
    public partial class CCtrl_Calib_Titletip : UserControl
    {
        private string _strLableTitle;
        public string m_strLableTitle {
            get => _strLableTitle;
            set
            {
                _strLableTitle = value;
                lableTitletip.Text = _strLableTitle;
            }
        }

        private SolidColorBrush _groupbxBrush;
        public SolidColorBrush m_groupbxBrush {
            get => _groupbxBrush;
            set {
                _groupbxBrush = value;
                // One brush drives both the border and the title text, so the two always share a
                // colour.
                groupbxTitletip.BorderBrush = _groupbxBrush;
                lableTitletip.Foreground = _groupbxBrush;
            }
        }

        //UI控件的集合接口
        public void AddControl(CBaseControl ctrl)
        {
            Content_StackPanel.Children.Add(ctrl);
        }

        public CCtrl_Calib_Titletip()
        {
            InitializeComponent();
        }
    }
}
