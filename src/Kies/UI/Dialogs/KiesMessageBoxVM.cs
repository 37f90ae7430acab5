using System.Windows;

namespace Kies.UI.Dialogs
{
/// <summary>
/// What KiesMessageBox shows, and the result that Show returns once the dialog closes.
/// </summary>
public class KiesMessageBoxVM
{
    public string Message { get; set; }
    public string Caption { get; set; }
    public MessageBoxButton MessageBoxButton { get; set; }
    public MessageBoxImage MessageBoxImage { get; set; }
    public MessageBoxResult MessageBoxResult { get; set; }
    public MessageBoxOptions MessageBoxOptions { get; set; }
    public bool ShowXButton { get; set; }
}
}
