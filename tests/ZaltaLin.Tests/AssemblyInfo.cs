using Xunit;

// The helpers keep their connection strings in static members, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
