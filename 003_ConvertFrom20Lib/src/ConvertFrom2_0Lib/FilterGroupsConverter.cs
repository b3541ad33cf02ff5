/*
 * Migrates filter groups from old .fgroup files in Config\FilterGroups. Each file is read with the
 * old protobuf model and copied field by field into a new FilterGroup. The result is written with
 * the default protobuf serializer into the directory PathsProvider gives for FilterGroup, under
 * the group's own file name.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using System;

namespace ConvertFrom2_0Lib
{
    public class FilterGroupsConverter
    {
        public void ConvertFilterGroups()
        {
            RefactoredObjectConverter.ConvertAll<Old.FilterGroup>(Environment.CurrentDirectory + "\\Config\\FilterGroups", ".fgroup",
                (oldGroup) =>
                {
                    var group = ConvertFilterGroup(oldGroup);

                    // Reading uses the old protobuf model while saving uses the default one,
                    // because the old files follow the old type layout.
                    new SaveLoadObjectProto().SaveObject(Environment.CurrentDirectory + PathsProvider.GetRelativeDir<FilterGroup>() + "\\" + group.GetFileName(), group);
                }, saveLoadObject: new SaveLoadObjectProto(Old.ProtobufOldModel.Model));
        }

        public FilterGroup ConvertFilterGroup(Old.FilterGroup oldGroup)
        {
            return new FilterGroup()
            {
                Abbreviation = oldGroup.Abbreviation,
                Color = oldGroup.Color,
                Description = oldGroup.Description,
                FilterId = oldGroup.FilterId,
                Id = oldGroup.Id,
                IsBase = oldGroup.IsBase,
                IsWeak = oldGroup.IsWeak,
                Name = oldGroup.Name,
            };
        }
    }
}
