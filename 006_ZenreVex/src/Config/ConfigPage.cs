using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Config
{
    /// <summary>
    /// A page of the settings window (ConfigView): its title and its view model, which is made
    /// the first time the page is asked for it.
    /// </summary>
    public class ConfigPage
    {
        public const string AliasesTitle = "Aliases";

        private readonly Func<object> createViewModel;
        private object viewModel;

        public ConfigPage(string title, Func<object> createViewModel, Type configType = null)
        {
            Title = title;
            ConfigType = configType;
            this.createViewModel = createViewModel;
        }

        public string Title { get; }

        /// <summary> The settings class of a page found through its [Config] and [ViewModel] attributes. </summary>
        public Type ConfigType { get; }

        public bool IsCreated => viewModel != null;

        public object ViewModel => viewModel ?? (viewModel = createViewModel());

        /// <summary>
        /// The databases and auto-import pages, a page for each settings class marked [Config]
        /// that names its view model in [ViewModel], then the languages, currencies, notes icon,
        /// maintenance and aliases pages.
        /// </summary>
        public static List<ConfigPage> CreatePages()
        {
            var pages = new List<ConfigPage>
            {
                new ConfigPage("Databases", CreateDatabasesViewModel),
                new ConfigPage("Auto Import", () => new ConfigAutoImportViewModel(ConfigAutoImport.I))
            };
            pages.AddRange(typeof(ConfigPage).Assembly.GetTypes()
                .Where(x => x.IsDefined(typeof(ConfigAttribute), false) && x.IsDefined(typeof(ViewModelAttribute), false))
                .Select(x => new ConfigPage(ToWords(Regex.Replace(x.Name, "^Config", "")), () => CreateViewModel(x), x))
                .OrderBy(x => x.Title));
            pages.Add(new ConfigPage("Languages", () => new ConfigLanguagesViewModel(ConfigLanguage.I)));
            pages.Add(new ConfigPage("Currencies", () => new ConfigCurrenciesViewModel(ConfigCurrencies.I)
            {
                AvailableCurrencieses = new List<Currencies> { Currencies.Dollar, Currencies.Euro, Currencies.Pound, Currencies.IndianRupee, Currencies.Yuan }
            }));
            pages.Add(new ConfigPage("Notes Icon", () => new ConfigNotesIconViewModel(ConfigNotesIcon.I)));
            pages.Add(new ConfigPage("Maintenance", CreateMaintenanceViewModel));
            pages.Add(new ConfigPage(AliasesTitle, () => new ConfigPlayerAliasesViewModel
            {
                Aliases = Workflow.Get<Repository<PlayerAlias>>().ListObjects.Select(x => new PlayerAliasViewModel(x)).ToObservableCollection()
            }));
            return pages;
        }

        /// <summary>
        /// The view model that the settings class names in [ViewModel], over the class's shared
        /// instance (its static I), which the view model saves.
        /// </summary>
        public static object CreateViewModel(Type configType)
        {
            object model = configType.GetProperty("I", BindingFlags.Public | BindingFlags.Static).GetValue(null);
            return Activator.CreateInstance(configType.GetCustomAttribute<ViewModelAttribute>().Type, model, true, null);
        }

        /// <summary>
        /// Saves each page made so far whose settings changed (ConfigViewModelBase.SaveIfChanged),
        /// and the aliases.
        /// </summary>
        public static void Save(IEnumerable<ConfigPage> pages)
        {
            foreach (object pageViewModel in pages.Where(x => x.IsCreated).Select(x => x.ViewModel))
            {
                if (pageViewModel is ConfigPlayerAliasesViewModel aliases)
                    aliases.Save();
                else
                    pageViewModel.GetType().GetMethod("SaveIfChanged")?.Invoke(pageViewModel, null);
            }
        }

        /// <summary> "ShowOpponentsCards" reads "Show Opponents Cards". </summary>
        public static string ToWords(string name)
        {
            return Regex.Replace(name, "(?<=[a-z0-9])(?=[A-Z])", " ");
        }

        private static object CreateDatabasesViewModel()
        {
            var databases = new ConfigDatabasesViewModel();
            // Lists the bundled server's databases once it answers; nothing waits for it.
            databases.Load();
            return databases;
        }

        private static object CreateMaintenanceViewModel()
        {
            var filters = new FiltersMaintainaceViewModel();
            filters.OnLoaded();
            return new ConfigMaintainanceViewModel { FiltersMaintainance = filters };
        }
    }
}
