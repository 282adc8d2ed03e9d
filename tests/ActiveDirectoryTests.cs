/*
 * Checks Ad against a live domain user, fulano. A wrong or empty password gives false. An unknown
 * login or one with * gives an empty name, not a match, and an empty login throws
 * ActiveDirectoryException.
 */
using SYMELIX.Util.ActiveDirectory;
using Xunit;

namespace SYMELIX.Tests
{
    /// <summary>
    /// Against the Samba domain that stubs/dominio.sh starts, with its sample user fulano.
    /// </summary>
    public class ActiveDirectoryTests
    {
        private readonly Ad ad = new Ad();

        [Fact]
        public void Validar_SenhaDoDominio()
        {
            Assert.True(ad.Validar("fulano", "Fulano.123"));
            Assert.False(ad.Validar("fulano", "errada"));
            Assert.False(ad.Validar("fulano", ""));
        }

        [Fact]
        public void ObterNome_PeloLogin()
        {
            Assert.Equal("Fulano de Tal", ad.ObterNome("fulano"));
            Assert.Equal("", ad.ObterNome("beltrano"));
            Assert.Equal("", ad.ObterNome("fulan*"));
            Assert.Throws<ActiveDirectoryException>(() => ad.ObterNome(""));
        }
    }
}
