// The game's request signing helper: the MD5 of a string's UTF-8 bytes as 32 lower-case hex digits.
using System.Security.Cryptography;
using System.Text;

public class RequestManager
{
	public static string GetMD5HashString(string text)
	{
		byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(text));
		StringBuilder sb = new StringBuilder();
		foreach (byte b in hash)
			sb.Append(b.ToString("x2"));
		return sb.ToString();
	}
}
