/*
 * Checks that a login saved for a database path is read back by a fresh ConfXML on the same path.
 * It also checks that the settings file it writes names the database but does not contain the
 * login or the password as they were given.
 */
using System.IO;
using WelroTro.Controller;
using Xunit;

namespace WelroTro.Tests
{
    public class ConfXMLTests
    {
        // A rejected login saves an empty password, which the next start reads back.
        [Theory]
        [InlineData("mot-de-passe")]
        [InlineData("")]
        public void SavedLoginComesBackForItsDatabaseAndIsNotStoredInPlainText(string password)
        {
            string basePath = Path.GetFullPath("conf-test.db");
            new ConfXML(basePath).SetConf("jean.martin@exemple.fr", password);

            ConfXML conf = new ConfXML(basePath);

            Assert.Equal("jean.martin@exemple.fr", conf.Getlogin());
            Assert.Equal(password, conf.GetMdp());
            string saved = File.ReadAllText(@"c:\xmodem\Sync.xml");
            Assert.Contains(basePath, saved);
            Assert.DoesNotContain("jean.martin", saved);
            Assert.DoesNotContain("mot-de-passe", saved);
        }
    }
}
