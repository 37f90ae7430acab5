/*
 * Shows stacked notification messages in one shared window docked to the right edge of the primary
 * screen, and hides each one after a time limit. The static Show overloads all pass through the
 * four-argument Show, which adds a KiesNotifyBoxVM to the list view model, newest first, and shows
 * the window. Loading the window starts a 0.1-second dispatcher timer whose ticks count down each
 * visible message. Once none is visible the list is cleared, and on the next tick the empty window
 * stops the timer and closes itself. Clicking a message that carries an action runs it and closes
 * that message.
 */
using FirmwareUpdate.MVVM;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace CommonModule.UI.Dialogs
{
/// <summary>
/// KiesNotifyBox.xaml에 대한 상호 작용 논리
/// </summary>
public partial class KiesNotifyBox : Window
{   
    #region ===== Properties =====
    /// <summary>
    /// One shared window. Show replaces it whenever it is not shown.
    /// </summary>
    private static KiesNotifyBox _Instance;
    private static KiesNotifyBox Instance
    {
        get
        {
            if ( _Instance == null )
            {
                _Instance = new KiesNotifyBox();
            }
            return _Instance;
        }
    }

    /// <summary>
    /// Show assigns this before it shows the window, so timer_Tick, which starts after Loaded,
    /// finds it set.
    /// </summary>
    private KiesNotifyBoxListVM MainVM { get; set; }

    System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();
    /// <summary>
    /// Default display time in seconds, used by the overloads that take no TimeSpan.
    /// </summary>
    double _MessageBoxTimeSet = 15;    //Default                
    /// <summary>
    /// Countdown step in TimeSpan ticks, set in Loaded to one timer interval: 0.1 s is 1,000,000
    /// ticks.
    /// </summary>
    double _MessageBoxCheckInterval;
    int _MessageLimitCount = 3;
    #endregion

    #region ===== constructor =====

    public KiesNotifyBox()
    {
        InitializeComponent();
        // Each window gets a list view model here, so Show normally reuses it through the as-cast
        // rather than creating one.
        this.DataContext = new KiesNotifyBoxListVM();
        this.Loaded += new RoutedEventHandler( KiesNotifyBox_Loaded );
        this.Unloaded += new RoutedEventHandler( KiesNotifyBox_Unloaded );
    }
    #endregion

    #region ===== Event =====

    private void KiesNotifyBox_Unloaded( object sender, RoutedEventArgs e )
    {
        // Stops the countdown and drops the timer; Loaded creates a new one if the window is
        // loaded again.
        if ( timer != null )
        {
            if ( timer.IsEnabled )
            {
                timer.Stop();
                timer.Tick -= new EventHandler( timer_Tick );
            }
            timer = null;
        }

        //Item들을 제거해준다. 필요없는 메모리 를사용할수 있으니
        if ( this.ui_boxItems != null && this.ui_boxItems.Items != null && this.ui_boxItems.Items.Count > 0 )
        {
            ClearMessageBoxItemStyle();
        }
    }

    private void KiesNotifyBox_Loaded( object sender, RoutedEventArgs e )
    {
        // Width falls back to 500 when it is not set. The window then sits flush against the right
        // edge of the primary screen's working area, aligned to the top and as tall as the working
        // area.
        double width = double.IsNaN( this.Width ) ? 500 : this.Width;

        System.Drawing.Rectangle rectangle = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;
        this.Left = rectangle.Width - width;
        this.Top = 0;

        this.Height = rectangle.Height;

        //디스패처 타이머 간격을 초로
        _MessageBoxCheckInterval = TimeSpan.FromSeconds( 0.1 ).Ticks;

        if ( timer == null )
        {
            timer = new System.Windows.Threading.DispatcherTimer();
        }

        // Removing the handler before adding it keeps a single handler when Loaded runs more than
        // once.
        timer.Tick -= new EventHandler( timer_Tick );
        timer.Tick += new EventHandler( timer_Tick );
        timer.Interval = TimeSpan.FromSeconds( 0.1 );
        timer.Start();
    }

    //타이머 Tick
    void timer_Tick( object sender, EventArgs e )
    {
        //메세지 자동 Close 구현해 봅니다. 
        //아무도 안불렀으면 15(_MessageBoxTimeSet)초 후 ViewModel MessageBoxItems에 추가된 Row들의 IsVisible이 false
        //그리고 Close
        bool invisibleAll = true;

        foreach ( KiesNotifyBoxVM msgbox in MainVM.Items )
        {
            if ( msgbox.IsVisible )
            {
                // With the default 15 s, RestTimeTick starts at 150,000,000 ticks and loses
                // 1,000,000 per tick, so the message hides after about 150 ticks, roughly 15
                // seconds, apart from timer lag.
                msgbox.RestTimeTick -= _MessageBoxCheckInterval;    //_MessageBoxCheckInterval만큼 _MessageBoxTimeSet
                if ( msgbox.RestTimeTick <= 0 )
                {
                    // Clamped to zero so a later read never sees a negative remainder.
                    msgbox.RestTimeTick = 0;
                    msgbox.IsVisible = false;
                }
            }
            //표시기간이다 지난 MessageBoxOKCancel가 하나라도 있으면 
            if ( msgbox.IsVisible )
                invisibleAll = false;
        }

        if ( MainVM.Items != null )
        {
            // Clearing empties Items, so the next tick takes the Count == 0 branch and closes the
            // window; closing happens one tick after the last message hides.
            if ( invisibleAll && MainVM.Items.Count > 0 )
            {
                //모두 지워지기 바로 직전에 아이템을 초기화한다. 
                ClearMessageBoxItemStyle();
            }
            else if ( MainVM.Items.Count == 0 )
            {
                timer.Stop();
                timer.Tick -= new EventHandler( timer_Tick );

                this.Close();
            }
        }
    }


    /// <summary>
    /// 메시지박스 아이템 컨트롤의 템플릿 바인딩을 초기화 및 ViewModel 아이템을 초기화해준다. <br/>
    /// 필요없는 리소스를 지우는 효과.<br/>
    /// 이 명령은 최후의 순간에 Close 호출하기전에만 실행함
    /// </summary>
    private void ClearMessageBoxItemStyle()
    {
        try
        {
            //현제 모든 생성된 아이템 컨트롤을 추출 하고. 
            object[] containers = new object[ui_boxItems.Items.Count];
            for ( int i = 0; i < ui_boxItems.Items.Count; i++ )
            {
                // Containers are collected before the items are removed, because once Items is
                // cleared the generator can no longer map these indexes to containers.
                containers[i] = ui_boxItems.ItemContainerGenerator.ContainerFromIndex( i );
            }

            //일단 ViewModel을 깔고.. 다른애들도 다시 씁시다.
            KiesNotifyBoxVM[] items = new KiesNotifyBoxVM[MainVM.Items.Count];
            MainVM.Items.CopyTo( items, 0 );
            MainVM.Items.Clear();
            for ( int i = 0; i < items.Length; i++ )
            {
                items[i] = null;
            }
            items = null;

            //생선된 컨트롤들을 Template부터 DataContext까지 싹 초기화 해준다.
            for ( int i = 0; i < containers.Length; i++ )
            {
                FrameworkElement element = containers[i] as FrameworkElement;

                if ( element != null )
                {
                    // Clears the values set on each container so they no longer hold the removed
                    // view models or styles; the surrounding catch swallows any exception during
                    // this.
                    element.ClearValue( FrameworkElement.DataContextProperty );
                    element.ClearValue( FrameworkElement.StyleProperty );
                    element.ClearValue( FrameworkElement.BindingGroupProperty );
                }
                element = null;
            }
            containers = null;
        }
        catch ( System.Exception )
        {
        }
    }
    #endregion

    #region ===== method =====
    #region ----- Overload -----

    public static bool Show( string message )
    {
        // Reading Instance here may create a window just to read the default time; Show replaces
        // it when it is not visible.
        return Show( message, string.Empty, TimeSpan.FromSeconds( Instance._MessageBoxTimeSet ), null );
    }

    public static bool Show( string message, string caption )
    {
        return Show( message, caption, TimeSpan.FromSeconds( Instance._MessageBoxTimeSet ), null );
    }

    public static bool Show( string message, string caption, TimeSpan time )
    {
        return Show( message, caption, time, null );
    }

    public static bool Show( string message, Action action )
    {
        return Show( message, string.Empty, TimeSpan.FromSeconds( Instance._MessageBoxTimeSet ), action );
    }

    public static bool Show( string message, string caption, Action action )
    {
        return Show( message, caption, TimeSpan.FromSeconds( Instance._MessageBoxTimeSet ), action );
    }
    #endregion

    /// <summary>
    /// Returns false when the window's DataContext is not a KiesNotifyBoxListVM or when building or
    /// showing the item throws; otherwise it returns true.
    /// </summary>
    public static bool Show( string message, string caption, TimeSpan time, Action action )
    {
        bool result = false;
        // A closed window cannot be shown again, so a window that is not shown is replaced by a
        // new one. One that is shown but not loaded yet is kept.
        if ( !Instance.IsVisible )
        {
            _Instance = new KiesNotifyBox();
        }

        KiesNotifyBoxListVM vm = null;
        if ( Instance.DataContext == null )
        {
            //Set ViewModel
            vm = new KiesNotifyBoxListVM();
            Instance.DataContext = vm;
        }
        else
        {
            vm = Instance.DataContext as KiesNotifyBoxListVM;
        }

        if ( vm == null )
            return false;

        Instance.MainVM = vm;


        try
        {
            KiesNotifyBoxVM item = new KiesNotifyBoxVM();
            item.Message = message;
            item.Caption = caption;
            item.IsVisible = true;
            item.RunAction = action;
            // The display time is stored as TimeSpan ticks so that timer_Tick can subtract its
            // interval directly.
            item.RestTimeTick = time.Ticks;
            // Index counts from 1 in arrival order, while Insert(0) puts the newest at the top: a
            // third message gets Index 3 and is shown first.
            item.Index = vm.Items.Count + 1;

            vm.Items.Insert( 0, item ); //최근 Message부터 표시

            // Calling Show on a window that is already visible keeps it open, so later messages
            // join the same list.
            Instance.Show();
            result = true;
        }
        catch ( Exception )
        {
            result = false;
        }
        return result;
    }

    private void TextBlock_MouseLeftButtonUp( object sender, MouseButtonEventArgs e )
    {
        if ( sender is TextBlock )
        {
            KiesNotifyBoxVM vm = ( sender as TextBlock ).DataContext as KiesNotifyBoxVM;

            if ( vm != null )
            {
                // Messages without an action ignore clicks. When there is an action, it runs first
                // and the item then closes through its own close command, which receives this
                // window.
                if ( vm.RunAction != null )
                {
                    vm.RunAction(); //run action

                    vm.CloseButtonCommand_Execute( this ); //Close
                }
            }
        }
    }
    #endregion
}
}
