using Xunit;

// The game keeps static state (prefs, singletons, the frame loop): tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
