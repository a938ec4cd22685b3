using Xunit;

// WinForms under Mono is not safe to use from several threads at once: the test classes run one
// after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
