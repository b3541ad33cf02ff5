/*
 * Persisted settings for how statistics are shown on the HUD, serialized by protobuf-net field
 * tags and reached through a shared instance that is created and loaded on first access.
 */
using Common;

using ProtoBuf;

using System;



namespace ZenreVex.Config

{

    [Serializable]

    [ViewModel(typeof(ConfigHudDataViewViewModel))]

    [AutoView]

    [Config]

    [ProtoContract]

    public class ConfigHudDataView : SingleFileObject<ConfigHudDataView>

    {

        private static ConfigHudDataView instance;



        public static ConfigHudDataView I
        {
            // The null-coalescing assignment creates and loads the object once, and later reads
            // return the cached instance.
            get { return instance ?? (instance = new ConfigHudDataView().Load()); }
        }



        #region Ctor



        public ConfigHudDataView()

        {

        }



        #endregion



        #region Statistics

        [ProtoMember(1)]
        public bool ShowOpportunities = false;

        [ProtoMember(6)]

        public bool ShowAutoVsHero = false;

        /// <summary>
        /// IsRequired makes protobuf-net write the value even when it is 0, so a saved 0 survives a
        /// reload instead of becoming the initializer's 40.
        /// </summary>
        [ProtoMember(4, IsRequired = true)]

        public int MinOppsToShowAutoVsHero = 40;

        [ProtoMember(5, IsRequired = true)]

        public int MinOppsToSubstituteByAutoVsHero = 120;

        [ProtoMember(7)]

        public bool AddLeadingZeroToSingleDigitStats = false;



        #endregion



    }

}
