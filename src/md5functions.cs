using System.Security.Cryptography;
using System.Text;

public class md5functions
{
	/// <summary>
	/// Lowercase hex MD5 of the string's UTF-8 bytes, as the servers compute it for the request hash.
	/// </summary>
	public static string Md5Sum(string strToEncrypt)
	{
		return System.Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(strToEncrypt)));
	}
}
