/*
 * Runs registration, login and lookup against the live user backend. Each test uses a fresh
 * GUID-based name so repeated runs never hit an existing account.
 */
using System;
using MiteRix.SQL;
using Xunit;

namespace MiteRix.Tests
{
    public class LanvonexUserTests
    {
        [Fact]
        public void RegistersAndLogsIn()
        {
            // The "N" format gives 32 hex digits with no hyphens.
            var name = "user" + Guid.NewGuid().ToString("N");

            Assert.Equal(ERegisterResult.succes, LanvonexUser.registerPHP(name, "secret"));
            // A second registration of the same name is taken, whatever the password.
            Assert.Equal(ERegisterResult.taken, LanvonexUser.registerPHP(name, "other"));
            // An empty username is reported as error, not as taken.
            Assert.Equal(ERegisterResult.error, LanvonexUser.registerPHP("", "secret"));
            Assert.Equal(ELoginResult.succes, LanvonexUser.loginPHP(name, "secret"));
            Assert.Equal(ELoginResult.usernameorpasswordincorrect, LanvonexUser.loginPHP(name, "wrong"));
        }

        [Fact]
        public void LooksUpRegisteredAndUnknownUsers()
        {
            var name = "user" + Guid.NewGuid().ToString("N");
            LanvonexUser.registerPHP(name, "secret");

            var id = LanvonexUser.getIDofUser(name);
            var user = LanvonexUser.getUserByID(id);

            Assert.True(id > 0);
            // A newly registered user starts at access level 0.
            Assert.Equal(0, LanvonexUser.getAccesOfUser(name));
            Assert.Equal("ID:" + id + ", Username:" + name + ", Acceslevel:0", user.ToString());
            // An unknown name gives -1 from both the ID and the access-level lookups, while an
            // unused ID gives null.
            Assert.Equal(-1, LanvonexUser.getIDofUser("nobody" + name));
            Assert.Equal(-1, LanvonexUser.getAccesOfUser("nobody" + name));
            Assert.Null(LanvonexUser.getUserByID(int.MaxValue));
        }
    }
}
