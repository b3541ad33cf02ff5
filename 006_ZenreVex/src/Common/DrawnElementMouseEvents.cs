using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Common;

namespace ZenreVex.Common
{
    public class DrawnElementEventArgs : RoutedEventArgs
    {
        public FrameworkElement DrawnElementsContainer;
        public object DrawnElement;
    }

    /// <summary>
    ///     This class raises enter, leave and hover events for elements drawn inside a container.
    /// </summary>
    public class DrawnElementMouseEvents
    {
        public static readonly DependencyProperty EnabledProperty;
        public static readonly RoutedEvent MouseEnterDrawnElementEvent;
        public static readonly RoutedEvent MouseLeaveDrawnElementEvent;
        public static readonly RoutedEvent MouseHoverDrawnElementEvent;
        public static readonly DependencyProperty DelayMsProperty;

        /// <summary>
        ///     Защитный контейнер для сохранения элемента,на который навели курсор.
        /// </summary>
        private static FrameworkElement mouseEnterDrawnElementsContainer;

        /// <summary>
        ///     Защитный объект для сохранения объекта,на который навели курсор.
        /// </summary>
        private static object mouseEnterDrawnElement;

        /// <param name="obj">"DependencyObject"</param>
        public static bool GetEnabled(DependencyObject obj)
        {
            return (bool) obj.GetValue(EnabledProperty);
        }

        /// <summary>
        ///     Задает значение DependencyProperty.Enabled.
        /// </summary>
        /// <param name="obj">"DependencyObject"</param>
        /// <param name="value">"bool"</param>
        public static void SetEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(EnabledProperty, value);
        }

        /// <summary>
        ///     Добавляет к обьекту обработчик события MouseEnterDrawnElement
        /// </summary>
        public static void AddMouseEnterDrawnElementHandler(DependencyObject d, DrawnElementRoutedEventHandler handler)
        {
            // Handlers are attached only to UIElement targets; any other DependencyObject is
            // ignored silently.
            if (d is UIElement) (d as UIElement).AddHandler(MouseEnterDrawnElementEvent, handler);
        }

        /// <summary>
        ///     Удаляет у обьекта обработчик события MouseEnterDrawnElement
        /// </summary>
        public static void RemoveMouseEnterDrawnElementHandler(DependencyObject d, DrawnElementRoutedEventHandler handler)
        {
            {
                if (d is UIElement) (d as UIElement).RemoveHandler(MouseEnterDrawnElementEvent, handler);
            }
        }

        /// <summary>
        ///     Добавляет к обьекту обработчик события MouseLeaveDrawnElement
        /// </summary>
        public static void AddMouseLeaveDrawnElementHandler(DependencyObject d, DrawnElementRoutedEventHandler handler)
        {
            if (d is UIElement) (d as UIElement).AddHandler(MouseLeaveDrawnElementEvent, handler);
        }

        /// <summary>
        ///     Удаляет у обьекта обработчик события MouseLeaveDrawnElement
        /// </summary>
        public static void RemoveMouseLeaveDrawnElementHandler(DependencyObject d, DrawnElementRoutedEventHandler handler)
        {
            {
                if (d is UIElement) (d as UIElement).RemoveHandler(MouseLeaveDrawnElementEvent, handler);
            }
        }

        /// <summary>
        ///     Добавляет к обьекту обработчик события MouseHoverDrawnElement
        /// </summary>
        public static void AddMouseHoverDrawnElementHandler(DependencyObject d, DrawnElementRoutedEventHandler handler)
        {
            if (d is UIElement) (d as UIElement).AddHandler(MouseHoverDrawnElementEvent, handler);
        }

        /// <summary>
        ///     Удаляет у обьекта обработчик события MouseHoverDrawnElement
        /// </summary>
        public static void RemoveMouseHoverDrawnElementHandler(DependencyObject d, DrawnElementRoutedEventHandler handler)
        {
            if (d is UIElement) (d as UIElement).RemoveHandler(MouseHoverDrawnElementEvent, handler);
        }

        /// <summary>
        ///     Возвращает интервал в милисекундах между событием Mouse Enter и Mouse Hover..
        /// </summary>
        public static int GetDelayMs(DependencyObject obj)
        {
            return (int) obj.GetValue(DelayMsProperty);
        }

        /// <summary>
        ///     Задает значение DependencyProperty.DelayMs.
        /// </summary>
        /// <param name="obj">"DependencyObject"</param>
        /// <param name="value">"int"</param>
        public static void SetDelayMs(DependencyObject obj, int value)
        {
            obj.SetValue(DelayMsProperty, value);
        }

