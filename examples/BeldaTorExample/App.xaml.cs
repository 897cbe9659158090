using System.Windows;

namespace BeldaTorExample
{
    public partial class App : Application
    {
    }
}
