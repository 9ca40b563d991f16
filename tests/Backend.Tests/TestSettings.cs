using Xunit;

// Several tests share the Mono registry, environment variables and the console: run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
