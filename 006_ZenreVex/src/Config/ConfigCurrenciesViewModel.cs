/*
 * Holds an editable copy of a ConfigCurrencies model for a settings page. SetModel copies the
 * model's values into the properties, and GetModel writes them back into a given model and returns
 * it. The euro and pound ratios and the main currency pass through unchanged. The yuan and rupee
 * ratios are shown inverted, as amounts per USD, and are inverted again on save.
 */
using System;
using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.Config
{
    public class ConfigCurrenciesViewModel : ConfigViewModelBase<ConfigCurrencies>
    {
        public ConfigCurrenciesViewModel(ConfigCurrencies model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
        }

        #region AvailableCurrencieses

        /// <summary>
        /// Unlike the other properties here, assigning this list makes no RaisePropertyChanged
        /// call.
        /// </summary>
        List<Currencies> availableCurrencieses;

        public List<Currencies> AvailableCurrencieses
        {
            get { return availableCurrencieses; }
            set { availableCurrencieses = value; }
        }

        #endregion

        #region EuroToUsdRatio

        double euroToUsdRatio;

        public double EuroToUsdRatio
        {
            get { return euroToUsdRatio; }
            set
            {
                euroToUsdRatio = value;
                RaisePropertyChanged(()=>EuroToUsdRatio);
            }
        }

        #endregion

        #region PountToUsdRatio

        double pountToUsdRatio;

        public double PountToUsdRatio
        {
            get { return pountToUsdRatio; }
            set
            {
                pountToUsdRatio = value;
                RaisePropertyChanged(()=>PountToUsdRatio);
            }
        }

        #endregion

        #region USDToIndianRupeeRatio

        double usdToIndianRupeeRatio;

        public double USDToIndianRupeeRatio
        {
            get { return usdToIndianRupeeRatio; }
            set
            {
                usdToIndianRupeeRatio = value;
                RaisePropertyChanged(()=>USDToIndianRupeeRatio);
            }
        }

        #endregion

        #region USDToYuanRatio

        double usdToYuanRatio;

        public double USDToYuanRatio
        {
            get { return usdToYuanRatio; }
            set
            {
                usdToYuanRatio = value;
                RaisePropertyChanged(()=>USDToYuanRatio);
            }
        }

        #endregion

        #region MainCurrency

        Currencies mainCurrency;

        public Currencies MainCurrency
        {
            get { return mainCurrency; }
            set
            {
                mainCurrency = value; 
                RaisePropertyChanged(()=>MainCurrency);
            }
        }

        #endregion

        public override void SetModel(ConfigCurrencies model)
        {
            EuroToUsdRatio = model.EuroToUsdRatio;
            PountToUsdRatio = model.PountToUsdRatio;
            MainCurrency = model.MainCurrency;

            // The model stores foreign-to-USD ratios, and inverting gives the per-USD amount shown
            // to the user, rounded to two decimals. For YuanToUSDRatio 0.1449, 1/0.1449 = 6.9013,
            // which becomes 6.9. A stored 0 gives infinity, because double division does not
            // throw.
            USDToYuanRatio = Math.Round(1 / model.YuanToUSDRatio, 2);
            USDToIndianRupeeRatio = Math.Round(1 / model.RupeeToUsdRatio, 2);
        }

        public override ConfigCurrencies GetModel(ConfigCurrencies model)
        {
            model.EuroToUsdRatio = EuroToUsdRatio;
            model.PountToUsdRatio = PountToUsdRatio;
            model.MainCurrency = MainCurrency;

            // This inverts back without rounding, so an unedited value may not come back exactly:
            // 6.9 is saved as 1/6.9 = 0.144928 rather than 0.1449.
            model.YuanToUSDRatio = 1 / USDToYuanRatio;
            model.RupeeToUsdRatio = 1 / USDToIndianRupeeRatio;

            return model;
        }
    }
}
