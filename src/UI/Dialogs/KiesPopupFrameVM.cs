/*
 * Backs a popup frame window with two commands and three bindable values. Both commands take the
 * frame itself as their parameter. The mouse command drags the window, and the cancel command
 * closes whatever IPopupFrame is hosted first in the frame's ui_panelForUserControl panel.
 * ModelName, Title and CloseButtonVisibility raise change notifications only when the new value
 * differs, so setting the same value again causes no rebinding.
 */
using FirmwareUpdate.MVVM;
using System;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace CommonModule.UI.Dialogs
{
public class KiesPopupFrameVM : ViewModelBase
{
     /// <summary>
     /// Both commands are created on the first read of their property and reused after that.
     /// </summary>
     RelayCommand _MouseLeftButtonDownCommand;
     RelayCommand _CancelButtonCommand;
     /// <summary>
     /// Starts true, so Cancel is enabled until something sets CancelButtonCommand_CanExecute to
     /// false.
     /// </summary>
     bool _CancelButtonCommandCanExecute = true;


     string _ModelName = String.Empty;
     string _Title = String.Empty;
     
     
     
     
     public System.Windows.Input.ICommand MouseLeftButtonDownCommand
     {
          get
          {
               if ( _MouseLeftButtonDownCommand == null )
               {
                    _MouseLeftButtonDownCommand = new RelayCommand(
                         param => this.MouseLeftButtonDownCommand_Execute(param), param => true
                         );
               }
               return _MouseLeftButtonDownCommand;
          }
     }
     /// <summary>
     /// Does nothing when the parameter is not a KiesPopupFrame, for example when the binding
     /// passes null.
     /// </summary>
     public void MouseLeftButtonDownCommand_Execute(Object sender)
     {
          KiesPopupFrame popup = sender as KiesPopupFrame;
          if ( popup != null )
          {
               popup.DragMove();
          }
     }
     
     public System.Windows.Input.ICommand CancelButtonCommand
     {
          get
          {
               if ( _CancelButtonCommand == null )
               {
                    // The can-execute predicate reads CancelButtonCommand_CanExecute each time WPF
                    // re-queries the command, rather than capturing its value once.
                    _CancelButtonCommand = new RelayCommand(
                         param => this.CancelButtonCommand_Execute(param), param => this.CancelButtonCommand_CanExecute
                         );
               }
               return _CancelButtonCommand;
          }
     }


     public void CancelButtonCommand_Execute(Object sender)
     {
          KiesPopupFrame popup = sender as KiesPopupFrame;
          if ( popup != null )
          {
               // Only the first child of the panel is tried; if it does not implement IPopupFrame,
               // nothing is closed.
               IPopupFrame userc = popup.ui_panelForUserControl.Children[0] as IPopupFrame;
               if ( userc != null )
               {
                    userc.Close();
               }
          }
     }
     
     public bool CancelButtonCommand_CanExecute
     {
          get { return this._CancelButtonCommandCanExecute; }
          set
          {
               this._CancelButtonCommandCanExecute = value;
          }
     }
     
     
     public string ModelName
     {
          get { return _ModelName; }
          set
          {
               if ( _ModelName != value )
               {
                    _ModelName = value;
                    OnPropertyChanged("ModelName");
               }
          }
     }
     
     public string Title
     {
          get { return _Title; }
          set
          {
               if ( _Title != value )
               {
                    _Title = value;
                    OnPropertyChanged("Title");
               }
          }
     }
     
     
     /// <summary>
     /// It is not initialised, so it starts at the enum's zero value, Visibility.Visible, and the
     /// close button shows until this is changed.
     /// </summary>
     System.Windows.Visibility _CloseButtonVisibility;
     /// <summary>
     /// 화면을 닫을 수 있는 버튼 표시여부를 정합니다.
     /// </summary>
     public System.Windows.Visibility CloseButtonVisibility
     {
          get { return this._CloseButtonVisibility; }
          set
          {
               if ( _CloseButtonVisibility != value )
               {
                    _CloseButtonVisibility = value;
                    OnPropertyChanged("CloseButtonVisibility");
               }
          }
     }
     
}
}
