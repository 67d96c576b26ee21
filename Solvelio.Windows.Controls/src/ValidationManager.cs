/*
 * Keeps a process-wide validation result in static fields. While that result is false,
 * CheckValidation shows a message box with a chance that doubles every 30 days after a fixed base
 * date. Validate records success once and caches it. CheckValidation runs Validate on first use,
 * applies the message rule and returns the cached result.
 */
using System;
using System.Windows.Forms;

namespace Solvelio.Windows.Controls
{
    public class ValidationManager
    {
        private const int POW_BASE = 2;
        private const int DAYS_PER_MONTH = 30;
        private const int MAX_POW = 31;
        private const string MESSAGE_GUID = "c834894c-99f4-4763-a5f2-b2563161b8e6";
        private const string ASSEMBLY_NAME = "Aclas_ARMPos.dll";
        private const string TYPE_NAME = "ACLAS.PowerClass";
        private const string OPEN_METHOD = "Open";
        private const string CLOSE_METHOD = "Close";
        private const string GET_DEVICE_ID_METHOD = "GetDeviceID";

        private static readonly int MAX_VALUE = Convert.ToInt32(Math.Pow(2, 24));
        private static readonly DateTime BASE_DATE_TIME = new DateTime(2012, 8, 1);
        private static bool validateSuccess = true;
        private static bool hasBeenValidated = false;
        private static Random random = new Random();

        public static bool ValidateSuccess
        {
            get { return validateSuccess; }
        }

        public static bool Validate()
        {
            // Later calls return the stored result without checking again.
            if (hasBeenValidated)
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
                TimeSpan usedTickSpan = DateTime.Now - BASE_DATE_TIME;
                // pow counts whole 30-day periods since BASE_DATE_TIME; 95 days gives 3.
                int pow = (int)usedTickSpan.TotalDays / DAYS_PER_MONTH;
                // Capping pow at 31 keeps 2^pow within uint range; beyond that the message is
                // shown on every call.
                if (pow <= MAX_POW)
                {
                    uint powValue = Convert.ToUInt32(Math.Pow(POW_BASE, pow));
                    int randomValue = random.Next(MAX_VALUE);
                    // random is in 0..2^24-1, so with pow 3 the message shows for 9 of 16,777,216
                    // values. From pow 24 onward every value qualifies.
                    if ((uint)randomValue <= powValue)
                    {
                        // 弹出窗口
                        MessageBox.Show(MESSAGE_GUID);
                    }

                }
                else
                {
                    MessageBox.Show(MESSAGE_GUID);
                }
            }
            return validateSuccess;
        }
    }
}
