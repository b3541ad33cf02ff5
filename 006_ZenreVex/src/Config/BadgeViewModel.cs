/*
 * Lets the UI edit a Badge. SetModel copies the badge's image, condition expression, text, border,
 * font and background into bindable properties and child view models, and GetModel writes them
 * back onto a given Badge. Badge images are kept inside Directories.Images: a file picked in the
 * dialog, or a path from another folder assigned to ImagePath, is copied there first. The two
 * colour pickers push chosen colours into Background and Border.BorderBrush through handlers
 * attached in SetModel, and every property setter raises change notification.
 */
#region

using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Common;
using ZenreVex.Model;
using Common.Helpers;
using ZenreVex.Common;

#endregion

namespace ZenreVex.Config
{
    public class BadgeViewModel : MultiEntityViewModel<Badge>
    {
        public BadgeViewModel(Badge model)
            : base(model)
        {
        }

        /// <summary>
        /// Rebuilds every child view model from the badge, so bindings to Expression, Border,
        /// FontOptions and both pickers get new instances each time this runs.
        /// </summary>
        public override void SetModel(Badge model)
        {
            base.SetModel(model);

            // Setting ImagePath also sets ImageFileName through its setter; the next line then
            // overwrites that with the model's own stored name.
            ImagePath = Directories.Images + @"\" + model.ImageFileName;
            ImageFileName = model.ImageFileName;

            // startLevel is true and ShouldBeBoolean is set, which marks the badge condition as an
            // expression expected to give a boolean.
            Expression = new StatisticalExpressionViewModel(model.StatisticalExpression, startLevel: true)
            {
               ShouldBeBoolean = true
            };
            Text = model.Text;

            Border = new BorderOptionsViewModel(model.Border);
            FontOptions = new FontOptionsViewModel(model.FontOptions);
            // Each picker starts from the badge's colour and writes the colour chosen in it back.
            BackgroundPicker = new ColorPickerViewModel(model.Background);
            BackgroundPicker.SelectedColorChanged += SetBackground;
            BorderBrushPicker = new ColorPickerViewModel(model.Border.Brush);
            // The border picker writes into the Border child view model, so its colour reaches the
            // badge only through Border.GetModel.
            BorderBrushPicker.SelectedColorChanged += color => Border.BorderBrush = color;
            // The handler is already attached, so if the picker raises SelectedColorChanged here,
            // SetBackground runs; the next line sets Background directly either way.
            BackgroundPicker.SelectedColor = model.Background;
            Background = model.Background;
        }

        /// <summary>
        /// Copies the edited values onto the badge passed in and returns that same object; the
        /// nested parts come from each child's GetModel.
        /// </summary>
        public override Badge GetModel( Badge model)
        {
            base.GetModel(model);

            model.ImageFileName = ImageFileName;
            model.StatisticalExpression = Expression.GetModel();
            model.Text = Text;
            model.Border = Border.GetModel();
            model.Background = Background;
            model.FontOptions = FontOptions.GetModel();

            // IsText is derived rather than edited: Text "Fish" gives true, while null, empty or "
            // " gives false.
            model.IsText = !string.IsNullOrWhiteSpace(Text);
            return model;
        }

        private string backgroundImagePath;

        public string ImagePath
        {
        get => backgroundImagePath;
            set
            {
                // An image chosen outside the images folder (the image dialog) is copied into it,
                // as ChangeImageCommand does; the badge keeps the copy.
                if (value != null && FileHelper.GetDirFromPath(value) != Directories.Images)
                {
                    CopyImage(value);
                    return;
                }
                backgroundImagePath = value;
                ImageFileName = FileHelper.GetJustFileName(value);
                RaisePropertyChanged(nameof(ImagePath));
            }
        }

        private string imageFileName;

        public string ImageFileName
        {
        get => imageFileName;
            set
            {
                imageFileName = value;
                RaisePropertyChanged(nameof(ImageFileName));
            }
        }

        private StatisticalExpressionViewModel expression;

        public StatisticalExpressionViewModel Expression
        {
        get => expression;
            set
            {
                expression = value;
                RaisePropertyChanged(nameof(Expression));
            }
        }

        private string text;

        public string Text
        {
        get => text;
            set
            {
                text = value;
                RaisePropertyChanged(nameof(Text));
            }
        }

        private ColorPickerViewModel borderBrushPicker;

        public ColorPickerViewModel BorderBrushPicker
        {
        get => borderBrushPicker;
            set
            {
                borderBrushPicker = value;
                RaisePropertyChanged(nameof(BorderBrushPicker));
            }
        }

        private string background;

        public string Background
        {
        get => background;
            set
            {
                background = value;
                RaisePropertyChanged(nameof(Background));
            }
        }

        private ColorPickerViewModel backgroundPicker;

        public ColorPickerViewModel BackgroundPicker
        {
        get => backgroundPicker;
            set
            {
                backgroundPicker = value;
                RaisePropertyChanged(nameof(BackgroundPicker));
            }
        }

        private FontOptionsViewModel fontOptions;

        public FontOptionsViewModel FontOptions
        {
        get => fontOptions;
            set
            {
                fontOptions = value;
                RaisePropertyChanged(nameof(FontOptions));
            }
        }

        private BorderOptionsViewModel border;

        public BorderOptionsViewModel Border
        {
        get => border;
            set
            {
                border = value;
                RaisePropertyChanged(nameof(Border));
            }
        }

        /// <summary>
        /// Each read of these properties builds a new RelayCommand.
        /// </summary>
        public ICommand ChangeImageCommand => new RelayCommand(ChangeImageExecute);

        public ICommand OpenExpressionHelperCommand => new RelayCommand(OpenExpressionHelperExecute);

        public void OpenExpressionHelperExecute()
        {
            UrlHelper.OpenUrl(ConfigLanguage.I.Language == Languages.English ?
                            "http://help.example/Help/Index/ExpressionSyntax" :
                            "http://help.example/Help/Index/ExpressionSyntax", logSession:
                            LogSessions.Main);
        }

        /// <summary>
        /// Does nothing when the dialog returns null or an empty list; otherwise only the first
        /// chosen file is copied into the images folder.
        /// </summary>
        private void ChangeImageExecute()
        {
            var files = Workflow.Get<IFileDialogs>().ChooseFiles(false, FileDialogHelper.ImageFilter);
            if (files == null)
            {
                return;
            }

            var file = files.FirstOrDefault();
            if (file == null)
            {
                return;
            }

            CopyImage(file);
        }

        private void CopyImage(string file)
        {
            var copyToPath = FileHelper.GetFilePathInAnotherDir(file, Directories.Images);
            // The images folder is created on demand before the copy.
            DirectoryHelper.CreateIfNotExists(FileHelper.GetDirFromPath(copyToPath));
            try
            {
                // Overwrite is set, so an existing file at the target path is replaced.
                File.Copy( file, copyToPath,true );
            }
            catch ( Exception e )
            {
                // After a failed copy the error text is shown, and ImagePath and ImageFileName
                // keep their previous values.
                MessageBox.Show( e.Message );
                return;
            }
            // copyToPath is built in Directories.Images, so the setter takes its storing branch
            // instead of copying again.
            ImagePath = copyToPath;

            ImageFileName = FileHelper.GetJustFileName(copyToPath);
        }

        private void SetBackground(string color)
        {
            Background = color;
        }
    }
}
