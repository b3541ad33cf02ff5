/*
 * A window whose two factories wrap the given content in a popup built with the (5.0, 5.0)
 * constructor. A close button found in the template closes the window when clicked. It exposes two
 * dependency properties for the template to bind: a brush for hovered title elements, null by
 * default, and a switch for the root scroll viewer, on by default. The hand-list factory turns
 * that switch off, while Create keeps the default.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using Common;

namespace ZenreVex.Common
{
	public partial class PopupWindow : Window
	{
		public static readonly DependencyProperty TitleHoveredElementsBackgroundBrushProperty =
			DependencyProperty.Register(
										 nameof(TitleHoveredElementsBackgroundBrush), typeof(Brush), typeof(PopupWindow),
										 new PropertyMetadata( null ) );

		public Brush TitleHoveredElementsBackgroundBrush
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get => (Brush)GetValue( TitleHoveredElementsBackgroundBrushProperty );

			[MethodImpl( MethodImplOptions.NoInlining )]
			set => SetValue( TitleHoveredElementsBackgroundBrushProperty, value );
		}

		public static readonly DependencyProperty EnableRootScrollViewerProperty =
			DependencyProperty.Register(
										 nameof(EnableRootScrollViewer), typeof(bool), typeof(PopupWindow),
										 new PropertyMetadata( true ) );

		public bool EnableRootScrollViewer
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get => (bool)GetValue( EnableRootScrollViewerProperty );

			[MethodImpl( MethodImplOptions.NoInlining )]
			set => SetValue( EnableRootScrollViewerProperty, value );
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public static PopupWindow CreateHandsListPopup( UIElement handListView )
		{
			var popup = new PopupWindow( 5.0, 5.0 ) { Content = handListView, EnableRootScrollViewer = false };

			return popup;
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public static PopupWindow Create( UIElement content )
		{
			var popup = new PopupWindow( 5.0, 5.0 ) { Content = content };

			return popup;
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			DependencyObject closeButton = GetTemplateChild( "PART_CloseButton" );
			// A template without PART_CloseButton is accepted; the window then simply has no
			// template close button wired.
			if ( closeButton != null )
			{
				// The button must be a Button for this cast, since only its Click event is used to
				// close the window.
				closeButton.Cast<Button>().Click += ( a, c ) => Close();
			}
		}
	}
}
