/*
 * Checks the service locator and event helpers on the static Workflow. These cover instances
 * registered by type or by name, lazy creation of classes, null or an automatic mock for
 * unregistered interfaces, and subscribing and publishing through the same event aggregator.
 * Workflow is shared by all tests, so each test uses types no other test touches and puts back
 * anything it changes.
 */
using System;
using System.Collections.Generic;
using Common;
using Microsoft.Practices.Prism.Events;
using Xunit;

namespace CalsaLia.Tests.Common
{
    public class WorkflowTests
    {
        // Private types keep these registrations apart from anything other tests register.
        public interface IService { int Value { get; } }
        private class Service : IService { public int Value { get; set; } }
        public class Created { }
        public interface INeverRegistered { int Value { get; } }
        public interface IOnlyNamed { }
        private class Named : IOnlyNamed { }
        /// <summary>
        /// An event type used only here, so no other subscriber sees its payloads.
        /// </summary>
        private class Announced : CompositePresentationEvent<string> { }

        [Fact]
        public void RegisteredInstanceIsFoundByItsRegisteredType()
        {
            var service = new Service { Value = 7 };
            // Registered under IService, the key used by every lookup below.
            Workflow.RegisterInstance<IService>(service);

            Assert.Same(service, Workflow.GetOrThrow<IService>());
            Assert.Same(service, Workflow.Get<IService>());
            Assert.True(Workflow.IsInitialized<IService>());
            // Registered as the interface, so the class is a different key.
            Assert.False(Workflow.IsInitialized<Service>());
        }

        [Fact]
        public void GetCreatesAClassOnceButGetOrThrowNeverCreates()
        {
            // Before anything asks for Created, GetOrThrow finds nothing; the first Get makes one
            // and keeps it for every later lookup.
            Assert.Throws<InvalidOperationException>(() => Workflow.GetOrThrow<Created>());

            Created first = Workflow.Get<Created>();
            Assert.NotNull(first);
            Assert.Same(first, Workflow.Get<Created>());
            Assert.Same(first, Workflow.GetOrThrow<Created>());
        }

        [Fact]
        public void MissingInterfaceIsNullUnlessAutoGenerationMakesAMock()
        {
            // An interface cannot be created, so Get gives null until auto generation is switched
            // on.
            Assert.Null(Workflow.Get<INeverRegistered>());
            Assert.Throws<InvalidOperationException>(() => Workflow.GetOrThrow<INeverRegistered>());

            // A static switch: the finally block turns it off again so other tests see the
            // default.
            Workflow.EnableAutoGeneration = true;
            try
            {
                INeverRegistered mock = Workflow.Get<INeverRegistered>();
                Assert.NotNull(mock);
                Assert.Equal(0, mock.Value);
            }
            finally
            {
                Workflow.EnableAutoGeneration = false;
            }
        }

        [Fact]
        public void NamedInstanceIsSeparateFromTheUnnamedOne()
        {
            var named = new Named();
            // Registered only under the name first, so the unnamed slot and other names stay
            // empty.
            Workflow.RegisterInstance<IOnlyNamed>(named, "first");

            Assert.Same(named, Workflow.Get<IOnlyNamed>("first"));
            Assert.Null(Workflow.Get<IOnlyNamed>("second"));
            Assert.False(Workflow.IsInitialized<IOnlyNamed>());
        }

        [Fact]
        public void SubscriberGetsWhatIsPublishedOnTheEventAggregator()
        {
            var received = new List<string>();
            Action<string> handler = received.Add;
            // The local keeps the weakly held handler alive until GC.KeepAlive.
            Workflow.Subscribe<Announced, string>(handler);

            Workflow.EventAggregator.GetEvent<Announced>().Publish("hello");

            Assert.Equal(new[] { "hello" }, received);
            GC.KeepAlive(handler);
        }

        [Fact]
        public void GetEventUsesTheAggregatorSubscribeUses()
        {
            // A new aggregator is swapped in and the previous one is put back in finally, so later
            // tests keep theirs.
            IEventAggregator registered = new EventAggregator();
            IEventAggregator before = Workflow.Get<IEventAggregator>();
            Workflow.RegisterInstance(registered);
            try
            {
                // Both routes must reach the registered aggregator; GetEvent returns one cached
                // event per type, so getting the same instance proves they share it.
                Assert.Same(Workflow.EventAggregator.GetEvent<Announced>(), Workflow.GetEvent<Announced>());
            }
            finally
            {
                Workflow.RegisterInstance(before);
            }
        }
    }
}
