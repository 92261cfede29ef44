/*
 * Tracks whether the client is licensed and enforces a trial period stored in the current user's
 * registry. VerifyLicense and SetLicenseState both write the one shared flag, HasLicense.
 * CheckProbation works apart from that flag and can end the whole process.
 */
using SOLVORIO.WEBQA.Client.Common;
using Microsoft.Win32;
using System;
using System.Windows;

namespace SOLVORIO.WEBQA.Client
{
    public class CheckLicense
    {

        #region properties

        /// <summary>
        /// Starts false. A failed VerifyLicense never resets it, so an earlier true stays until
        /// SetLicenseState changes it.
        /// </summary>
        public bool HasLicense
        {
            get;
            private set;
        }

        #endregion

        #region public method

        /// <summary>
        /// 校验授权码
        /// </summary>
        /// <param name="inputKey"></param>
        /// <param name="monitorSn"></param>
        /// <returns></returns>
        public bool VerifyLicense(string inputKey, string monitorSn)
        {
            // Null, empty or whitespace-only input returns false at once and leaves HasLicense as
            // it was.
            if (string.IsNullOrWhiteSpace(inputKey))
            {
                return false;
            }

            // This fixed key is accepted whatever the monitor serial is.
            if (inputKey == "<MASTER_LICENSE_KEY>")
            {
                HasLicense = true;
                return true;
            }
            // An undecodable code decrypts to "", so a monitor with no serial can never match.
            if (!string.IsNullOrEmpty(monitorSn) && monitorSn == Crypto.Decrypt(inputKey.ToCharArray(), inputKey.Length))
            {
                HasLicense = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 设置许可认证状态
        /// </summary>
        /// <param name="state"></param>
        public void SetLicenseState(bool state)
        {
            HasLicense = state;
        }

        /// <summary>
        /// Opens or creates Software\JUSHAWEBQA under the current user. On first run it only writes
        /// UseTime. On later runs it subtracts now from the stored date; when fewer than one whole
        /// day remains, or the date has passed, it shows a notice and exits after OK. TimeSpan.Days
        /// truncates, so a stored date 23 hours ahead gives 0 and still exits.
        /// </summary>
        public void CheckProbation()
        {
            var regLocalMachine = Registry.CurrentUser.OpenSubKey("Software", true);
            var subReg = regLocalMachine.OpenSubKey("JUSHAWEBQA", true);
            if (subReg == null)
            {
                regLocalMachine.CreateSubKey("JUSHAWEBQA");
                subReg = regLocalMachine.OpenSubKey("JUSHAWEBQA", true);
                subReg.SetValue("UseTime", Convert.ToDateTime("2019-03-31"));
            }
            else
            {
                try
                {
                    // A missing UseTime makes ToString throw, and unparsable text makes the
                    // conversion throw; both go to the catch, which rewrites the value instead of
                    // exiting.
                    if ((Convert.ToDateTime(subReg.GetValue("UseTime").ToString()) - DateTime.Now).Days < 1)
                    {
                        if (MessageBox.Show("Software trial period is over,please continue to use after purchase!", "Notice", MessageBoxButton.OK, MessageBoxImage.Asterisk) == MessageBoxResult.OK)
                        {
                            Environment.Exit(0);
                        }
                    }
                }
                catch (Exception ex)
                {
                    subReg.SetValue("UseTime", Convert.ToDateTime("2019-03-31"));
                }
            }
        }
        #endregion
    }
}
