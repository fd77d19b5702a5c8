using Xunit;

// The tests share the registry, the user's data folder and the app's singletons.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
