/*
 * Produces an HMAC-SHA256 signature over selected dictionary entries. The public sign reads the
 * comma-separated field list under "signed_field_names" and joins each listed field as
 * "name=value" with commas. It then hashes that text with the UTF-8 bytes of the secret key and
 * returns the hash as Base64.
 */
using System;
using System.Collections.Generic;
using System.Text;
namespace ZaldaTia.Models
{
    public static class Security
    {
        public static string sign(IDictionary<string, string> paramsArray, string secretkey)
        {
            return sign(buildDataToSign(paramsArray), secretkey);
        }

        /// <summary>
        /// Both strings are UTF-8 encoded, and the 32-byte hash becomes a 44-character Base64
        /// string.
        /// </summary>
        private static string sign(string data, string secretKey)
        {
            System.Text.UTF8Encoding encoder = new System.Text.UTF8Encoding();
            System.Security.Cryptography.HMACSHA256 hmacsha256 = new System.Security.Cryptography.HMACSHA256(encoder.GetBytes(secretKey));

            byte[] datain = encoder.GetBytes(data);
            byte[] computedhash = hmacsha256.ComputeHash(datain);
            var hexString = Convert.ToBase64String(computedhash);

            return hexString;
        }

        private static string buildDataToSign(IDictionary<string, string> paramsArray)
        {
            // For "signed_field_names" = "a,b", a = "1" and b = "2", this builds "a=1,b=2". A
            // listed name that is not a key makes the indexer throw.
            string[] signedFieldNames = paramsArray["signed_field_names"].Split(',');
            IList<string> dataToSign = new List<string>();
            foreach (string signedFieldName in signedFieldNames)
            {
                dataToSign.Add(signedFieldName + "=" + paramsArray[signedFieldName]);
            }
            return commaSeparate(dataToSign);
        }

        private static string commaSeparate(IList<string> dataToSign)
        {
            return string.Join(",", dataToSign);
        }
    }
}
