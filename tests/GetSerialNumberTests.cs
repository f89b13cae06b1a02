// GetSerialNumber prints the device serial number read through the esmdssh.dll stand-in.
using System;
using System.IO;
using Xunit;

namespace VSOnlineCE.Tests
{
    public class GetSerialNumberTests
    {
        /// <summary>
        /// Loads the GetSerialNumber assembly and invokes its entry point with the arguments,
        /// checks the exit code, and returns everything written to the console. The args array is
        /// wrapped in an object array because Main takes a single string[] parameter. Setting the
        /// variable to null removes it.
        /// </summary>
        static string Run(string serial, int exitCode, params string[] args)
        {
            Environment.SetEnvironmentVariable("CE_DEVICE_SERIAL", serial);
            TextWriter oldOut = Console.Out;
            TextReader oldIn = Console.In;
            var output = new StringWriter();
            try
            {
                Console.SetOut(output);
                // Console input is given one empty line, so a read of a line returns at once and
                // does not wait.
                Console.SetIn(new StringReader(Environment.NewLine));
                var main = System.Reflection.Assembly.Load("GetSerialNumber").EntryPoint;
                Assert.Equal(exitCode, main.Invoke(null, new object[] { args }));
            }
            finally
            {
                Console.SetOut(oldOut);
                Console.SetIn(oldIn);
                Environment.SetEnvironmentVariable("CE_DEVICE_SERIAL", null);
            }
            return output.ToString();
        }

        [Fact]
        public void PrintsSerialOrErrorAndIsSilentWithS()
        {
            Assert.StartsWith("Device serial number is: 12AB34CD", Run("12AB34CD", 0));
            Assert.StartsWith("Operation failed. Error: 1", Run(null, 1));
            // The upper-case -S and the lower-case -s both silence the output.
            Assert.Equal("", Run("12AB34CD", 0, "-S"));
            // Silent, a failed read still shows in the exit code.
            Assert.Equal("", Run(null, 1, "-s"));
        }
    }
}
