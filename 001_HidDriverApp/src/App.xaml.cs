using System.Windows;

namespace Hid_Driver_App
{
    public partial class App : Application
    {
    }
}
