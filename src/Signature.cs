/*
 * Verifies a licence key as an RSA signature over the UTF-8 bytes of the user name. It uses
 * SHA-256 and PKCS#1 v1.5 padding against one embedded public key. An empty input, or a key that
 * is not base64, gives false instead of an exception.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace SimplePhotoTagger
{
	/// <summary>
	/// Checks a licence key: the RSA signature, in base64, of the user name
	/// </summary>
	public static class Signature
	{
		// the public half of the key pair that licence keys are signed with
		const string PublicKey = "MIIBCgKCAQEAsxhoM6pqgrj4TN3cVORV3drGTi44m2Z3nczc9hIMDSBpPJrX80DmUXBtYk7k8+7s9kn1OKoWhW2cWyYsiWwFz1pvMZKiBnJQSFoqPZDoCyUBFXTVOajuXBcSU2e2xE5yqzltLbJtG3mAe47oNV+0pKFUR2FjvvPg+xeAm19Db7iZAbP8ifL1DdMCA9SEreRGKCjEUw6xfuEDzC2/UYO3sriQpnMNWCXC2z4eyuqp4+NgFOqWkLJu+oZA/MbWmrwBmtQcW/z8NThyZukGIBzWiofkoNCx34CXVzjuuhRuNXDCmse9ykPZ04YsCOUjivC++z8NWFnveT10f7JHlIFn1wIDAQAB";

		public static bool Find(string user, string key)
		{
			if (string.IsNullOrEmpty(user) || string.IsNullOrEmpty(key))
			{
				return false;
			}
			try
			{
				using (RSA rsa = RSA.Create())
				{
					int read;
					// The embedded key is read in PKCS#1 RSAPublicKey form.
					rsa.ImportRSAPublicKey(Convert.FromBase64String(PublicKey), out read);
					// The user name is checked byte for byte, so a change of case or an extra
					// space fails verification.
					return rsa.VerifyData(Encoding.UTF8.GetBytes(user), Convert.FromBase64String(key),
						HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
				}
			}
			catch (FormatException)
			{
				return false; // the key is not base64
			}
		}
	}
}
