using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Data encodings shared by the client and the bank's services: the CRC seal that CFramework puts
/// on every Optimus message, the cipher for the locally stored settings (and the endpoint IP the
/// server sends), the length-keeping cipher behind CFramework.Encrypt25, and Shuffle.
/// </summary>
public static class CEpass
{
	/// <summary>
	/// Marks an EncryptString result; a value without it was never encrypted (a default such as
	/// "false", "0" or "") and DecryptString hands it back as it is.
	/// </summary>
	private const string ENCRYPTED_PREFIX = "$E1$";

	/// <summary>
	/// Key material of the settings cipher.
	/// </summary>
	private static readonly byte[] m_Key = SHA256.HashData(Encoding.UTF8.GetBytes("DeviceBanking.CEpass.Settings"));

	/// <summary>
	/// Key stream of the 25 character cipher.
	/// </summary>
	private const string KEY25 = "Q7mK2xR9vT4bN8cW1zL5hJ3pF";

	private static readonly uint[] m_CrcTable = BuildCrcTable();

	private static uint[] BuildCrcTable()
	{
		uint[] table = new uint[256];
		for (uint n = 0; n < 256; n++)
		{
			uint c = n;
			for (int k = 0; k < 8; k++)
			{
				c = ((c & 1) != 0) ? (0xEDB88320 ^ (c >> 1)) : (c >> 1);
			}
			table[n] = c;
		}
		return (table);
	} // end function BuildCrcTable

	/// <summary>
	/// CRC-32 (IEEE 802.3) over the UTF-8 bytes of the message.
	/// </summary>
	public static uint ComputeCRC(string strMessage)
	{
		uint crc = 0xFFFFFFFF;
		foreach (byte b in Encoding.UTF8.GetBytes(strMessage ?? ""))
		{
			crc = m_CrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
		}
		return (crc ^ 0xFFFFFFFF);
	} // end function ComputeCRC

	/// <summary>
	/// The CRC as eight hexadecimal digits, the text that goes inside MSGKEY.
	/// </summary>
	public static string EncodeCRC(uint crc)
	{
		return (crc.ToString("X8"));
	} // end function EncodeCRC

	/// <summary>
	/// Inverse of EncodeCRC; text that is not hexadecimal throws FormatException.
	/// </summary>
	public static uint DecodeCRC(string strCRC)
	{
		return (uint.Parse(strCRC.Trim(), System.Globalization.NumberStyles.HexNumber));
	} // end function DecodeCRC

	/// <summary>
	/// Encrypts a setting with AES under a fresh IV; the result is the prefix and the IV and
	/// cipher text in Base64.
	/// </summary>
	public static string EncryptString(string str)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Key = m_Key;
			aes.GenerateIV();
			byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(str ?? ""), aes.IV);
			byte[] all = new byte[aes.IV.Length + cipher.Length];
			aes.IV.CopyTo(all, 0);
			cipher.CopyTo(all, aes.IV.Length);
			return (ENCRYPTED_PREFIX + Convert.ToBase64String(all));
		}
	} // end function EncryptString

	/// <summary>
	/// Inverse of EncryptString. A value without the prefix is a plain default and is returned
	/// unchanged.
	/// </summary>
	public static string DecryptString(string str)
	{
		if (str == null || !str.StartsWith(ENCRYPTED_PREFIX, StringComparison.Ordinal))
		{
			return (str);
		}
		byte[] all = Convert.FromBase64String(str.Substring(ENCRYPTED_PREFIX.Length));
		using (Aes aes = Aes.Create())
		{
			aes.Key = m_Key;
			byte[] iv = new byte[16];
			Array.Copy(all, iv, 16);
			byte[] plain = aes.DecryptCbc(new ReadOnlySpan<byte>(all, 16, all.Length - 16), iv);
			return (Encoding.UTF8.GetString(plain));
		}
	} // end function DecryptString

	/// <summary>
	/// Encrypts a string of up to 25 printable characters into one of the same length by shifting
	/// each character (space to '~') along the key stream; other characters are kept.
	/// </summary>
	public static string EncryptString25(string str)
	{
		return (Shift25(str, 1));
	} // end function EncryptString25

	/// <summary>
	/// Inverse of EncryptString25.
	/// </summary>
	public static string DecryptString25(string str)
	{
		return (Shift25(str, -1));
	} // end function DecryptString25

	private static string Shift25(string str, int direction)
	{
		if (str == null)
		{
			return (null);
		}
		StringBuilder result = new StringBuilder(str.Length);
		for (int i = 0; i < str.Length; i++)
		{
			char c = str[i];
			if (c >= ' ' && c <= '~')
			{
				int shift = direction * (KEY25[i % KEY25.Length] - ' ');
				c = (char)(' ' + (((c - ' ' + shift) % 95) + 95) % 95);
			}
			result.Append(c);
		}
		return (result.ToString());
	} // end function Shift25

	/// <summary>
	/// Reorders the characters: those at even positions first, then those at odd positions from
	/// the end, so "abcdef" becomes "acefdb".
	/// </summary>
	public static string Shuffle(string str)
	{
		if (str == null)
		{
			return (null);
		}
		StringBuilder result = new StringBuilder(str.Length);
		for (int i = 0; i < str.Length; i += 2)
		{
			result.Append(str[i]);
		}
		for (int i = (str.Length % 2 == 0) ? str.Length - 1 : str.Length - 2; i > 0; i -= 2)
		{
			result.Append(str[i]);
		}
		return (result.ToString());
	} // end function Shuffle
} // end class CEpass
