/*
 * Proximity sensor module; all behaviour comes unchanged from CModuleSensorFloat.
 */
using LocalTool.BaseINotify;
using System.Windows;
using System.Windows.Controls;

namespace SaftyRelay8901.Database
{
    public class CMod_Proximity : CModuleSensorFloat
    {
        public CMod_Proximity() : base() { }
    }
}
