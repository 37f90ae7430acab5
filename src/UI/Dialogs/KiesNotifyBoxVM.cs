using FirmwareUpdate.MVVM;
using System;
using System.Collections.ObjectModel;

namespace CommonModule.UI.Dialogs
{
/// <summary>
/// The notices of one KiesNotifyBox, newest first.
/// </summary>
public class KiesNotifyBoxListVM
{
    public ObservableCollection<KiesNotifyBoxVM> Items { get; private set; }

    public KiesNotifyBoxListVM()
    {
        Items = new ObservableCollection<KiesNotifyBoxVM>();
    }
}

/// <summary>
/// One notice. The window's timer takes ticks off RestTimeTick and hides the notice at zero.
/// </summary>
public class KiesNotifyBoxVM : ViewModelBase
{
    bool _IsVisible;

    public string Caption { get; set; }
    public string Message { get; set; }
    public Action RunAction { get; set; }
    public double RestTimeTick { get; set; }
    public int Index { get; set; }

    public bool IsVisible
    {
        get { return _IsVisible; }
        set
        {
            if ( _IsVisible != value )
            {
                _IsVisible = value;
                OnPropertyChanged( "IsVisible" );
            }
        }
    }

    /// <summary>
    /// Closes this notice. The window closes once every notice is hidden.
    /// </summary>
    public void CloseButtonCommand_Execute( Object sender )
    {
        IsVisible = false;
    }
}
}
