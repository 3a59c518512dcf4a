/*
 * Encoder sensor module; all behaviour comes unchanged from CModuleSensorFloat.
 */
using System.Windows;
using System.Windows.Controls;

namespace SaftyRelay8901.Database
{
    public class CMod_Encoder : CModuleSensorFloat
    {
        public CMod_Encoder() : base() { }
    }
}
