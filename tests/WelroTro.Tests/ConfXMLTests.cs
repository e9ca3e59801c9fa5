using System.IO;
using WelroTro.Controller;
using Xunit;

namespace WelroTro.Tests
{
    public class ConfXMLTests
    {
        [Fact]
        public void SavedLoginComesBackForItsDatabaseAndIsNotStoredInPlainText()
        {
            string basePath = Path.GetFullPath("conf-test.db");
            new ConfXML(basePath).SetConf("jean.martin@exemple.fr", "mot-de-passe");

            ConfXML conf = new ConfXML(basePath);

            Assert.Equal("jean.martin@exemple.fr", conf.Getlogin());
            Assert.Equal("mot-de-passe", conf.GetMdp());
            string saved = File.ReadAllText(@"c:\xmodem\Sync.xml");
            Assert.Contains(basePath, saved);
            Assert.DoesNotContain("jean.martin", saved);
            Assert.DoesNotContain("mot-de-passe", saved);
        }
    }
}
