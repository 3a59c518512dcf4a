/*
 * Shared definitions for modules. These include enums for module kinds, parameter slots and
 * ranges, small data holders for the module list, and the part of CModuleBase that holds common
 * state. That part of CModuleBase carries the static logic levels used as pin values, per-instance
 * parameter slots indexed by EUIParamIndex, shortcuts to the first two input pins, and a collision
 * check for a dragged module. Enum order matters: EModuleTypeName is built from EModuleType in
 * order, and uParam is sized from the number of EUIParamIndex members, so adding a member changes
 * both.
 */
using SafConfigExInterface;
using System;
using System.Linq;
using System.Windows.Media;

namespace SaftyRelay8901.Database
{
    /// <summary>
    /// 模块类型；功能块从 eDelayOn 起连续排列（EModuleTypeName 以 x - eDelayOn 为下标）
    /// </summary>
    public enum EModuleType
    {
        /// <summary>
        /// Values run from 0 in declaration order, and EModuleTypeName is built in the same order,
        /// so each member's value is its index into that array.
        /// </summary>
        eDelayOn,
        eDelayOff,
        eAnd2,
        eAnd3,
        eOr2,
        eOr3,
        eNot,
        eXor2,
        eXnor2,
        eDoubleHand,
        eResetLogic_Rising,
        eResetLogic_Falling,
        eResetLogic_Automatic,
        eDoubleHand_YES,
        eResetLogic_Rising_YES,
        eResetLogic_Falling_YES,
        eResetLogic_Automatic_YES,
        eFunctionBlock,
        eComment,
    }

    public enum EPhaseType
    {
        eMain,
        eSub,
    }

    public enum EFunctionBlockControlType
    {
        eDelayOn,
        eDelayOff,
        eAnd2,
        eAnd3,
        eOr2,
        eOr3,
        eNot,
        eXor2,
        eXnor2,
        eDoubleHandLogic,
        eResetLogicRising,
        eResetLogicFalling,
        eAutomaticLogic,
    }

    public enum EUIParamIndex
    {
        /// <summary>
        /// Each member's value indexes uParam. There are eight members, so uParam has slots 0 to 7.
        /// </summary>
        eTitle,
        eTimeDelayON,
        eTimeDelayOFF,
        eBoundary1,
        eDoublehandDelay,
        eDoublehandOption,
        eEdmTime,
        eEdmCheckFail,
    }

    /// <summary>
    /// 延时参数的范围
    /// </summary>
    public enum EBoundaryInfo
    {
        /// <summary>
        /// The values are explicit, so casting a member to int gives the bound itself: 2 or 999.
        /// </summary>
        eDelayRangeMin = 2,
        eDelayRangeMax = 999,
    }

    public enum ECheckFunc
    {
        eFaultTime,
    }

    public enum ECategory
    {
        eFB,
    }

    public enum ECheckItem
    {
        eUnconnectedSubOutPin,
    }

    public enum eModItpl
    {
        Normal,
        OutputPort,
    }

    /// <summary>
    /// 功能块区的容量
    /// </summary>
    public static class CModuleFunctionBlocks
    {
        public const int FBsCount = 30;
    }

    /// <summary>
    /// 模块列表（传感器 / 功能块 / 其他）中的一项
    /// </summary>
    public class ModuleModel
    {
        public int CategoryCode { get; set; }
        public string Name { get; set; }
        public ImageSource Icon { get; set; }
    }

    /// <summary>
    /// 连线的贝塞尔曲线
    /// </summary>
    public class CBezier
    {
    }

    public partial class CModuleBase
    {
        /// <summary>
        /// Values start at 1, so a CMcuID left at 0 matches no member.
        /// </summary>
        public enum CMcuID
        {
            MCU1 = 1,
            MCU2 = 2,
            MCU_Once = 3,
        }

        /// <summary>
        /// 功能块的分类键值
        /// </summary>
        public class CFillKeyValue
        {
            public string sCategory;
            public string sModule;
            public string sFBKorName;
            public string sFBEngName;
        }

        public delegate void UIInit_BasicPhase_Handler(CFillKeyValue cKeyValue, CUIParam cUIParam);

        /// <summary>
        /// Each name is the member name without its leading "e". For example, eAnd2 becomes "And2"
        /// and eResetLogic_Rising_YES becomes "ResetLogic_Rising_YES".
        /// </summary>
        public static string[] EModuleTypeName = Array.ConvertAll(
            (EModuleType[])Enum.GetValues(typeof(EModuleType)), e => e.ToString().Substring(1));

