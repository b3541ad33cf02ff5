/*
 * Turns an element's MouseLeave into a bubbling MouseLeaveDelayed routed event that is raised only
 * if the pointer stays outside for a wait. Adding a handler switches the Enabled attached property
 * on, and its change callback hooks MouseLeave on a UIElement. On each leave, OnMouseLeave waits
 * DelayMs milliseconds (150 unless set) and raises the event only if IsMouseOver is false by then.
 */
namespace ZenreVex.Common.Controls.AttachedEvents {
  using System.Runtime.CompilerServices;
  using System.Threading.Tasks;
  using System.Windows;
  using System.Windows.Input;

  public class MouseLeaveDelayed {
    public static readonly RoutedEvent MouseLeaveDelayedEvent = EventManager.RegisterRoutedEvent("MouseLeaveDelayed", RoutingStrategy.Bubble, typeof (RoutedEventHandler), typeof (MouseLeaveDelayed));
    
    public static readonly DependencyProperty DelayMsProperty = DependencyProperty.RegisterAttached("DelayMs", typeof (int), typeof (MouseLeaveDelayed), new PropertyMetadata(150));
    public static readonly DependencyProperty EnabledProperty = DependencyProperty.RegisterAttached("Enabled", typeof (bool), typeof (MouseLeaveDelayed), new PropertyMetadata(false, Changed));

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void AddMouseLeaveDelayedHandler(DependencyObject d, RoutedEventHandler handler) {
      // Setting Enabled is what makes Changed hook MouseLeave; the handler added below only
      // receives the event once it is raised.
      SetEnabled(d, true);

      if (d is UIElement) {
        ((UIElement)d).AddHandler(MouseLeaveDelayedEvent, handler);
      }
      else if (d is ContentElement) {
        ((ContentElement)d).AddHandler(MouseLeaveDelayedEvent, handler);
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void RemoveMouseLeaveDelayedHandler(DependencyObject d, RoutedEventHandler handler) {
      SetEnabled(d, false);
      if (d is UIElement) {
        ((UIElement)d).RemoveHandler(MouseLeaveDelayedEvent, handler);
      } else if (d is ContentElement) {
        ((FrameworkContentElement)d).RemoveHandler(MouseLeaveDelayedEvent, handler);
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int GetDelayMs(DependencyObject obj) {
      return (int)obj.GetValue(DelayMsProperty);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SetDelayMs(DependencyObject obj, int value) {
      obj.SetValue(DelayMsProperty, value);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool GetEnabled(DependencyObject obj) {
      return (bool)obj.GetValue(EnabledProperty);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SetEnabled(DependencyObject obj, bool value) {
      obj.SetValue(EnabledProperty, value);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void Changed(DependencyObject d, DependencyPropertyChangedEventArgs e) {
      // Only a change to true goes on to subscribe.
      if (!(bool)e.NewValue) {
        return;
      }

      if (e.OldValue == e.NewValue) {
        return;
      }

      // A ContentElement is not hooked here, so this class never raises the event on one.
      if (!(d is UIElement)) {
        return;
      }

      ((UIElement)d).MouseLeave += OnMouseLeave;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static async void OnMouseLeave(object sender, MouseEventArgs e) {
      var ctrl = (UIElement)sender;
      // The await resumes on the UI context, so the element can be read afterwards. With DelayMs
      // 150, leaving and coming back within 150 ms finds IsMouseOver true, and nothing is raised.
      await Task.Delay(GetDelayMs(ctrl));

      if (!ctrl.IsMouseOver) {
        ctrl.RaiseEvent(new RoutedEventArgs(MouseLeaveDelayedEvent));
      }
    }
  }
}
