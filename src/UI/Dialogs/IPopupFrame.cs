namespace CommonModule.UI.Dialogs
{
/// <summary>
/// A caller's control shown in a KiesPopupFrame. The frame's close button calls Close.
/// </summary>
public interface IPopupFrame
{
    void Close();
}
}
