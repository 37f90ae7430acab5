using System.Windows;
using System.Windows.Input;

namespace CommonModule.UI.Dialogs
{
/// <summary>
/// A frame around a caller's control, which the caller puts into ui_panelForUserControl.
/// </summary>
public partial class KiesPopupFrame : Window
{
    public KiesPopupFrame()
    {
        InitializeComponent();
        KiesPopupFrameVM vm = new KiesPopupFrameVM();
        this.DataContext = vm;
        // Left-button-down anywhere on the frame drags it.
        this.InputBindings.Add( new MouseBinding( vm.MouseLeftButtonDownCommand, new MouseGesture( MouseAction.LeftClick ) ) { CommandParameter = this } );
    }
}
}
