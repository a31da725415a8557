/*
 * Covers seller login by password and by SMS code against the local MarketServer, and checks that
 * a session whose token the service never issued is refused with 401.
 */
using CydeDex;
using System;
using System.IO;
using System.Text.RegularExpressions;
using TelroRex.Entity;
using Xunit;

namespace BackEnd.Tests
{
    public class LoginTests : ServiceTest
    {
        [Fact]
        public void PasswordLoginGivesASessionThatTheAccountCheckAccepts()
        {
            string systemCode = "";
            // runInit fills systemCode, which is passed as the third argument of loginEvsano.
            ConfigSetting.runInit(ref systemCode);
            EvsanoLoginResult result = api.loginEvsano("seller01", "Passw0rd!", systemCode);
            Assert.Equal(1, result.code);
            Assert.Equal(SellerSteamId, result.steam_uid);
            Assert.NotEmpty(result.token);

            EvsanoSession.setEvsanoSession(result.steam_uid, "seller01", result.persona_name, result.token);
            // checkEvsanoUser answers 1 for the account held in the session and -1 for another
            // name.
            Assert.Equal(1, api.checkEvsanoUser("seller01"));
            Assert.Equal(-1, api.checkEvsanoUser("someone_else"));
        }

        [Fact]
        public void SmsLoginTakesOnlyTheCodeTheServiceSent()
        {
            // The six-digit code is read back from what the console receives during sendSMSCode,
            // so output is redirected for that call alone.
            StringWriter console = new StringWriter();
            TextWriter stdout = Console.Out;
            Console.SetOut(console);
            string msg = "";
            int sent;
            try
            {
                sent = api.sendSMSCode("seller01", "13800000001", ref msg);
            }
            finally
            {
                // Restoring Console.Out in finally keeps later output off the StringWriter even
                // when the call throws.
                Console.SetOut(stdout);
            }
            Assert.Equal(1, sent);
            int code = int.Parse(Regex.Match(console.ToString(), "13800000001: (\\d{6})").Groups[1].Value);

            // code + 1 is never the sent code, so this login must fail.
            EvsanoLoginResult wrong = api.phoneLoginEvsano("seller01", "13800000001", "M-CODE", code + 1);
            Assert.Equal(400001, wrong.code);
            Assert.Equal("输入错误，请重新输入", wrong.message);
            EvsanoLoginResult result = api.phoneLoginEvsano("seller01", "13800000001", "M-CODE", code);
            Assert.Equal(1, result.code);
            Assert.Equal(SellerSteamId, result.steam_uid);
            // A phone number not on the account gets -1.
            Assert.Equal(-1, api.sendSMSCode("seller01", "13900000000", ref msg));
        }

        [Fact]
        public void WrongPasswordAndUnknownTokenAreRefused()
        {
            EvsanoLoginResult result = api.loginEvsano("seller01", "wrong", "M-CODE");
            Assert.Equal(400001, result.code);
            Assert.Equal("输入错误，请重新输入", result.message);

            // The session carries a token the service did not hand out, so calls that need it get
            // status 401.
            EvsanoSession.setEvsanoSession(SellerSteamId, "seller01", "", "not-handed-out");
            int statu = 0;
            Assert.Null(api.getEvsanoOrder(SellerSteamId, ref statu));
            Assert.Equal(401, statu);
            Assert.Equal(401, api.checkEvsanoUser("seller01"));
        }
    }
}
