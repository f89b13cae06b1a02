// Job 1: GetSerialNumber prints the device serial number read through the esmdssh.dll stand-in.
using System;
using System.IO;
using Xunit;

namespace VSOnlineCE.Tests
{
    public class GetSerialNumberTests
    {
        static string Run(string serial, params string[] args)
        {
            Environment.SetEnvironmentVariable("CE_DEVICE_SERIAL", serial);
            TextWriter oldOut = Console.Out;
            TextReader oldIn = Console.In;
            var output = new StringWriter();
            try
            {
                Console.SetOut(output);
                Console.SetIn(new StringReader(Environment.NewLine));
                var main = System.Reflection.Assembly.Load("GetSerialNumber").EntryPoint;
                Assert.Equal(0, main.Invoke(null, new object[] { args }));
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
            Assert.StartsWith("Device serial number is: 12AB34CD", Run("12AB34CD"));
            Assert.StartsWith("Operation failed. Error: 1", Run(null));
            Assert.Equal("", Run("12AB34CD", "-S"));
        }
    }
}
