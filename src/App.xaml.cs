using System.Windows;

[assembly: log4net.Config.XmlConfigurator(Watch = true)]

namespace WebGrabber
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
    }
}
