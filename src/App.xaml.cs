using System.Windows;

namespace RecordLibrasUI
{
    /// <summary>
    /// Lógica interna para App.xaml
    /// </summary>
    public partial class App : System.Windows.Application
    {
    }
}
