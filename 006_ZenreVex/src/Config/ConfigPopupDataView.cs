/*
 * Persisted settings for statistics shown in popups, serialized by protobuf-net field tags and
 * reached through a shared instance that is created and loaded on first access.
 */
using System;




using Common;

using ProtoBuf;



namespace ZenreVex.Config

{
    [Serializable]

    [ViewModel(typeof(ConfigPopupDataViewViewModel))]

    [AutoView]

    [ProtoContract]

    [Config]

    public class ConfigPopupDataView : SingleFileObject<ConfigPopupDataView>

    {

        private static ConfigPopupDataView instance;



        public static ConfigPopupDataView I
        {
            // The null-coalescing assignment creates and loads the object once, and later reads
            // return the cached instance.
            get { return instance ?? (instance = new ConfigPopupDataView().Load()); }
        }



        #region Ctor



        public ConfigPopupDataView()

        {

        }



        #endregion



        #region Statistics

        /// <summary>
        /// The initializer is true, so IsRequired lets a saved false be written and restored rather
        /// than reverting to true on load.
        /// </summary>
        [ProtoMember(1, IsRequired = true)]
        public bool ShowAutoVsHero = true;

        [ProtoMember(2, IsRequired = true)]
        public int MinOppsToShowAutoVsHero = 40;

        [ProtoMember(3, IsRequired = true)]
        public int MinOppsToSubstituteByAutoVsHero = 120;

        [ProtoMember(4)]

        public bool AddLeadingZeroToSingleDigitStats = false;



        #endregion



    }

}
