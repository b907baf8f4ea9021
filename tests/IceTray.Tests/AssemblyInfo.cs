using Xunit;

// The program keeps its forms and trays in static fields, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
