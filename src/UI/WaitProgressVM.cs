/*
 * Draws an indeterminate progress bar: a storyboard slides the Indicator element back and forth
 * across the control's width without end. The storyboard is built on the first Loaded from the
 * current ActualWidth, RepeatSpeed and IsBeginStroyBoard. After that, the property callbacks and
 * SizeChanged change its two key frames in place and restart it. IsBeginStroyBoard works as a run
 * switch: Collapsed or Hidden stops the animation and Visible starts it again. HalfLengthConverter
 * supplies signed half lengths for bindings.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Animation;

namespace CommonModule.UI
{
public partial class WaitProgress : UserControl
{
    /// <summary>
    /// Null until the first load; Pause, Resume, SizeChanged and the callbacks leave it alone until
    /// then.
    /// </summary>
    private Storyboard sb;

    /// <summary>
    /// Full back-and-forth period in seconds, with each direction taking half. The default 2.0
    /// gives one second each way.
    /// </summary>
    public static DependencyProperty RepeatSpeedProperty = DependencyProperty.Register("RepeatSpeed", typeof(double), typeof(WaitProgress), new PropertyMetadata(2.0, new PropertyChangedCallback(RepeatSpeedPropertyChanged)));

    private static void RepeatSpeedPropertyChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs args)
    {
        if ((depObj as WaitProgress).IsLoaded)
        {
            if ((depObj as WaitProgress).sb != null)
            {
                Storyboard sb = (depObj as WaitProgress).sb;
                (sb.Children[0] as DoubleAnimationUsingKeyFrames).KeyFrames[0].KeyTime = KeyTime.FromTimeSpan(new TimeSpan(0));
                (sb.Children[0] as DoubleAnimationUsingKeyFrames).KeyFrames[1].KeyTime = KeyTime.FromTimeSpan(new TimeSpan((long)((double)args.NewValue / 2 * TimeSpan.TicksPerSecond)));

                // Restarts the animation so the new timing takes effect, unless IsBeginStroyBoard
                // stopped it.
                if ((depObj as WaitProgress).IsBeginStroyBoard == System.Windows.Visibility.Visible)
                    sb.Begin();
            }
        }
    }

    public double RepeatSpeed
    {
        get
        {
            return (double)this.GetValue(RepeatSpeedProperty);
        }
        set
        {
            this.SetValue(RepeatSpeedProperty, value);
        }
    }

    /// <summary>
    /// The callback applies the value to Indicator.Width only while the control is loaded;
    /// otherwise Loaded copies it across.
    /// </summary>
    public static DependencyProperty IndicatorWidthProperty = DependencyProperty.Register("IndicatorWidth", typeof(double), typeof(WaitProgress), new PropertyMetadata(25.0, new PropertyChangedCallback(IndicatorWidthPropertyChanged)));

    private static void IndicatorWidthPropertyChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs args)
    {
        if ((depObj as WaitProgress).IsLoaded)
        {
            (depObj as WaitProgress).Indicator.Width = (double)args.NewValue;
        }
    }

    public double IndicatorWidth
    {
        get
        {
            return (double)this.GetValue(IndicatorWidthProperty);
        }
        set
        {
            this.SetValue(IndicatorWidthProperty, value);
        }
    }

    public WaitProgress()
    {
        InitializeComponent();

        this.SizeChanged += WaitProgress_SizeChanged;
        this.Loaded += WaitProgress_Loaded;
        this.Unloaded += WaitProgress_Unloaded;
    }

    private void WaitProgress_Unloaded(object sender, RoutedEventArgs e)
    {
        // Stopping on unload keeps the forever-repeating storyboard from running while the control
        // is out of the tree.
        sb.Stop();
        // Loaded starts the storyboard again when the control is loaded again.
        this.Loaded += WaitProgress_Loaded;
    }

    private void WaitProgress_Loaded(object sender, RoutedEventArgs e)
    {
        // Runs once per load, as Unloaded hooks it up again. The storyboard is built on the first
        // load only.
        this.Loaded -= WaitProgress_Loaded;
        Indicator.Width = IndicatorWidth;

        if (sb == null)
        {
            sb = new Storyboard();

            TimeSpan ts = TimeSpan.Zero;
            DoubleAnimationUsingKeyFrames animation = new DoubleAnimationUsingKeyFrames();

            SplineDoubleKeyFrame xs = new SplineDoubleKeyFrame();
            xs.KeyTime = KeyTime.FromTimeSpan(ts);
            // Start and end points lie half the width on either side of the centre: a control 300
            // wide moves the indicator from -150 to 150.
            xs.Value = this.ActualWidth / 2.0 * -1;

            SplineDoubleKeyFrame xs2 = new SplineDoubleKeyFrame();
            xs2.KeyTime = KeyTime.FromTimeSpan(ts.Add(new TimeSpan((long)(RepeatSpeed / 2 * TimeSpan.TicksPerSecond))));
            // This spline eases in and out, so the indicator slows near each end.
            xs2.KeySpline = new KeySpline(0.5, 0, 0.5, 1);
            xs2.Value = this.ActualWidth / 2.0;

            animation.KeyFrames.Add(xs);
            animation.KeyFrames.Add(xs2);
            sb.Children.Add(animation);

            Storyboard.SetTarget(animation, Indicator);
            // Targets the X of the fourth transform in Indicator's TransformGroup, so Indicator's
            // RenderTransform must be a TransformGroup with a TranslateTransform at index 3.
            Storyboard.SetTargetProperty(animation, new System.Windows.PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[3].(TranslateTransform.X)"));

            // AutoReverse plays the frames backward after each forward pass, and Forever repeats
            // that pair.
            sb.AutoReverse = true;
            sb.RepeatBehavior = RepeatBehavior.Forever;
        }

        // IsBeginStroyBoard may have stopped it before the storyboard existed.
        if (IsBeginStroyBoard == System.Windows.Visibility.Visible)
            sb.Begin();
    }

    private void WaitProgress_SizeChanged(object sender, SizeChangedEventArgs e)
    {
        try
        {
            // Sizes seen before the first load need no handling here, because Loaded builds the
            // storyboard from ActualWidth.
            if (sb == null)
                return;

            (sb.Children[0] as DoubleAnimationUsingKeyFrames).KeyFrames[0].Value = this.ActualWidth / 2 * -1;
            (sb.Children[0] as DoubleAnimationUsingKeyFrames).KeyFrames[1].Value = this.ActualWidth / 2;

            // Restarts so the new end points take effect; errors while changing the frames are
            // ignored.
            sb.Begin();
        }
        catch
        {
        }
    }

    /// <summary>
    /// Pause and Resume act on the storyboard and do nothing before it is built.
    /// </summary>
    public void Pause()
    {
        if (sb != null)
            sb.Pause();
    }

    public void Resume()
    {
        if (sb != null)
            sb.Resume();
    }

    public System.Windows.Visibility IsBeginStroyBoard
    {
        get
        {
            return (System.Windows.Visibility)GetValue(IsBeginStroyBoardProperty);
        }
        set
        {
            SetValue(IsBeginStroyBoardProperty, value);
        }
    }

    public static readonly DependencyProperty IsBeginStroyBoardProperty = DependencyProperty.Register("IsBeginStroyBoard", typeof(System.Windows.Visibility), typeof(WaitProgress), new PropertyMetadata(System.Windows.Visibility.Visible, new PropertyChangedCallback(OnIsBeginStroyBoardChanged)));

    private static void OnIsBeginStroyBoardChanged(DependencyObject dobj, DependencyPropertyChangedEventArgs e)
    {
        // Runs later on the application dispatcher. If the storyboard is not built yet by then,
        // nothing happens here, and Loaded reads the value when it builds it.
        System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render,
            new Action(() =>
            {
                var obj = dobj as WaitProgress;
                if (obj != null && obj.sb != null)
                {
                    // Either non-visible value stops the animation; Visible starts it again from
                    // the beginning.
                    if ((System.Windows.Visibility)e.NewValue == System.Windows.Visibility.Collapsed || (System.Windows.Visibility)e.NewValue == System.Windows.Visibility.Hidden)
                    {
                        obj.sb.Stop();
                        return;
                    }
                    obj.sb.Begin();
                }
            }));
    }
}

[ValueConversion(typeof(double), typeof(double))]
public class HalfLengthConverter : IValueConverter
{
    /// <summary>
    /// Halves the value and negates it for the MINUS parameter. Any other parameter, or none, gives
    /// a positive half, so 300 with MINUS yields -150.
    /// </summary>
    public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        double len = (double)value;
        double halfLen = len / 2.0;
        int action = 1;
        if ("MINUS".Equals(parameter as string))
            action = -1;
        else if ("PLUS".Equals(parameter as string))
            action = 1;

        return halfLen * action;
    }

    /// <summary>
    /// Returns the value unchanged rather than doubling it.
    /// </summary>
    public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        return value;
    }
}
}
