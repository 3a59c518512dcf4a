/*
 * Gives sensor modules their wiring behaviour; sensors only drive outputs. DeleteRelationship
 * disconnects every output pin but remembers its connections, and RecoverRelationship replays
 * those remembered connections. Each returns the distinct downstream modules it touched and resets
 * their values. The two calls share each output pin's m_ListPinSaved, so RecoverRelationship
 * restores whatever the most recent DeleteRelationship saved. Sensors create output pins only, the
 * output value is written directly through SetInputPortParam, and OnUndoRedoCompleted lets
 * listeners react after an undo or redo.
 */
using System.Collections.Generic;
using System.Linq;

namespace SaftyRelay8901.Database
{
    public partial class CModuleBase_Sensor : CModuleBase
    {
        private bool first;
        public delegate void EventAfter_Handler();
        public event CModuleBase_Sensor.EventAfter_Handler EventAfter_UndoRedoCompleted;
        /// <summary>
        /// 传感器删除自己的关系，并返回原本的关系
        /// </summary>
        /// <returns></returns>
        public override List<CModuleBase> DeleteRelationship()
        {
            List<CModuleBase> listModuleInteractive = new List<CModuleBase>();
            foreach (var outport in this.m_ListOutput)
            {
                // Snapshot into a new list so the saved connections survive the Clear below;
                // RecoverRelationship replays this list.
                outport.m_ListPinSaved = outport.m_ListPinConnected.ToList();
                foreach (var inport in outport.m_ListPinSaved)
                {
                    // A module wired to several of this sensor's pins is listed once, e.g. two
                    // pins into one module give one entry.
                    if (!listModuleInteractive.Contains(inport.m_Parent))
                        listModuleInteractive.Add(inport.m_Parent);
                    inport.RemoveInput();
                    inport.m_Parent.ValueInit();
                }
                outport.m_ListPinConnected.Clear();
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
            foreach (var outport in this.m_ListOutput)
            {
                foreach (var inport in outport.m_ListPinSaved)
                {
                    // Both directions are rebuilt: the output learns its input and the input
                    // learns its source.
                    outport.AddOutput(inport);
                    inport.AddInput(outport);
                    if (!listModuleInteractive.Contains(inport.m_Parent))
                        listModuleInteractive.Add(inport.m_Parent);
                    inport.m_Parent.ValueInit();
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
            base.GetPosition(ref x, ref y);
        }
        public override void SetPosition(double x, double y)
        {
            base.SetPosition(x, y);
        }

        public void OnUndoRedoCompleted()
        {
            if (this.EventAfter_UndoRedoCompleted != null)
                this.EventAfter_UndoRedoCompleted();
        }

        /// <summary>
        /// Sensors have no input pins, so null is returned for any index.
        /// </summary>
        public override CSubInPin NewSubInPin(int index)
        {
            return null;
        }
        public override CSubOutPin NewSubOutPin(int index)
        {

            return new CSubOutPin_Sensor() { m_Parent = this, m_index = index };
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
            // Writes straight into output pin 0, so at least one output pin must already exist.
            this.m_ListOutput[0].m_Value = cValue;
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
