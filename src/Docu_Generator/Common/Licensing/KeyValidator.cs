/*
 * Decrypts a Base64, DES-encrypted license key, splits the text on colons into nine fields and
 * checks each one in turn, returning false at the first failure. IsValid stores each parsed field
 * in a static field as it goes. CheckCheckSum rebuilds the signed text from those static fields,
 * so it gives a meaningful result only after IsValid has filled them during the same call. The
 * checksum is the first five hex characters of an MD5 hash over the first eight fields, compared
 * with the ninth field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Reflection;
using Docu_Generator.Common.Tools;
using Docu_Generator.Common.Configuration;

namespace Docu_Generator.Common.Licensing
{
    public enum ResellerId
    {
        Tordadex,
        ShareIt
    }

    public enum InternalProductId
    {
        AppVGenerator = 0,
        MsiGenerator = 1,
        DokuGenerator = 2
    }

    public static class KeyValidator
    {
        /// <summary>
        /// DESDecrypt uses this same array as both the DES key and the IV.
        /// </summary>
        private static readonly byte[] GenKey;        // Some 8 byte key for encrypting/decrypting
        /// <summary>
        /// A key passes if its product list shares at least one ID with this list; the static
        /// constructor adds only DokuGenerator.
        /// </summary>
        private static readonly List<uint> ValidProductIDs;
        private static readonly List<uint> ValidResellerIDs;

        /// <summary>
        /// These fields hold the most recently parsed key, and CheckCheckSum reads them.
        /// </summary>
        private static uint resellerId;
        private static uint purchaseId;
        private static string purchaseDate;
        private static string subscriptionDate;
        private static int subscriptionDays;
        private static int daysLeft;
        private static List<uint> productIds;
        private static uint quantity;
        private static string regName;
        private static string version;

        static KeyValidator() {
            GenKey = Encoding.ASCII.GetBytes("CHANGEME");
            ValidProductIDs = new List<uint>();
            ValidResellerIDs = new List<uint>();
            ValidProductIDs.Add((uint)InternalProductId.DokuGenerator);
            ValidResellerIDs.Add((uint)ResellerId.Tordadex);
            ValidResellerIDs.Add((uint)ResellerId.ShareIt);
        }

        /// <summary>
        /// Reads the serial key from configuration on every access and runs the full validation,
        /// which also overwrites the static fields.
        /// </summary>
        public static bool IsKeyValid {
            get { return IsValid(GeneralConfiguration.SerialKey); }
        }

        /// <summary>
        /// Проверяет ключ. Возвращает true, если ключ валиден.
        /// </summary>
        /// <param name="key">Ключ для проверки</param>
        public static bool IsValid(string key) {
            if (string.IsNullOrEmpty(key)) {
                return false;
            }
            // A key that fails to decrypt comes back as an empty string, which splits into one
            // part and fails the length check.
            string dec = DESDecrypt(key);
            var keyParts = dec.Split(":".ToCharArray());
            // Field order: reseller, purchase, purchase date, subscription date, product list,
            // quantity, name, version, checksum.
            if (keyParts.Length == 9) {
                // Any parse or date exception from the fields below is caught and turned into
                // false.
                try {
                    resellerId = uint.Parse(keyParts[0]);
                    if (!ChekcResellerId(resellerId)) {
                        return false;
                    }
                    purchaseId = uint.Parse(keyParts[1]);
                    if (!CheckDate(keyParts[2])) {
                        return false;
                    }
                    if (!CheckPurchaseDate(keyParts[2])) {
                        return false;
                    }
                    purchaseDate = keyParts[2];
                    subscriptionDate = keyParts[3];

                    // A subscription date outside the CheckDate range skips this ordering check
                    // but is still used below.
                    if (!string.IsNullOrEmpty(subscriptionDate) && CheckDate(subscriptionDate)) {
                        DateTime purchase = DateTimeHelper.GetInFixedFormat(purchaseDate);
                        DateTime subscribe = DateTimeHelper.GetInFixedFormat(subscriptionDate);
                        var a = subscribe - purchase;
                        if (a.Ticks < 0) {
                            return false;
                        }
                    }

                    // An empty subscription date means no expiry, with Int32.MaxValue used as the
                    // sentinel for both counters.
                    if (string.IsNullOrEmpty(subscriptionDate)) {
                        subscriptionDays = Int32.MaxValue;
                    } else {
                        DateTime purchase = DateTimeHelper.GetInFixedFormat(purchaseDate);
                        DateTime subscribe = DateTimeHelper.GetInFixedFormat(subscriptionDate);
                        subscriptionDays = (subscribe - purchase).Days;
                    }

                    if (subscriptionDays == Int32.MaxValue) {
                        daysLeft = Int32.MaxValue;
                    } else {
                        DateTime expire = DateTimeHelper.GetInFixedFormat(subscriptionDate);
                        var left = expire - (DateTime.Now.Date);
                        // The +1 counts the expiry day itself: expiring today gives a difference
                        // of 0 and daysLeft 1, while expiring yesterday gives -1 and daysLeft 0,
                        // which fails.
                        daysLeft = left.Days + 1;
                    }

                    if (daysLeft <= 0) {
                        return false;
                    }

                    productIds = ParseProductIds(keyParts[4]);
                    if (!CheckProductId(productIds)) {
                        return false;
                    }

                    quantity = uint.Parse(keyParts[5]);
                    if (!CheckQuantity(quantity)) {
                        return false;
                    }

                    regName = keyParts[6];
                    version = keyParts[7];

                    if (!CheckVersion(version)) {
                        return false;
                    }

                    // This runs last because CheckCheckSum reads the static fields assigned above.
                    string checkSum = keyParts[8];
                    if (!CheckCheckSum(checkSum)) {
                        return false;
                    }

                    return true;
                } catch {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// "1,2" gives [1, 2]. An empty string or an empty item throws FormatException, which
        /// IsValid's catch turns into false.
        /// </summary>
        public static List<uint> ParseProductIds(string idList) {
            List<uint> ids = new List<uint>();
            string[] ids_ = idList.Split(',');
            foreach (string s in ids_) {
                ids.Add(uint.Parse(s));
            }
            return ids;
        }

        /// <summary>
        /// Decrypts with GenKey as key and IV and reads the result as text. Bad Base64, a bad
        /// length or bad padding lands in the catch and yields an empty string.
        /// </summary>
        public static string DESDecrypt(string cryptedString) {
            try {
                var cryptobj = new DESCryptoServiceProvider();
                var InputStream = new MemoryStream(Convert.FromBase64String(cryptedString));
                var decStream = new CryptoStream(InputStream, cryptobj.CreateDecryptor(GenKey, GenKey), CryptoStreamMode.Read);
                var decReader = new StreamReader(decStream);
                return decReader.ReadToEnd();
            }
            catch {
                return string.Empty;
            }
        }

        private static bool CheckPurchaseDate(string date) {
            var purchaseDate = DateTimeHelper.GetInFixedFormat(date);
            // The comparison uses the current time of day while the parsed date is midnight, so a
            // purchase dated today still passes.
            var currentDate = DateTime.Now;
            if (purchaseDate > currentDate) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// An empty version matches any build. Otherwise each given part must equal the executing
        /// assembly's Major, Minor or Build number, so "2.1" checks only major and minor. More than
        /// three parts fails, and a non-numeric part throws.
        /// </summary>
        private static bool CheckVersion(string versionStr) {
            if (string.IsNullOrEmpty(versionStr)) {
                return true;
            }
            
            var versions = versionStr.Split(new char[] { '.' });
            if (versions.Length > 3) {
                return false;
            }

            var current = Assembly.GetExecutingAssembly().GetName().Version;
            int first = current.Major;
            int second = current.Minor;
            int third = current.Build;

            bool result = true;
            if (versions.Length >= 1) {
                int firstv = int.Parse(versions[0]);
                result = (firstv == first) ? result : false;
            }

            if (versions.Length >= 2) {
                int secondv = int.Parse(versions[1]);
                result = (secondv == second) ? result : false;
            }

            if (versions.Length == 3) {
                int thirdv = int.Parse(versions[2]);
                result = (thirdv == third) ? result : false;
            }

            return result;
        }

        private static bool ChekcResellerId(uint id) {
            return ValidResellerIDs.Any(item => item == id);
        }

        /// <summary>
        /// Both bounds are exclusive, and a parse failure returns false instead of throwing.
        /// </summary>
        private static bool CheckDate(string date) {
            var min = new DateTime(2011, 6, 1);
            var max = new DateTime(2025, 1, 1);

            try {
                var newdate = DateTimeHelper.GetInFixedFormat(date);
                if ((newdate > min) && (newdate < max)) {
                    return true;
                }

                return false;
            } catch  {
                return false;
            }
        }

        private static bool CheckProductId(IEnumerable<uint> ids) {
            // One shared ID is enough; extra or duplicate IDs in the key don't matter.
            var result = ValidProductIDs.Intersect(ids).ToList();
            return (result.Count > 0) ? true : false;
        }

        private static bool CheckQuantity(uint num) {
            // Accepts 1 through 100 inclusive.
            if ((num > 0) && (num <= 100)) {
                return true;
            }

            return false;
        }

        private static bool CheckCheckSum(string sum) {
            // The hash covers the re-serialized parsed values, not the raw key text, so numeric
            // fields are in parsed form: a reseller field "01" is hashed as "1". The comparison is
            // ordinal and case-sensitive against lowercase hex.
            string calcSumBase = resellerId + ":" + purchaseId + ":" + purchaseDate + ":" + subscriptionDate + ":" +
                                 GenerateProductIdList(productIds) + ":" + quantity + ":" + regName + ":" + version;
            string calcSum = GetMd5Hash(calcSumBase).Substring(0, 5);
            if (sum.Equals(calcSum)) {
                return true; 
            }

            return false;
        }

        /// <summary>
        /// Joins without a leading separator, so [2, 0] becomes "2,0", and an empty list becomes an
        /// empty string.
        /// </summary>
        private static string GenerateProductIdList(List<uint> ids) {
            string str = string.Empty;
            for (int i = 0; i < ids.Count; i++) {
                str += (i == 0) ? string.Empty : ",";
                str += ids[i];
            }

            return str;
        }

        private static string GetMd5Hash(string input) {
            MD5 md5 = MD5.Create();

            // Encoding.Default depends on the system, so a name with non-ASCII characters can
            // produce different bytes and hashes on different machines. Each byte becomes two
            // lowercase hex digits.
            byte[] data = md5.ComputeHash(Encoding.Default.GetBytes(input));
            StringBuilder sBuilder = new StringBuilder();
            for (int i = 0; i < data.Length; i++) {
                sBuilder.Append(data[i].ToString("x2"));
            }
            return sBuilder.ToString();
        }
    }
}
