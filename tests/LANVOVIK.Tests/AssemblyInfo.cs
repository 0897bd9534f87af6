using Xunit;

// The tests share the working folder, the settings and one server: run them one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
