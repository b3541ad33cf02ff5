/*
 * Performs a one-shot migration of a single config file. It loads the old type from a path
 * relative to the current directory, calls its Convert, saves the new config and then deletes the
 * old file.
 */
using Common;
using ZenreVex.Config;
using System;
using System.Linq;
using System.Text;

namespace ConvertFrom2_0Lib
{
    public class ConfigConverter
    {
        public static TNew ConvertConfig<TOld, TNew>(string relativePath, ISaveLoadObjectService iLoadObjectService = null)
            where TOld : Old.IOldConvert<TNew> where TNew : SingleFileObject<TNew>, new()
        {
            try
            {
                // A missing file returns null. Since the file is deleted after a successful run,
                // repeating the conversion also returns null.
                if (!System.IO.File.Exists(Environment.CurrentDirectory + relativePath))
                    return null;

                // XML is the default loader. Callers whose old file is protobuf pass their own
                // service.
                var loadService = iLoadObjectService ?? new SaveLoadObjectXML();

                var oldConfig = loadService.LoadObject<TOld>(Environment.CurrentDirectory + relativePath);

                var config = oldConfig.Convert();

                config.Save();

                // The old file is removed only after Save returns, so a failure leaves it in place
                // for another attempt.
                FileHelper.RemoveIfExists(Environment.CurrentDirectory + relativePath);

                return config;
            }
            catch (Exception exc)
            {
                // Any exception is logged with both type names and the path, and the method
                // returns null instead of rethrowing.
                Logger.Main.LogException("Error when convert " + typeof(TOld) +" to " + typeof(TNew) + " from \n" + relativePath, exc);
                return null;
            }
        }

        public static ConfigColorMarkers ConvertConfigColorMarkers()
        {
            return ConfigConverter.ConvertConfig<Old.ConfigColorMarkers, ConfigColorMarkers>("\\Config\\colorMarkers.cg");
        }
    }
}