        /// <summary>
        ///     Обработчик события подписки на сообщения DependencyProperty.Enabled.
        /// </summary>
        private static void OnEnableChanged(DependencyObject o, DependencyPropertyChangedEventArgs a)
        {
            // Any change of Enabled removes the handlers first and adds them again only when the
            // new value is true; the cast also throws if the target is not a FrameworkElement.
            var fe = (FrameworkElement) o;
            fe.MouseEnter -= fe_MouseEnter;
            fe.MouseLeave -= fe_MouseLeave;
            fe.MouseMove -= fe_MouseMove;
            RemoveMouseEnterDrawnElementHandler(fe, OnMouseEnterDrawnElement);
            if (!(bool) a.NewValue) return;
            fe.MouseEnter += fe_MouseEnter;
            fe.MouseLeave += fe_MouseLeave;
            fe.MouseMove += fe_MouseMove;
            AddMouseEnterDrawnElementHandler(fe, OnMouseEnterDrawnElement);
        }

        private static void OnMouseEnterDrawnElement(object s, DrawnElementEventArgs x)
        {
            // One timer is created per enter event and carries its args in Tag; the hover
            // check compares those args with the tracked element when the timer fires.
            var dispatcherTimer =
                new DispatcherTimer(TimeSpan.FromMilliseconds(GetDelayMs(x.DrawnElementsContainer)),
                    DispatcherPriority.Send, CheckDrawnElements, Application.Current.Dispatcher);
            dispatcherTimer.Tag = x;
            dispatcherTimer.Start();
        }

        /// <summary>
        ///     Обработчик события в он Mouse Enter.Возникает независимо от дополнительных параметров.
        /// </summary>
        /// <param name="sender">"object" </param>
        /// <param name="e">"MouseEventArgs"   </param>
        private static void fe_MouseEnter(object sender, MouseEventArgs e)
        {
            var fe = (FrameworkElement) sender;
            // The sender must implement IDrawnElementsHitTester; a null result means the cursor is
            // over no drawn element.
            var hitDrawnElement = fe.Cast<IDrawnElementsHitTester>().GetHitedDrawnElement(e.GetPosition(fe));
            if (hitDrawnElement != mouseEnterDrawnElement)
            {
                // Leave is raised on the previously tracked container, which may differ from this
                // one when the cursor moves straight between containers.
                if (mouseEnterDrawnElement != null)
                    mouseEnterDrawnElementsContainer.RaiseEvent(new DrawnElementEventArgs {RoutedEvent = MouseLeaveDrawnElementEvent,
                        DrawnElementsContainer = mouseEnterDrawnElementsContainer, DrawnElement = mouseEnterDrawnElement});
                if (hitDrawnElement != null)
                    fe.RaiseEvent(new DrawnElementEventArgs {RoutedEvent = MouseEnterDrawnElementEvent, DrawnElementsContainer = fe, DrawnElement = hitDrawnElement});
            }
            // Container and element are recorded even when unchanged or null, so a later leave or
            // move compares against this container.
            mouseEnterDrawnElementsContainer = fe;
            mouseEnterDrawnElement = hitDrawnElement;
        }

