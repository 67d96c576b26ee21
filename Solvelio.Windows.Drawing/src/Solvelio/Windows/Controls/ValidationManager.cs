/*
 * Keeps a process-wide validation flag and, when the flag is false, shows a fixed message box with
 * a chance that grows as time passes. Validate sets the flag to true on its first call and
 * afterwards returns the cached value. CheckValidation calls Validate first if needed and then
 * reports the flag.
 */
using System;
using System.Security;
using System.Windows.Forms;

namespace Solvelio.Windows.Controls
{
    public class ValidationManager
    {
        public static bool ValidateSuccess
        {
            get { return ValidationManager.validateSuccess; }
        }
        private const int POW_BASE = 2;
        /// <summary>
        /// 2^24 = 16777216 is the exclusive upper bound for the random draw.
        /// </summary>
        private static readonly int MAX_VALUE = System.Convert.ToInt32(Math.Pow(POW_BASE, 24));
        private static readonly DateTime BASE_DATE_TIME = new DateTime(2012, 8, 1);
        private const int DAYS_PER_MONTH = 30;
        private const int MAX_POW = 31;
        private const string MESSAGE_GUID = "c834894c-99f4-4763-a5f2-b2563161b8e6";
        private const string ASSEMBLY_NAME = "Aclas_ARMPos.dll";
        private const string TYPE_NAME = "ACLAS.PowerClass";
        private const string OPEN_METHOD = "Open";
        private const string CLOSE_METHOD = "Close";
        private const string GET_DEVICE_ID_METHOD = "GetDeviceID";

        private static bool validateSuccess = true;
        private static bool hasBeenValidated = false;
        private static Random random = new Random();

        public static bool Validate()
        {
            if (ValidationManager.hasBeenValidated)
            {
                return validateSuccess;
            }
            validateSuccess = true;
            hasBeenValidated = true;
            return validateSuccess;
        }

        public static bool CheckValidation()
        {
            if (!hasBeenValidated)
            {
                Validate();
            }
            if (!validateSuccess)
            {
                // The cast to int applies to TotalDays before the division, so pows counts whole
                // 30-day periods since the base date.
                TimeSpan baseTime = DateTime.Now - BASE_DATE_TIME;
                int pows = (int)baseTime.TotalDays / DAYS_PER_MONTH;
                if (pows <= MAX_POW)
                {
                    // random.Next yields 0 to 2^24-1, so the message appears with probability
                    // (2^pows+1)/2^24. For pows 10 that is 1025/16777216. From pows 24 on, every
                    // draw passes, and past 31 periods the other branch always shows the message.
                    uint rangeMax = System.Convert.ToUInt32(Math.Pow(POW_BASE, pows));
                    int randomInt = random.Next(MAX_VALUE);
                    if (randomInt <= rangeMax)
                    {
                        System.Windows.Forms.MessageBox.Show(MESSAGE_GUID);
                    }
                }else
                {
                    System.Windows.Forms.MessageBox.Show(MESSAGE_GUID);
                }
            }
            return validateSuccess;
        }
    }
}
