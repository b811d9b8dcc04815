/*
 * Checks that Signature.Find rejects an empty user, a null key and a key that is not base64. It
 * must also reject a well-formed signature of the same name made with a freshly generated RSA key
 * that is not the embedded one.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Xunit;

namespace SimplePhotoTagger.Tests
{
	public class SignatureTests
	{
		[Fact]
		public void FindRefusesKeysThatAreNotOurSignature()
		{
			Assert.False(Signature.Find("", "abc"));
			Assert.False(Signature.Find("Jane", null));
			Assert.False(Signature.Find("Jane", "not base64!"));
			using (RSA other = RSA.Create(2048))
			{
				byte[] signed = other.SignData(Encoding.UTF8.GetBytes("Jane"), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
				Assert.False(Signature.Find("Jane", Convert.ToBase64String(signed)));
			}
		}
	}
}
