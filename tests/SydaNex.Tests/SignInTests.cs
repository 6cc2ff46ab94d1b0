/*
 * Checks the sign-in screen on the phone. A successful sign-in opens the main screen and is
 * remembered in the phone's home directory, so a second start on that directory skips sign-in. An
 * empty or wrong field raises an alert that a positive press dismisses, and an unreachable server
 * raises the no-connection alert.
 */
using Xunit;

namespace SydaNex.Tests
{
    /// <summary>Start and sign in.</summary>
    public class SignInTests
    {
        [Fact]
        public void SigningInOpensTheMainScreenAndTheNextStartSkipsSignIn()
        {
            using (var servers = Servers.Servers.Start(0))
            {
                string home;
                using (var phone = new Phone(servers.Port))
                {
                    // The home directory is kept so the second Phone starts on the same stored
                    // sign-in.
                    home = phone.Home;
                    Assert.Contains("LoginActivity: Вход", phone.Screen);
                    var screen = phone.SignIn();
                    Assert.Contains("MainActivity: [burger] Список камер", screen);
                    Assert.DoesNotContain("LoginActivity", screen);
                }
                using (var phone = new Phone(servers.Port, home))
                    Assert.Contains("MainActivity", phone.Screen);
            }
        }

        /// <summary>
        /// Each row is an email, a password and the alert expected; the first two rows leave one
        /// field empty.
        /// </summary>
        [Theory]
        [InlineData("", "tenant2026", "Введите e-mail и пароль")]
        [InlineData("tenant@sydanex.example", "", "Введите e-mail и пароль")]
        [InlineData("tenant@sydanex.example", "wrong", "Неверный e-mail или пароль")]
        public void AWrongOrEmptyFieldEndsInAnAlert(string email, string password, string alert)
        {
            using (var servers = Servers.Servers.Start(0))
            using (var phone = new Phone(servers.Port))
            {
                // With an empty value the command ends in a space, which types an empty field.
                phone.Run("type EmailInput " + email, "type PasswordInput " + password);
                var screen = phone.Run("tap LoginButton");
                Assert.Contains("LoginActivity", screen);
                Assert.Contains(alert, screen);
                Assert.DoesNotContain(alert, phone.Run("press positive"));
            }
        }

        [Fact]
        public void WithTheServersStoppedSignInEndsInTheNoConnectionAlert()
        {
            // No servers are started here: the phone only gets a port where nothing answers.
            using (var phone = new Phone(Env.DeadPort()))
            {
                var screen = phone.SignIn();
                Assert.Contains("LoginActivity", screen);
                Assert.Contains("Нет подключения к интернету", screen);
            }
        }
    }
}
