/*
 * Encrypts and decrypts byte arrays or strings with XXTEA over 32-bit words, taking keys as UTF-8
 * text and carrying string ciphertext as Base64. Encryption packs the bytes little-endian into
 * words plus a final word holding the byte length, mixes all the words, and unpacks every word;
 * decryption undoes the mixing and trims the result to that stored length. The decrypt overloads
 * return null on any exception, while the encrypt overloads let exceptions through.
 */
using System;
using System.Text;
using System.Collections.Generic;

/// <summary>
/// XXTEA自定义加密解密方法.
/// </summary>
public class XXTEA
{
	public XXTEA ()
	{
	}

	public static string NetEncrypt(string val, string key) 
	{
		Encoding utf8 = Encoding.UTF8;
		// Five input bytes become two data words plus a length word, giving 12 cipher bytes and 16
		// Base64 characters.
		byte[] enc = Encrypt (utf8.GetBytes(val), utf8.GetBytes(key));
		return Convert.ToBase64String(enc);
	}

	public static byte[] NetEncrypt(byte[] val, string key)
	{
		Encoding utf8 = Encoding.UTF8;
		return Encrypt (val, utf8.GetBytes(key));
	}

	public static string NetDecrypt(string val, string key)
	{
		Encoding utf8 = Encoding.UTF8;

		string value = string.Empty;

		try 
		{
			value = utf8.GetString(Decrypt (Convert.FromBase64String(val), utf8.GetBytes(key)));
		} 
		catch(Exception) 
		{
			// Bad Base64, or a decrypted length word that does not fit the data, ends here as
			// null.
			return null;
		}
		return value;
			
	}

	public static byte[] NetDecrypt(byte[] val, string key)
	{
		Encoding utf8 = Encoding.UTF8;

		byte[] value = null;

		try 
		{
			value = Decrypt (val, utf8.GetBytes(key));
		} 
		catch(Exception) 
		{ 
			return null;
		}
		return value;
	}

	private static byte[] Encrypt(byte[] Data, byte[] Key)
	{
		if (Data.Length == 0)
		{
			return Data;
		}
		return ToByteArray(Encrypt(ToUInt32Array(Data, true), ToUInt32Array(Key, false)), false);
	}

	//解密
	private static byte[] Decrypt(byte[] Data, byte[] Key)
	{
		if (Data.Length == 0)
		{
			return Data;
		}
		return ToByteArray(Decrypt(ToUInt32Array(Data, false), ToUInt32Array(Key, false)), true);
	}

	private static uint[] Encrypt(uint[] v, uint[] k)
	{
		int n = v.Length - 1;
		if (n < 1)
		{
			return v;
		}
		// Keys shorter than 16 bytes are zero-padded to four words; only words 0 to 3 are ever
		// indexed, so key bytes past 16 change nothing.
		if (k.Length < 4)
		{
			uint[] Key = new uint[4];
			k.CopyTo(Key, 0);
			k = Key;
		}

		uint z = v[n], y = v[0], delta = 0x9E3779B9, sum = 0, e;
		// With 3 words, n is 2 and q = 6 + 52 / 3 = 23 rounds; more words mean fewer rounds.
		int  p, q = 6 + 52 / (n + 1);

		while (q-- > 0)
		{
			sum += delta;
			e = sum >> 2 & 3;
			for (p = 0; p < n; p++)
			{
				y = v[p + 1];
				z = v[p] += (z >> 5 ^ y << 2) + (y >> 3 ^ z << 4) ^ (sum ^ y) + (k[p & 3 ^ e] ^ z);
			}

			y = v[0];
			z = v[n] += (z >> 5 ^ y << 2) + (y >> 3 ^ z << 4) ^ (sum ^ y) + (k[p & 3 ^ e] ^ z);
		}
		return v;
	}

	private static uint[] Decrypt(uint[] v, uint[] k)
	{
		int n = v.Length - 1;
		if (n < 1)
		{
			return v;
		}
		if (k.Length < 4)
		{
			uint[] Key = new uint[4];
			k.CopyTo(Key, 0);
			k = Key;
		}
		uint  z = v[n], y = v[0], delta = 0x9E3779B9, sum, e;
		int p, q = 6 + 52 / (n + 1);
		// sum starts at q times delta, wrapping modulo 2^32, and loses delta each round, so it
		// reaches zero after exactly as many rounds as Encrypt ran.
		sum = (uint)(q * delta);
		while (sum != 0)
		{
			e = sum >> 2 & 3;
			for (p = n; p > 0; p--)
			{
				z = v[p - 1];
				y = v[p] -= (z >> 5 ^ y << 2) + (y >> 3 ^ z << 4) ^ (sum ^ y) + (k[p & 3 ^ e] ^ z);
			}
			z = v[n];
			y = v[0] -= (z >> 5 ^ y << 2) + (y >> 3 ^ z << 4) ^ (sum ^ y) + (k[p & 3 ^ e] ^ z);
			sum -= delta;
		}
		return v;
	}

	private static uint[] ToUInt32Array(byte[] Data, bool IncludeLength)
	{
		int n = ((Data.Length & 3) == 0) ? (Data.Length >> 2) : ((Data.Length >> 2) + 1);
		uint[] Result;
		if (IncludeLength)
		{
			Result = new uint[n + 1];
			Result[n] = (uint)Data.Length;
		}
		else
		{
			Result = new uint[n];
		}
		n = Data.Length;
		for (int i = 0; i < n; ++i)
		{
			// Byte i lands in word i / 4 at bit (i % 4) * 8; the unused high bytes of the last
			// word stay zero.
			Result[i >> 2] |= (uint)Data[i] << ((i & 3) << 3);
		}
		return Result;
	}

	private static byte[] ToByteArray(uint[] Data, bool IncludeLength)
	{
		int n;
		if (IncludeLength)
		{
			// A length larger than the words can hold, or one that casts to a negative int, throws
			// here instead of returning short data.
			n = (int)Data[Data.Length - 1];
		} 	
		else 
		{
			n = Data.Length << 2;
		}

		byte[] Result = new byte[n];
		for (int i = 0; i < n; ++i) 
		{
			Result[i] = (byte)(Data[i >> 2] >> ((i & 3) << 3));
		} 	

		return Result;
	}
}
