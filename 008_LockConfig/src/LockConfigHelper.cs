/*
 * Builds a locked pack from the locally saved filters, expression stats, HUD profiles and popup
 * profiles. LockConfig goes through each kind's folder in turn and loads every file. It skips base
 * entities, already locked ones and repeated Ids, then stamps the pack Id and name and the
 * visibility flags from LockConfigOptions. Results go under a fresh folder named after the pack in
 * the current directory, keeping each source subfolder layout. Filters and expression stats are
 * always encrypted with the pack key and IV under the locked extension; HUD and popup profiles are
 * encrypted only when RemoveIfNotPurchased is set. Per-kind counts come back in a
 * LockConfigResult.
 */
using Common;
using ClientServerCommon;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.Model;
using System;
using System.Collections.Generic;
using System.IO;

namespace LockConfig
{
    public class LockConfigHelper
    {
        /// <summary>
        /// Runs the four passes in a fixed order (filters, expression stats, HUD profiles, popup
        /// profiles), each with its own duplicate-Id set, and returns how many entities of each
        /// kind were written.
        /// </summary>
        public static LockConfigResult LockConfig(LockConfigOptions options)
        {
            // For PackName "Main" and PackId "7" the output root is the current directory plus
            // "\Main[7]".
            string tempDir = $@"{Environment.CurrentDirectory}\{options.PackName}[{options.PackId}]";
            // Clearing the folder first means the output holds only files written by this run.
            DirectoryHelper.DeleteIfExists(tempDir);

            string tempFiltersDir = $@"{tempDir}{PathsProvider.GetRelativeDir<Filter>()}";
            string tempExpressionStatsDir = $@"{tempDir}{PathsProvider.GetRelativeDir<ExpressionStat>()}";
            string tempHudProfilesDir = $@"{tempDir}{PathsProvider.GetRelativeDir<HudProfile>()}";
            string tempPopupProfilesDir = $@"{tempDir}{PathsProvider.GetRelativeDir<PopupProfile>()}";
            // Only the filters folder is created here; every other output folder is created per
            // file from the target path's parent directory.
            DirectoryHelper.CreateIfNotExists(tempFiltersDir);

            // Runs before any entity is loaded or serialized in this method.
            ModelModule.LoadProtoMetadata();
            // FILTERS
            int locked = 0;
            // Holds the Id of every filter already written; a later file with the same Id is
            // skipped, so the first one in Directory.GetFiles enumeration order wins.
            HashSet<int> processedFilterIds = new HashSet<int>();

            foreach (string file in Directory.GetFiles(PathsProvider.GetAbsoluteDir<Filter>(), $"*{PathsProvider.GetExtension<Filter>()}", SearchOption.AllDirectories))
            {
                Filter filter = new SaveLoadObjectProto().LoadObject<Filter>(file);
                if (filter == null ||
                    filter.IsBase ||
                    filter.IsLocked ||
                    processedFilterIds.Contains(filter.Id))
                {
                    continue;
                }

                // The loaded object is changed in memory only; the source file is never written
                // back.
                filter.PackId = options.PackId;
                filter.PackName = options.PackName;

                // The hidden-right hand options are added only for limits that were given; a null
                // limit adds nothing.
                if (options.MaxBb != null)
                    filter.HandOptions.Add(HandOptionParameters.BBHiddenRight, options.MaxBb.Value);

                if (options.MaxBuyIn != null)
                    filter.HandOptions.Add(HandOptionParameters.BuyInHiddenRight, options.MaxBuyIn.Value);

                if (options.HideAutoDescriptions)
                {
                    filter.IsAutoDescriptionHidden = true;
                }

                if (options.HideFiltersInEditor)
                    filter.IsHiddenInEditor = true;

                // Maps the source path into the output folder with the locked extension, so
                // subfolders under the source directory are recreated beneath tempFiltersDir.
                var encryptedFileName = GetEncryptedFileName<Filter>(file, tempFiltersDir);
                DirectoryHelper.CreateIfNotExists(Path.GetDirectoryName(encryptedFileName));
                // Filters are always written encrypted, whatever RemoveIfNotPurchased says.
                File.WriteAllBytes(encryptedFileName, SymmetricCryptHelper.Encrypt(ProtoHelper.SerializeToBytes(filter), PacksProvider.Key, PacksProvider.IV));

                processedFilterIds.Add(filter.Id);
                // Counts only filters actually written, not files scanned.
                locked++;
            }

            // EXPRESSION STATS
            List<int> es_processedIds = new List<int>();
            foreach (string filePath in Directory.GetFiles(PathsProvider.GetAbsoluteDir<ExpressionStat>(), $"*{PathsProvider.GetExtension<ExpressionStat>()}", SearchOption.AllDirectories))
            {
                ExpressionStat expStat = new SaveLoadObjectProto().LoadObject<ExpressionStat>(filePath);
                // Same skip rules as filters: null, base, locked or an Id already seen.
                if (expStat != null && !expStat.IsBase && !expStat.IsLocked)
                    if (!es_processedIds.Contains(expStat.Id))
                    {
                        expStat.PackId = options.PackId;
                        expStat.PackName = options.PackName;
                        if (options.HideExpressionStatsInEditor)
                            expStat.IsHiddenInEditor = true;

                        var encryptedFileName = GetEncryptedFileName<ExpressionStat>(filePath, tempExpressionStatsDir);
                        DirectoryHelper.CreateIfNotExists(Path.GetDirectoryName(encryptedFileName));
                        File.WriteAllBytes(encryptedFileName, SymmetricCryptHelper.Encrypt(ProtoHelper.SerializeToBytes(expStat), PacksProvider.Key, PacksProvider.IV));
                        // The length of this list becomes ExpressionStatsLocked, since each Id is
                        // added once per written stat.
                        es_processedIds.Add(expStat.Id);
                    }
            }

            // HUD PROFILES
            HashSet<int> processedHudProfileIds = new HashSet<int>();
            int hudProfilesLocked = 0;

            foreach (string file in Directory.GetFiles(PathsProvider.GetAbsoluteDir<HudProfile>(), $"*{PathsProvider.GetExtension<HudProfile>()}", SearchOption.AllDirectories))
            {
                HudProfile hudProfile = new SaveLoadObjectProto().LoadObject<HudProfile>(file);
                if (hudProfile == null)
                    continue;

                if (hudProfile.IsBase || hudProfile.IsLocked)
                {
                    continue;
                }

                if (processedHudProfileIds.Contains(hudProfile.Id))
                {
                    continue;
                }

                hudProfile.PackId = options.PackId;
                hudProfile.PackName = options.PackName;

                // Hiding the whole profile takes precedence; when it is set, cell and stat page
                // display options are left as loaded.
                if (options.HideHudsPopupsInEditor)
                {
                    hudProfile.IsHiddenInEditor = true;
                }
                else if (options.HideDisplayOptionsInHudEditor)
                {
                    // Marks every cell and stat page item of the profile's popup so their display
                    // options are hidden.
                    hudProfile.Popup.GetAllCells().ForEach(x => x.IsDisplayOptionsHidden = true);
                    hudProfile.Popup.GetAllStatPageItems().ForEach(x => x.IsDisplayOptionsHidden = true);
                }

                // Keeps the original extension here; it is switched to the locked one only in the
                // RemoveIfNotPurchased branch.
                string encryptedPath = file.Replace(PathsProvider.GetAbsoluteDir<HudProfile>(), tempHudProfilesDir);
                DirectoryHelper.CreateIfNotExists(Path.GetDirectoryName(encryptedPath));

                // Only in this branch is the profile flagged, encrypted with the pack key and IV
                // and given the locked extension.
                if (options.RemoveIfNotPurchased)
                {
                    hudProfile.ShouldBeRemovedIfNotPurchased = true;
                    encryptedPath = encryptedPath.Replace(PathsProvider.GetExtension<HudProfile>(), PathsProvider.GetExtensionLocked<HudProfile>());
                    File.WriteAllBytes(encryptedPath, SymmetricCryptHelper.Encrypt(ProtoHelper.SerializeToBytes(hudProfile), PacksProvider.Key, PacksProvider.IV));
                }
                else
                {
                    // Without RemoveIfNotPurchased the profile is stored through SaveObject under
                    // its normal extension.
                    new SaveLoadObjectProto().SaveObject<HudProfile>(encryptedPath, hudProfile);
                }

                processedHudProfileIds.Add(hudProfile.Id);
                hudProfilesLocked++;
            }

            // POPUP PROFILES
            HashSet<int> processedPopupProfileIds = new HashSet<int>();
            int popupProfilesLocked = 0;

            foreach (string file in Directory.GetFiles(PathsProvider.GetAbsoluteDir<PopupProfile>(), $"*{PathsProvider.GetExtension<PopupProfile>()}", SearchOption.AllDirectories))
            {
                PopupProfile popupProfile = new SaveLoadObjectProto().LoadObject<PopupProfile>(file);
                if (popupProfile == null)
                    continue;

                if (popupProfile.IsBase)
                {
                    continue;
                }

                if (popupProfile.IsLocked)
                {
                    continue;
                }

                if (processedPopupProfileIds.Contains(popupProfile.Id))
                {
                    continue;
                }

                popupProfile.PackId = options.PackId;
                popupProfile.PackName = options.PackName;

                // Popup profiles follow the same flag rules as HUD profiles, including the
                // precedence of full hiding over display options.
                if (options.HideHudsPopupsInEditor)
                {
                    popupProfile.IsHiddenInEditor = true;
                }
                else if (options.HideDisplayOptionsInHudEditor)
                {
                    popupProfile.Popup.GetAllCells().ForEach(x => x.IsDisplayOptionsHidden = true);
                    popupProfile.Popup.GetAllStatPageItems().ForEach(x => x.IsDisplayOptionsHidden = true);
                }

                var encryptedPath = file.Replace(PathsProvider.GetAbsoluteDir<PopupProfile>(), tempPopupProfilesDir);
                DirectoryHelper.CreateIfNotExists(Path.GetDirectoryName(encryptedPath));

                // As with HUD profiles, encryption and the locked extension apply only when
                // RemoveIfNotPurchased is set.
                if (options.RemoveIfNotPurchased)
                {
                    popupProfile.ShouldBeRemovedIfNotPurchased = true;
                    encryptedPath = encryptedPath.Replace(PathsProvider.GetExtension<PopupProfile>(), PathsProvider.GetExtensionLocked<PopupProfile>());
                    File.WriteAllBytes(encryptedPath, SymmetricCryptHelper.Encrypt(ProtoHelper.SerializeToBytes(popupProfile), PacksProvider.Key, PacksProvider.IV));
                }
                else
                {
                    new SaveLoadObjectProto().SaveObject<PopupProfile>(encryptedPath, popupProfile);
                }

                processedPopupProfileIds.Add(popupProfile.Id);
                popupProfilesLocked++;
            }

            // Each count is the number of entities written for that kind; skipped files are not
            // counted.
            return new LockConfigResult()
            {
                FiltersLocked = locked,
                HudProfilesLocked = hudProfilesLocked,
                PopupProfilesLocked = popupProfilesLocked,
                ExpressionStatsLocked = es_processedIds.Count
            };
        }

