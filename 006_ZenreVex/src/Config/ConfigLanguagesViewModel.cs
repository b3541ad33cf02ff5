/*
 * Presents the language choice held in a ConfigLanguage model. Changing it through the Language
 * setter outside of SetModel tells the user that a restart is needed and saves the model at once.
 * SetModel raises the updateInProcess flag so that loading a value does not trigger that dialog
 * and save.
 */
using System.Collections.Generic;
using Common;

namespace ZenreVex.Config
{
    public class ConfigLanguagesViewModel : ConfigViewModelBase<ConfigLanguage>
    {
        public List<Common.Languages> AvailableLanguages
        {
            get
            {
                return new List<Common.Languages>
                { 
                    Common.Languages.English,
                    Common.Languages.Русский
                };
            }
        }

        #region Language

        private Common.Languages language;

        public Common.Languages Language
        {
            get { return language; }
            set
            {
                // Reassigning the current value returns early, so the notification, the dialog and
                // the save do not run.
                if (language == value)
                    return;

                language = value;
                RaisePropertyChanged("Language");

                if (!updateInProcess)
                {
                    Workflow.Get<IMessageDialogService>().ShowOkDialog("Restart application to apply language");
                    GetModel().Save();
                }
            }
        }

        #endregion

        private bool updateInProcess = false;

        public ConfigLanguagesViewModel(ConfigLanguage model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
        }

        public override void SetModel(ConfigLanguage model)
        {
            updateInProcess = true;
            Language = model.CustomLanguage ?? Common.LanguageHelper.GetDefaultLanguage();
            updateInProcess = false;
        }

        public override ConfigLanguage GetModel(ConfigLanguage model)
        {
            // Picking the default language stores null, so the saved object keeps following
            // whatever GetDefaultLanguage returns later instead of fixing today's default.
            if (Language == Common.LanguageHelper.GetDefaultLanguage())
                model.CustomLanguage = null;
            else
                model.CustomLanguage = Language;

            return model;
        }
    }
}
