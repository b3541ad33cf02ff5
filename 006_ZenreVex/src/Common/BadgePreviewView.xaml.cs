/*
 * Shows a live preview of a badge. Whenever the bound BadgeViewModel, its FontOptions or its
 * Border raises PropertyChanged, the whole preview tree is rebuilt in code and put into
 * RootBorder.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Config;
using ZenreVex.DataView;
using Badge = ZenreVex.Model.Badge;

namespace ZenreVex.Common;

//Badge controls aren't loaded from xaml file because it works too slow
public partial class BadgePreviewView
{
	public BadgePreviewView()
	{
		InitializeComponent();
		DataContextChanged += OnDataContextChange;
	}

	private BadgeViewModel model => DataContext.Cast<BadgeViewModel>();

	private void OnDataContextChange(object sender, DependencyPropertyChangedEventArgs e)
	{
		// Handlers are detached from the previous view model first. Otherwise a control that is
		// rebound keeps rebuilding its preview when models it no longer shows are edited.
		if (e.OldValue is BadgeViewModel old)
		{
			old.PropertyChanged -= OnViewModelChange;
			old.FontOptions.PropertyChanged -= OnFontOptionsChange;
			old.Border.PropertyChanged -= OnBorderChange;
		}

		RefreshView();

		//Run any time when badge is changed
		model.PropertyChanged += OnViewModelChange;
		model.FontOptions.PropertyChanged += OnFontOptionsChange;
		model.Border.PropertyChanged += OnBorderChange;
	}

	private void RefreshView()
	{
		// The view is built from the result of CloneByProto on model.Model, not from model.Model
		// itself, and each call replaces RootBorder's whole child.
		RootBorder.Child = new BadgeViewLogical(model.GetModel(model.Model.CloneByProto<Badge>())).GetRootView();
	}
	private void OnViewModelChange(object sender, PropertyChangedEventArgs args) => RefreshView();
	private void OnFontOptionsChange(object sender, PropertyChangedEventArgs args) => RefreshView();
	private void OnBorderChange(object sender, PropertyChangedEventArgs args) => RefreshView();
}
