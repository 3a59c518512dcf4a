using System.Collections.Generic;
using SaftyRelay8901.Database;

namespace SaftyRelay8901.WorkviewOperation
{
    using Point = System.Windows.Point;
    public class CLineOperation
    {
        private CModCollection m_cModCollection = null;
        public List<Point> lPoints = null;
        private CModuleLine line = null;

        private CModuleBase.CSubInPin m_cPinIn = new CModuleBase.CSubInPin();
        private CModuleBase.CSubOutPin m_cPinOut = new CModuleBase.CSubOutPin();

        public CLineOperation(CModCollection cModuleCollection)
        {
            m_cModCollection = cModuleCollection;
            lPoints = new List<Point>();
        }

        // 设置后连字符
        public void SetStartPin(CModuleBase.CSubPin cSubPin)
        {
            
        }

        // 设置前连字符
        public bool SetEndPin(CModuleBase.CSubPin cSubPin)
        {
            return true;
        }

        // 刷新所有线条
        public void RefreshAllLine()
        {
           
        }


        //新建线条(包括板卡引脚到Module引脚)
        public void CreateNewLine()
        {
           
        }

         //线条跟踪移动
        public void LineMoving(Point point)
        {
            if (line == null)
            {
                return;
            }

            m_cModCollection.EraseLineTmp(line);
         
        }

        public void LineMoving(CModuleBase cMod)
        {
           
        }

        //线条连接功能(复杂比较多)
        public bool LineConnecting(CModuleBase cMod)
        {
            return true;
        }

        public void Line_Delete()
        {
            
        }      //线条删除

        //判断是否有pin脚被点击
        public bool IfAnyPinSelected(ref CModuleBase.CSubPin cSubPin)
        {
            return true;
        }

         #region Events
        //添加线条创建的事件
        public event EventAfter_Connecting_Handler EventAfter_Connecting;
        public delegate void EventAfter_Connecting_Handler(CModuleBase CMod);
        #endregion
    }
}
