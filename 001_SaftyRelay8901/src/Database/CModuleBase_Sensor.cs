using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;

namespace SaftyRelay8901.Database
{
    public partial class CModuleBase_Sensor : CModuleBase
    {
        private bool first;
        public event CModuleBase_Sensor.EventAfter_Handler EventAfter_UndoRedoCompleted;
        /// <summary>
        /// 传感器删除自己的关系，并返回原本的关系
        /// </summary>
        /// <returns></returns>
        public override List<CModuleBase> DeleteRelationship()
        {
            List<CModuleBase> listModuleInteractive = new List<CModuleBase>();
            foreach (var outport in this.m_listOutPin)
            {
                foreach (var outlink in outport.listLink)
                {
                    if (!listModuleInteractive.Contains(outlink.destPin.module))
                        listModuleInteractive.Add(outlink.destPin.module);
                    foreach (var inport in outlink.destPin.module.m_listInPin)
                    {
                        foreach (var link in inport.listLink.ToList())
                        {
                            inport.listLink.Remove(link);
                        }
                    }
                    outlink.destPin.module.ValueInit();
                }
                outport.listLink.Clear();
            }
            this.ValueInit();
            return listModuleInteractive;
        }
        /// <summary>
        /// 传感器恢复自己的关系，并返回原本的关系
        /// </summary>
        /// <returns></returns>
        public override List<CModuleBase> RecoverRelationship()
        {
            List<CModuleBase> listModuleInteractive = new List<CModuleBase>();
            foreach (var outport in this.m_listOutPin)
            {
                foreach (var outlink in outport.listSaveLink)
                {
                    outport.listLink.Add(outlink);
                    if (!listModuleInteractive.Contains(outlink.destPin.module))
                        listModuleInteractive.Add(outlink.destPin.module);
                    foreach (var inport in outlink.destPin.module.m_listInPin)
                    {
                        foreach (var link in inport.listSaveLink)
                        {
                            inport.listLink.Add(link);
                        }
                    }
                    outlink.destPin.module.ValueInit();
                }
            }
            this.ValueInit();
            return listModuleInteractive;
        }
        public override void Function(int time_ms)
        {
        }
        public override void ValueInit()
        {
        }
        public override void GetPosition(ref double x, ref double y)
        {
        }
        public override void SetPosition(double x, double y)
        {
        }

        public void OnUndoRedoCompleted()
        {
            if (this.EventAfter_UndoRedoCompleted != null)
                this.EventAfter_UndoRedoCompleted();
        }

        public override CSubInPin NewSubInPin(int index)
        {
            return null;
        }
        public override CSubOutPin NewSubOutPin(int index)
        {

            return new CSubOutPin_Sensor();
        }
        public override void SelfCheck(ref List<CCheckRes> listCheckRes)
        {

        }
        /// <summary>
        /// 传感器输入管脚值的初始化
        /// 有可能要给传感器赋参数（那么她就是个根据参数变化的module，那么就会被重写）
        /// </summary>
        public void SetInputPortParam(CValue cValue)
        {
            this.m_listOutPin[0].Value = cValue;
        }
        /// <summary>
        /// 传感器输出管脚信息
        /// </summary>
        public class CSubOutPin_Sensor : CSubOutPin
        {
        }
        public class CSubInPin_Sensor : CSubInPin
        {
        }
    }
}
