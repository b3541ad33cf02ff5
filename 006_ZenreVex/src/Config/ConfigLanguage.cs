using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    [ProtoContract]
    public class ConfigLanguage : SingleFileObject<ConfigLanguage>
    {
        private static ConfigLanguage instance;
        public static ConfigLanguage I
        {
            // The first access loads the settings from file, and later accesses reuse that
            // instance.
            get { return instance ?? (instance = new ConfigLanguage().Load()); }
        }

        // Existing objects, that doesn't have language field will be treated as default objects 
        // and get the default language
        [ProtoMember(1)]
        public Common.Languages? CustomLanguage;

        public Common.Languages Language
        {
            get
            {
                // A null value tracks the current default language rather than a fixed one.
                return CustomLanguage ?? Common.LanguageHelper.GetDefaultLanguage();
            }
        }
    }
}