        public static CValue cValueHigh = new CValue { type = CValue.eValueType.eBoolean, objValue = true };
        public static CValue cValueLow = new CValue { type = CValue.eValueType.eBoolean, objValue = false };
        /// <summary>
        /// cValueTrue is the same object as cValueHigh, not a separate value.
        /// </summary>
        public static CValue cValueTrue = cValueHigh;

        public EModuleType moduleType;
        public EPhaseType phaseType;
        public bool bModifiableConnectCount;
        public CFillKeyValue fillKeyValue = new CFillKeyValue();
        /// <summary>
        /// There is one CUIParam per EUIParamIndex member. ConvertAll fills each slot with a new
        /// object, so no slot is null and no two slots share an object.
        /// </summary>
        public CUIParam[] uParam = Array.ConvertAll(new CUIParam[Enum.GetValues(typeof(EUIParamIndex)).Length], p => new CUIParam());
        public UIInit_BasicPhase_Handler UIInit_BasicPhase;

        public CSubOutPin cSubOutPinY;
        public CSubOutPin cSubOutPinX;
        public CValue cValueLast;
        public CValue cValueResult;

        public eModItpl _mod_itpl;
        public CSubInPin _mod_conn01;
        public bool bIsOn;

        /// <summary>
        /// These read m_ListInput on every access, so they follow the current list. A module with
        /// fewer than one or two inputs must not use them.
        /// </summary>
        public CSubInPin cSubInPin0 => m_ListInput[0];
        public CSubInPin cSubInPin1 => m_ListInput[1];

        private string title;
        public string Title
        {
            get { return title; }
            set { title = value; OnPropertyChanged(); }
        }

        private string strValueInput;
        public string strValue_Input
        {
            get { return strValueInput; }
            set { strValueInput = value; OnPropertyChanged(); }
        }

        private string doubleHandOption;
        public string sDoubleHandOption
        {
            get { return doubleHandOption; }
            set { doubleHandOption = value; OnPropertyChanged(); }
        }

        public void InitUIValue(int index, string strValue)
        {
            uParam[index].strCallValue = strValue;
        }

        public CSubOutPin GetSubOutPin(int index)
        {
            return m_ListOutput[index];
        }

        /// <summary>
        /// YES 输出（EModuleType.*_YES）是第一个输出管脚
        /// </summary>
        public int GetSubOutPinIndex(int typeOutput)
        {
            return 0;
        }

        public static SaftyRelay8901.WorkviewOperation.CCanvasEngine m_CCanvasEngine;
        public static SaftyRelay8901.View.WorkView m_workView;

        /// <summary>
        /// 拖動中的模塊：位置是否合法、是否與其他模塊重疊
        /// </summary>
        public bool IsValid { get; private set; } = true;
        public bool IsOverlap { get; private set; }

        public void CheckCollision(ref CModCollection cModuleCollection)
        {
            // Wires (CModuleLine) and the module itself are left out of the overlap test.
            System.Windows.Rect rect = GetRect();
            // WPF Rect.IntersectsWith counts touching edges, so two modules placed edge to edge
            // are reported as overlapping.
            IsOverlap = cModuleCollection.m_listModule.Any(m => m != this && !(m is CModuleLine) && m.GetRect().IntersectsWith(rect));
            // Only the top-left corner is checked. A rect with Left = -1 is invalid, but one that
            // runs past the right or bottom edge is not.
            IsValid = rect.Left >= 0 && rect.Top >= 0;
        }

        /// <summary>
        /// 监视时显示设备送来的状态
        /// </summary>
        public virtual void SetStatus(SaftyRelay8901.CommUart.ICommData_MonitorStatus cStatus)
        {
        }

        /// <summary>
        /// The test uses the runtime type, so any subclass of CModuleBase_Sensor counts as a
        /// sensor.
        /// </summary>
        public bool IsSensor()
        {
            return this is CModuleBase_Sensor;
        }

        public bool IsFb()
        {
            return this is CModuleBase_FBControl;
        }

        public int GetAddr()
        {
            return m_ID;
        }

        public string GetSimpleString()
        {
            // For example, the display name "AND 2" with ID 5 gives "AND 2#5".
            return m_DisplayName + "#" + m_ID;
        }
    }
}
