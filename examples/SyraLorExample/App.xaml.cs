using System.Windows;

namespace SyraLorExample
{
    public partial class App : Application
    {
    }
}
