using Xunit;

// The tests share the program's settings, c:\xmodem files and the service's port.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
