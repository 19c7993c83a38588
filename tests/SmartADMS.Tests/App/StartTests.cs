using System.IO;
using Xunit;

namespace SmartADMS.Tests.App
{
    public class StartTests
    {
        [Fact]
        public void FirstStart_CreatesDatabaseAndShowsSettings()
        {
            using (var app = new AppSession())
            {
                Assert.True(File.Exists(Path.Combine(app.DataFolder, "SmartADMS.db3")));
                Assert.StartsWith("== Settings ==", app.Screen);
                Assert.Contains("[entryTenantID] Entry: (Tenant ID)", app.Screen);
                Assert.StartsWith("== Settings ==", app.Do("show"));
            }
        }
    }
}
