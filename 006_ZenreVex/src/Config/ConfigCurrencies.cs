/*
 * Stores the ratios that convert euro, pound, yuan and rupee amounts to US dollars, plus the main
 * display currency, as protobuf members. A single instance is loaded lazily through I. The static
 * constructor caches MainUnits from the main currency. It refreshes that cache whenever a
 * SingletonChanged<ConfigCurrencies> event is published, so readers of MainUnits follow the
 * current choice.
 */
#region

using System;
using System.Runtime.CompilerServices;
using Common;
using Common.CompositeEvents;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.Poker;
using ProtoBuf;

#endregion

namespace ZenreVex.Config
{
    [ProtoContract]
    public class ConfigCurrencies : SingleFileObject<ConfigCurrencies>
    {
        public static AmountUnits MainUnits;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static ConfigCurrencies()
        {
            MainUnits = I.MainCurrency.ToAmountUnits();
            // The handler ignores the event payload and re-reads I.MainCurrency.
            Workflow.EventAggregator.GetEvent<SingletonChanged<ConfigCurrencies>>().Subscribe(
                a => { MainUnits = I.MainCurrency.ToAmountUnits(); }
                );
        }

        /// <summary>
        /// Embedded rupee and yuan rates, the ratios' values until others are saved.
        /// </summary>
        public const double RupeeToUsdRatioEmbeded = 0.015151515151515152;
        public const double YuanToUsdRatioEmbeded = 0.15082956259426847;

        private static ConfigCurrencies i;

        public static ConfigCurrencies I => i ?? ( i = new ConfigCurrencies().Load() );

        private double euroToUsdRatio;


        /// <summary>
        /// Protobuf member numbers identify these values in saved data, so they must stay fixed
        /// even if a property is renamed.
        /// </summary>
        [ProtoMember(1)]
        public double EuroToUsdRatio
        {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => euroToUsdRatio;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set => euroToUsdRatio = value;
        }

        private double pountToUsdRatio;


        [ProtoMember(2)]
        public double PountToUsdRatio
        {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => pountToUsdRatio;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set => pountToUsdRatio = value;
        }

        // Amounts are shown in dollars until another main currency is chosen.
        private Currencies mainCurrency = Currencies.Dollar;

        [ProtoMember(3)]
        public Currencies MainCurrency
        {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => mainCurrency;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set => mainCurrency = value;
        }

        /// <summary>
        /// Yuan and rupee start at the embedded rates; the euro and pound fields have no
        /// initializer and start at 0.
        /// </summary>
        private double yuanToUSDRatio = YuanToUsdRatioEmbeded;

        [ProtoMember(4)]
        public double YuanToUSDRatio
        {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => yuanToUSDRatio;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set => yuanToUSDRatio = value;
        }

        private double rupeeToUsdRatio = RupeeToUsdRatioEmbeded;

        [ProtoMember(5)]
        public double RupeeToUsdRatio
        {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => rupeeToUsdRatio;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set => rupeeToUsdRatio = value;
        }
    }
}
