/*
 * A combo box item that keeps its selection in step, both ways, with the bool Property, which
 * binds two-way by default. PropertyChanged pushes changes of Property into IsSelected once the
 * item is initialized. OnInitialized copies Property into IsSelected and only then subscribes to
 * Selected and Unselected, which write the new state back into Property.
 */
namespace ZenreVex.Common.Controls.CustomControls {
  using System;
  using System.Runtime.CompilerServices;
  using System.Windows;
  using System.Windows.Controls;

  public class MultiBoolComboBoxItem : ComboBoxItem {
    public static readonly DependencyProperty PropertyProperty = DependencyProperty.Register("Property", typeof (bool), typeof (MultiBoolComboBoxItem), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, PropertyChanged));

    private bool isUpdating = false;

    public bool Property {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return (bool)GetValue(PropertyProperty); }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { SetValue(PropertyProperty, value); }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void PropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
      // While set, OnSelected and OnUnselected skip writing back, so setting IsSelected here does
      // not loop into Property. The flag belongs to this item only.
      var item = (MultiBoolComboBoxItem)d;
      item.isUpdating = true;
      // Before initialization the value is only stored; OnInitialized applies it later.
      if (item.IsInitialized) {
        if (item.IsSelected != (bool)item.GetValue(PropertyProperty)) {
          item.IsSelected = (bool)item.GetValue(PropertyProperty);
        }
      }
      item.isUpdating = false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnInitialized(EventArgs e) {
      base.OnInitialized(e);
      // Copying before subscribing means this first sync does not write back into Property.
      IsSelected = Property;
      Selected += OnSelected;
      Unselected += OnUnselected;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnSelected(object sender, RoutedEventArgs e) {
      if (!isUpdating) {
        Property = true;
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnUnselected(object sender, RoutedEventArgs e) {
      if (!isUpdating) {
        Property = false;
      }
    }
  }
}
