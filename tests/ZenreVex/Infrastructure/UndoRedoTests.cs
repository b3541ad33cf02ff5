using System.Collections.Generic;
using System.Linq;
using Common;
using Common.ObjectCopier;
using ProtoBuf;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;

namespace CalsaLia.Tests.ZenreVex.Infrastructure
{
    public class UndoRedoTests
    {
        // Pushes its inverse before changing, the way the editor's cells do (IncrementColumnSpan).
        private class Span
        {
            public readonly UndoRedoManager Manager = new UndoRedoManager();
            public int Value;

            public void Increment(int delta)
            {
                // Running this inverse calls Increment again, which pushes once more. That push
                // becomes the redo step, since nothing else records one.
                Manager.Push(new UndoRedoOperation<Span>(x => x.Increment(-delta)), this);
                Value += delta;
            }
        }

        [Fact]
        public void UndoReversesAChangeAndRedoAppliesItAgain()
        {
            var span = new Span();
            span.Increment(2);
            span.Increment(3);

            // Undo runs Increment(-3), so 5 becomes 2 and a +3 waits as the redo.
            span.Manager.Undo();
            Assert.Equal(2, span.Value);
            Assert.True(span.Manager.HasRedoOperations);

            span.Manager.Undo();
            Assert.Equal(0, span.Value);
            Assert.False(span.Manager.HasUndoOperations);

            // The redos run +2 and then +3, taking the value from 0 to 2 to 5, and their pushes
            // refill the undo side.
            span.Manager.Redo();
            span.Manager.Redo();
            Assert.Equal(5, span.Value);
            Assert.False(span.Manager.HasRedoOperations);
            Assert.True(span.Manager.HasUndoOperations);
        }

        [Fact]
        public void ChangesInsideNestedTransactionsUndoAndRedoAsOneStep()
        {
            var span = new Span();
            // The inner transaction joins the outer one. The pushes of 1, 10 and 100 become a
            // single step, so one Undo takes 111 back to 0 and leaves nothing to undo.
            using (new UndoTransaction(span.Manager, "outer"))
            {
                span.Increment(1);
                using (new UndoTransaction(span.Manager, "inner"))
                {
                    span.Increment(10);
                }
                span.Increment(100);
            }
            // An empty transaction adds no step.
            using (new UndoTransaction(span.Manager)) { }

            span.Manager.Undo();
            Assert.Equal(0, span.Value);
            Assert.False(span.Manager.HasUndoOperations);

            span.Manager.Redo();
            Assert.Equal(111, span.Value);
        }

        [Fact]
        public void ANewChangeAfterUndoDropsTheRedoHistory()
        {
            var span = new Span();
            span.Increment(1);
            span.Manager.Undo();

            // A push made outside Undo and Redo clears the redo side, so the undone +1 can no
            // longer come back.
            span.Increment(7);

            Assert.False(span.Manager.HasRedoOperations);
            // Only the +7 step remains, and undoing it returns the value to 0.
            span.Manager.Undo();
            Assert.Equal(0, span.Value);
        }

        /// <summary>
        /// Just enough of a scope for the helper: a manager of its own and a Parent link to follow.
        /// </summary>
        private class Scope : IUndoRedoScope, IHasParent
        {
            public UndoRedoManager UndoRedoManager { get; } = new UndoRedoManager();
            public object Parent { get; set; }
        }

        [Fact]
        public void UndoFromAViewGoesToTheNearestScopeThatHasSomethingToUndo()
        {
            var outer = new Scope();
            var inner = new Scope { Parent = outer };
            var log = new List<string>();
            // The pushed action ignores its target, so null is passed.
            outer.UndoRedoManager.Push<object>(x => log.Add("outer"), null);

            // The inner scope has nothing to undo, so the helper follows the Parent link and
            // undoes the outer scope's step.
            UndoRedoHelper.ExecuteUndo(inner);
            Assert.Equal(new[] { "outer" }, log);

            inner.UndoRedoManager.Push<object>(x => log.Add("inner"), null);
            // Once the inner scope has a step of its own, that step is the one undone.
            UndoRedoHelper.ExecuteUndo(inner);
            Assert.Equal(new[] { "outer", "inner" }, log);
        }

        /// <summary>
        /// Options carries protobuf-net contract attributes; it is the model handed, together with
        /// an ObjectCopierProto, to UndoRedoHelper.SetModel below.
        /// </summary>
        [ProtoContract]
        public class Options
        {
            [ProtoMember(1)] public int Size;
        }

        private class OptionsViewModel : ViewModelBase<Options>
        {
            public int Size;

            public OptionsViewModel(Options model) : base(model) { }

            public override void SetModel(Options model) => Size = model.Size;

            public override Options GetModel(Options model) => new Options { Size = Size };
        }

        [Fact]
        public void ReplacingAViewModelsModelCanBeUndoneAndRedone()
        {
            var manager = new UndoRedoManager();
            var vm = new OptionsViewModel(new Options { Size = 1 });

            // Undo brings Size back to 1, so the helper has kept the previous model; redo puts 5
            // back.
            UndoRedoHelper.SetModel(vm, new Options { Size = 5 }, manager, new ObjectCopierProto());
            Assert.Equal(5, vm.Size);

            manager.Undo();
            Assert.Equal(1, vm.Size);

            manager.Redo();
            Assert.Equal(5, vm.Size);
        }
    }
}
