/*
 * Contract for encrypting text while handing back the key and IV needed to decrypt it.
 */
namespace AndroidFENVAREN.Services.Utility
{
	public interface IEncryptionService
	{
		string Encrypt(string input, out string key, out string iv);

		string Decrypt(string input, string key, string iv);
	}
}
