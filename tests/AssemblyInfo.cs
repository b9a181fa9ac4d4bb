// The libraries keep process-wide state (currency format, version manager, logging), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
