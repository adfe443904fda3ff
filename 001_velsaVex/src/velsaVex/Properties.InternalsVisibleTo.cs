// The test project calls the jobs' internal entry points (thread starts, exchange steps) directly.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("velsaVex.Tests")]