        /// <summary>
        ///     Обработчик события в он Mouse Leave.Возникает независимо от дополнительных параметров.
        /// </summary>
        /// <param name="sender">"object" </param>
        /// <param name="e">"MouseEventArgs"   </param>
        private static void fe_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leave is raised only if an element was tracked; both fields are cleared afterwards
            // so the next enter starts fresh.
            if (mouseEnterDrawnElement != null)
                mouseEnterDrawnElementsContainer.RaiseEvent(new DrawnElementEventArgs {RoutedEvent = MouseLeaveDrawnElementEvent,
                    DrawnElementsContainer = mouseEnterDrawnElementsContainer, DrawnElement = mouseEnterDrawnElement});
            mouseEnterDrawnElement = null;
            mouseEnterDrawnElementsContainer = null;
        }

        /// <summary>
        ///     Этот обработчик события в он Mouse Move.Возникает независимо от дополнительных параметров.
        ///     Если при передвижении мышки в  какой-то момент получается так,что мы находимся над приемлемым элементом сообщения
        ///     - проверяет,был ли до начала передвижения на каком-нибудь другом приемлимом элементе.
        ///     -если да,то бросает событие курсор ушел с предыдущего элемента (MouseLeaveDrawnElement)
        ///     -бросает событие курсор пришел на новый элемент (MouseEnterDrawnElement)
        ///     -перезаписывает значение в "защитном" объекте.
        /// </summary>
        /// <param name="sender">"object" </param>
        /// <param name="e">"MouseEventArgs"   </param>
        private static void fe_MouseMove(object sender, MouseEventArgs e)
        {
            var fe = (FrameworkElement) sender;
            var hitDrawnElement = fe.Cast<IDrawnElementsHitTester>().GetHitedDrawnElement(e.GetPosition(fe));
            // Enter and leave fire only when the hit element changes; moving within the same
            // element raises nothing.
            if (hitDrawnElement != mouseEnterDrawnElement)
            {
                if (mouseEnterDrawnElement != null)
                    mouseEnterDrawnElementsContainer.RaiseEvent(new DrawnElementEventArgs {RoutedEvent = MouseLeaveDrawnElementEvent,
                        DrawnElementsContainer = mouseEnterDrawnElementsContainer, DrawnElement = mouseEnterDrawnElement});
                if (hitDrawnElement != null)
                    fe.RaiseEvent(new DrawnElementEventArgs {RoutedEvent = MouseEnterDrawnElementEvent, DrawnElementsContainer = fe, DrawnElement = hitDrawnElement});
                // The container field is updated together with the element.
                mouseEnterDrawnElementsContainer = fe;
                mouseEnterDrawnElement = hitDrawnElement;
            }
        }

        /// <summary>
        ///     В случае если мышка заходит на элемент сообщения и находится тут заданный промежуток
        ///     _1_ смотрит,если данное событие - MouseEnterDrawnElement
        ///     _2_ заносит данные в "защитный объект"
        ///     _3_  запускает таймер со временем ,заданным в дополнительном свойстве
        ///     _4_ по окончании "врдемени жизни таймера проверяет:
        ///     -совпадает ли "защитный объект" с текущим
        ///     - если да,то бросает событие (MouseHoverDrawnElement).
        /// </summary>
        /// <param name="sender">"object" </param>
        /// <param name="e">"EventArgs "</param>
        private static void CheckDrawnElements(object sender, EventArgs e)
        {
            object dgeMouseEnter = null;
            FrameworkElement drawnElementsContainer = null;
            var dt = (DispatcherTimer) sender;
            dgeMouseEnter = dt.Tag.Cast<DrawnElementEventArgs>().DrawnElement;
            drawnElementsContainer = dt.Tag.Cast<DrawnElementEventArgs>().DrawnElementsContainer;
            // Stopping makes each timer fire once, turning it into a one-shot delay.
            dt.Stop();

            // Hover fires only if the cursor is still over the same element after the delay; for a
            // 100 ms delay, leaving and re-entering within 100 ms still counts because only
            // equality is checked.
            if (object.Equals(dgeMouseEnter, mouseEnterDrawnElement) && mouseEnterDrawnElement != null &&
                mouseEnterDrawnElementsContainer != null)
                drawnElementsContainer.RaiseEvent(new DrawnElementEventArgs {RoutedEvent = MouseHoverDrawnElementEvent,
                    DrawnElementsContainer = drawnElementsContainer, DrawnElement = dgeMouseEnter});
        }

        public delegate void DrawnElementRoutedEventHandler(object sender, DrawnElementEventArgs e);

        /// <summary>
        /// The routed events and attached properties must exist before any XAML sets Enabled, so
        /// they are created once here; order among them does not matter because none is used during
        /// registration.
        /// </summary>
        static DrawnElementMouseEvents()
        {
            MouseHoverDrawnElementEvent =
                EventManager.RegisterRoutedEvent("MouseHoverDrawnElement", RoutingStrategy.Bubble,
                    typeof(DrawnElementRoutedEventHandler), typeof(DrawnElementMouseEvents));
            // Default hover delay is 100 ms when a container does not set DelayMs.
            DelayMsProperty =
                DependencyProperty.RegisterAttached("DelayMs", typeof(int), typeof(DrawnElementMouseEvents),
                    new UIPropertyMetadata(100));
            EnabledProperty = DependencyProperty.RegisterAttached("Enabled", typeof(bool),
                typeof(DrawnElementMouseEvents), new PropertyMetadata(false, OnEnableChanged));
            MouseEnterDrawnElementEvent =
                EventManager.RegisterRoutedEvent("MouseEnterDrawnElement", RoutingStrategy.Bubble,
                    typeof(DrawnElementRoutedEventHandler), typeof(DrawnElementMouseEvents));
            MouseLeaveDrawnElementEvent =
                EventManager.RegisterRoutedEvent("MouseLeaveDrawnElement", RoutingStrategy.Bubble,
                    typeof(DrawnElementRoutedEventHandler), typeof(DrawnElementMouseEvents));
        }
    }
}
