using Xunit;

// The add-in keeps static state (licence, loaded buttons, registry settings) and drives forms,
// so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
