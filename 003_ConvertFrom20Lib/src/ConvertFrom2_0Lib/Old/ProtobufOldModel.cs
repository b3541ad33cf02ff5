using Common;
using ProtoBuf.Meta;

namespace ConvertFrom2_0Lib.Old
{
    /// <summary>
    /// The protobuf model the 2.0 files are read with. It is a model of its own, apart from
    /// RuntimeTypeModel.Default that the current classes are loaded into, so the old classes,
    /// which reuse the current names and field numbers, never share a model with them.
    /// </summary>
    public static class ProtobufOldModel
    {
        public static readonly RuntimeTypeModel Model = CreateModel();

        private static RuntimeTypeModel CreateModel()
        {
            RuntimeTypeModel model = RuntimeTypeModel.Create();
            // NestedList has no parameterless constructor: the rows of actions are made without one.
            model.Add(typeof(NestedList<ActionInFilter>), true).UseConstructor = false;
            return model;
        }
    }
}
