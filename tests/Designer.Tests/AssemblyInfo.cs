// The host links are process-wide statics and the forms share one UI thread: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
