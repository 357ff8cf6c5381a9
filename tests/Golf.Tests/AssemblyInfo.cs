using Xunit;

// The engine stand-in and the game's singletons are global: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
