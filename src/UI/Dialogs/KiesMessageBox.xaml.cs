/*
 * A WPF modal message box with Show overloads, each of which passes its arguments, plus defaults
 * for the rest, to the ten-parameter Show. That method closes any box still held in the static
 * field, builds a new window and view model, and blocks in ShowDialog. On Loaded the window shows
 * only the buttons the view model names, focuses the one matching the default result, and can size
 * itself to the message text. A button click writes its Tag into the view model before closing,
 * and Show returns that value.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Kies.UI.Dialogs;

namespace CommonModule.UI.Dialogs
{
	/// <summary>
	/// KiesMessageBox.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class KiesMessageBox : Window
	{
		/// <summary>
		/// Read only in the Loaded handler, so it must be set before the window is shown, as Show
		/// does just before ShowDialog.
		/// </summary>
		public static readonly DependencyProperty IsAutoSizeProperty =
			DependencyProperty.Register("IsAutoSize", typeof(bool), typeof(KiesMessageBox), new PropertyMetadata { DefaultValue = false });
		public bool IsAutoSize
		{
			get { return (bool)GetValue(IsAutoSizeProperty); }
			set { SetValue(IsAutoSizeProperty, value); }
		}
		/// <summary>
		/// Holds the box most recently created by Show, so a later call can close it before making
		/// its own.
		/// </summary>
		private static KiesMessageBox kmb = null;
		private static Stack<KiesMessageBox> PopupStack = new Stack<KiesMessageBox>();
		public KiesMessageBox()
		{
			InitializeComponent();

			// Setup waits for Loaded because Show assigns DataContext only after the constructor
			// has returned.
			this.Loaded += new RoutedEventHandler(KiesMessageBox_Loaded);
			
		}
		private void KiesMessageBox_Loaded(object sender, RoutedEventArgs e)
		{
			// If DataContext is not a KiesMessageBoxVM, button visibility, focus and sizing stay
			// as the XAML left them.
			KiesMessageBoxVM kmbvm = this.DataContext as KiesMessageBoxVM;
			if (kmbvm != null)
			{
				// Only the buttons that MessageBoxButton names are shown.
				MessageBoxButton button = kmbvm.MessageBoxButton;
				ui_buttonOk.Visibility = (button == MessageBoxButton.OK || button == MessageBoxButton.OKCancel) ? Visibility.Visible : Visibility.Collapsed;
				ui_buttonYes.Visibility = (button == MessageBoxButton.YesNo || button == MessageBoxButton.YesNoCancel) ? Visibility.Visible : Visibility.Collapsed;
				// No appears exactly when Yes does, for YesNo and YesNoCancel.
				ui_buttonNo.Visibility = ui_buttonYes.Visibility;
				ui_buttonCancel.Visibility = (button == MessageBoxButton.OKCancel || button == MessageBoxButton.YesNoCancel) ? Visibility.Visible : Visibility.Collapsed;

				// The default result decides which button gets keyboard focus, for example Cancel
				// for a YesNoCancel box whose default is Cancel.
				switch (kmbvm.MessageBoxResult)
				{
					case MessageBoxResult.Cancel: ui_buttonCancel.Focus(); break;
					case MessageBoxResult.No: ui_buttonNo.Focus(); break;
					// With no default given, focus goes to the first affirmative button: OK for OK
					// or OKCancel, Yes for YesNo or YesNoCancel.
					case MessageBoxResult.None:
						if (kmbvm.MessageBoxButton == MessageBoxButton.OK || kmbvm.MessageBoxButton == MessageBoxButton.OKCancel)
						{
							ui_buttonOk.Focus();
						}
						else if (kmbvm.MessageBoxButton == MessageBoxButton.YesNoCancel || kmbvm.MessageBoxButton == MessageBoxButton.YesNo)
						{
							ui_buttonYes.Focus();
						}
						break;
					case MessageBoxResult.OK: ui_buttonOk.Focus(); break;
					case MessageBoxResult.Yes: ui_buttonYes.Focus(); break;
					default: break;
				}


				// Auto size drops the height cap, sets width and height to Auto (NaN) and sizes
				// the layout grid from the text block's measured size plus fixed margins; a 300 by
				// 40 text gives a 362 by 160 grid.
				if (IsAutoSize)
				{


					this.ClearValue(MaxHeightProperty);
					this.SetValue(WidthProperty, new LengthConverter().ConvertFromString("Auto"));
					this.SetValue(HeightProperty, new LengthConverter().ConvertFromString("Auto"));
					// Only height follows content; the width comes from the explicit grid width
					// set below.
					this.SizeToContent = SizeToContent.Height;
					ui_gdMainLayout.Width = ui_tblkMsg.ActualWidth + 62;
					ui_gdMainLayout.Height = ui_tblkMsg.ActualHeight + 120;
				}
			}
		}

		/// <summary>
		/// A button's Tag holds its result, which Show returns once the dialog closes.
		/// </summary>
		private void Button_Click(object sender, RoutedEventArgs e)
		{
			KiesMessageBoxVM kmbvm = this.DataContext as KiesMessageBoxVM;
			if (kmbvm != null)
			{
				// Each button's Tag must hold a MessageBoxResult, or this cast fails.
				kmbvm.MessageBoxResult = (MessageBoxResult)((Button)sender).Tag;
			}
			// Closing ends ShowDialog in Show, which then returns the value just written; closing
			// by the window's X button leaves the default result in place.
			this.Close();
		}

		public static MessageBoxResult Show(string messageBoxText)
		{
			// The short overloads use an empty caption where none is given, OK as the only button,
			// no icon or default, and keep the X button.
			return Show(false, null, messageBoxText, string.Empty, MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.None, MessageBoxOptions.None, null, true);
		}

		public static MessageBoxResult Show(string messageBoxText, string caption)
		{
			return Show(false, null, messageBoxText, caption, MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.None, MessageBoxOptions.None, null, true);
		}

		public static MessageBoxResult Show(bool bAutoSize, string messageBoxText, string caption)
		{
			return Show(bAutoSize, null, messageBoxText, caption, MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.None, MessageBoxOptions.None, null, true);
		}
		public static MessageBoxResult Show(bool bAutoSize, string messageBoxText, string caption, MessageBoxButton button)
		{
			return Show(bAutoSize, null, messageBoxText, caption, button, MessageBoxImage.None, MessageBoxResult.None, MessageBoxOptions.None, null, true);
		}

		public static MessageBoxResult Show(bool bAutoSize, Window owner, string messageBoxText, string caption)
		{
			return Show(bAutoSize, owner, messageBoxText, caption, MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.None, MessageBoxOptions.None, null, true);
		}

		public static MessageBoxResult Show(Window owner, string messageBoxText)
		{
			return Show(false, owner, messageBoxText, string.Empty, MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.None, MessageBoxOptions.None, null, true);
		}

		public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
		{
			return Show(false, null, messageBoxText, caption, button, MessageBoxImage.None, MessageBoxResult.None, MessageBoxOptions.None, null, true);
		}

		public static MessageBoxResult Show(Window owner, string messageBoxText, string caption)
		{
			return Show(false, owner, messageBoxText, caption, MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.None, MessageBoxOptions.None, null, true);
		}

		public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
		{
			return Show(false, null, messageBoxText, caption, button, icon, MessageBoxResult.None, MessageBoxOptions.None, null, true);
		}

		public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button)
		{
			return Show(false, owner, messageBoxText, caption, button, MessageBoxImage.None, MessageBoxResult.None, MessageBoxOptions.None, null, true);
		}

		public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult)
		{
			return Show(false, null, messageBoxText, caption, button, icon, defaultResult, MessageBoxOptions.None, null, true);
		}

		public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
		{
			return Show(false, owner, messageBoxText, caption, button, icon, MessageBoxResult.None, MessageBoxOptions.None, null, true);
		}

		public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, MessageBoxOptions options)
		{
			return Show(false, null, messageBoxText, caption, button, icon, defaultResult, options, null, true);
		}

		public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult)
		{
			return Show(false, owner, messageBoxText, caption, button, icon, defaultResult, MessageBoxOptions.None, null, true);
		}

		public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, MessageBoxOptions options)
		{
			// Of all the overloads, only this one hides the X button.
			return Show(false, owner, messageBoxText, caption, button, icon, defaultResult, options, null, false);
		}

		public static MessageBoxResult Show(bool bAutoSize, Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, MessageBoxOptions options, Object DeviceCenter, bool showXButton)
		{

			// Closing a box left from an earlier call ends that box's own ShowDialog, so its Show
			// call returns whatever result it held.
			if (kmb != null)
			{
				kmb.Close();
				kmb = null;
			}
			kmb = new KiesMessageBox();

			// Without an owner the application's main window is used, which may itself be null.
			if (owner == null)
				owner = System.Windows.Application.Current.MainWindow;

			kmb.Owner = owner;

			KiesMessageBoxVM vm = new KiesMessageBoxVM();
			vm.Message = messageBoxText;
			vm.Caption = caption;
			vm.MessageBoxButton = button;
			vm.MessageBoxImage = icon;
			vm.MessageBoxResult = defaultResult;
			vm.MessageBoxOptions = options;
			vm.ShowXButton = showXButton;
			kmb.DataContext = vm;


			// The box is centred on the screen unless it ended up with an owner, in which case it
			// is centred on that owner.
			kmb.WindowStartupLocation = WindowStartupLocation.CenterScreen;

			if (kmb.Owner != null)
			{
				kmb.WindowStartupLocation = WindowStartupLocation.CenterOwner;
			}

			kmb.IsAutoSize = bAutoSize;
			kmb.ShowDialog();
			// This is the default result unless a button click replaced it before the window
			// closed.
			return vm.MessageBoxResult;

		}

	}
}
