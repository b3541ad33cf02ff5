/*
 * A control that holds an image path and the maximum image width and height as bindable dependency
 * properties. Its command opens a file chooser filtered to images and writes the first chosen file
 * into ImagePath, so bindings on that property see the new choice.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common;

namespace ZenreVex.Common;

public partial class ImageSelectionDialogView : UserControl
{
	public ImageSelectionDialogView()
	{
		InitializeComponent();
	}

    #region Depedendency properties

    public static readonly DependencyProperty ImagePathProperty =
        DependencyProperty.Register("ImagePath", typeof(string), typeof(ImageSelectionDialogView), new PropertyMetadata(null));

    public string ImagePath
    {
        get => (string)GetValue(ImagePathProperty);
	    set => SetValue(ImagePathProperty, value);
    }

    /// <summary>
    /// Both maximum sizes default to 0 until they are set or bound.
    /// </summary>
    public static readonly DependencyProperty MaxImageHeightProperty =
        DependencyProperty.Register("MaxImageHeight", typeof(double), typeof(ImageSelectionDialogView), new PropertyMetadata((double)0));

    public double MaxImageHeight
    {
        get => (double)GetValue(MaxImageHeightProperty);
	    set => SetValue(MaxImageHeightProperty, value);
    }

    public static readonly DependencyProperty MaxImageWidthProperty =
        DependencyProperty.Register("MaxImageWidth", typeof(double), typeof(ImageSelectionDialogView), new PropertyMetadata((double)0));

    public double MaxImageWidth
    {
        get => (double)GetValue(MaxImageWidthProperty);
	    set => SetValue(MaxImageWidthProperty, value);
    }

    #endregion

    #region Properties

    /// <summary>
    /// A new RelayCommand is created each time this property is read.
    /// </summary>
    public ICommand ChangeImageCommand => new RelayCommand(() =>
    {
        // The IFileDialogs service is resolved through Workflow.Get each time the command runs,
        // not once when the control is built.
        List<string> newFileName = Workflow.Get<IFileDialogs>().ChooseFiles(false, FileDialogHelper.ImageFilter);

        // A null or empty result leaves ImagePath unchanged. When several paths come back, only
        // the first is kept.
        if (newFileName?.Any() == true)
            ImagePath = newFileName.First();
    });

    #endregion
}
