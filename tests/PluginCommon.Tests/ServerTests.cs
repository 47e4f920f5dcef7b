/*
 * Checks Server.FromString by name: "stage" gives Stage and its host name, while an unrecognized
 * name such as "production" gives Unknown and an empty host name.
 */
using PluginCommon.Utils;
using Xunit;

namespace PluginCommon.Tests
{
    public class ServerTests
    {
        [Fact]
        public void FromStringPicksTheNamedEnvironmentAndItsHost()
        {
            Assert.Equal(Server.Environment.Stage, Server.FromString("stage"));
            Assert.Equal("stage.plugin-host.example", Server.FromString("stage").HostnameForServer());
            Assert.Equal(Server.Environment.Unknown, Server.FromString("production"));
            Assert.Equal(string.Empty, Server.FromString("production").HostnameForServer());
        }
    }
}
