using System.Diagnostics;
using BradaVex.Bootstrapper.Managed.Services;
using Xunit;

// Logger opens its file for each line and shares it with no other writer, so the tests that log
// run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BradaVex.Tests
{
    public class ProcessServiceTests
    {
        [Fact]
        public void RunProcess_ReturnsTheProcessExitCode()
        {
            var startInfo = new ProcessStartInfo("/bin/sh", "-c \"exit 3\"") { UseShellExecute = false };

            Assert.Equal(3, new ProcessService().RunProcess(startInfo));
        }

        [Fact]
        public void RunProcess_FileThatCannotStart_Returns22()
        {
            Assert.Equal(22, new ProcessService().RunProcess("/no/such/setup.exe"));
        }
    }
}
