using Xunit;

// The program keeps its registry, configs and event bus in static state, so test classes run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