        /// <summary>
        /// Swaps the kind's absolute source directory for outputDir and its extension for the
        /// locked one, so "D\sub\x" plus the normal extension becomes "T\sub\x" plus the locked
        /// extension when D is the source directory and T is outputDir.
        /// </summary>
        public static string GetEncryptedFileName<T>(string initialFileName, string outputDir) where T : MultiEntity =>
            initialFileName.Replace(PathsProvider.GetAbsoluteDir<T>(), outputDir)
                .Replace(PathsProvider.GetExtension<T>(), PathsProvider.GetExtensionLocked<T>());
    }

    /// <summary>
    /// Settings for one LockConfig run; PackId and PackName are stamped on every written entity and
    /// also name the output folder.
    /// </summary>
    public class LockConfigOptions
    {
        public string PackId;

        public string PackName;

        /// <summary>
        /// Null means no BBHiddenRight hand option is added.
        /// </summary>
        public double? MaxBb;

        /// <summary>
        /// Null means no BuyInHiddenRight hand option is added.
        /// </summary>
        public double? MaxBuyIn;

        public bool HideHudsPopupsInEditor;

        public bool HideFiltersInEditor;

        /// <summary>
        /// Expression stats have no setting of their own and follow HideFiltersInEditor.
        /// </summary>
        public bool HideExpressionStatsInEditor => HideFiltersInEditor;

        /// <summary>
        /// Used only when HideHudsPopupsInEditor is false.
        /// </summary>
        public bool HideDisplayOptionsInHudEditor;

        public bool HideAutoDescriptions;

        /// <summary>
        /// Decides both whether HUD and popup profiles are encrypted and whether they carry the
        /// ShouldBeRemovedIfNotPurchased flag.
        /// </summary>
        public bool RemoveIfNotPurchased;
    }

    /// <summary>
    /// Per-kind counts of entities written by one LockConfig run.
    /// </summary>
    public class LockConfigResult
    {
        public int FiltersLocked;

        public int PopupProfilesLocked;

        public int HudProfilesLocked;

        public int ExpressionStatsLocked;
    }
}
