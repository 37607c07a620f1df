using Xunit;

// The updater keeps its state in static classes, so its tests never run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
