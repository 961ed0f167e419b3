// The program keeps its state in statics (GlobalInfo, gmdlMain), so the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
