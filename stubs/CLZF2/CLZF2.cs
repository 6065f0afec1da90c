// Stand-in for CLZF2 (LZF compression helper): Compress/Decompress in the LZF format, written here from the format.
// A literal run is a control byte 0..31 (length - 1) and that many bytes; a back reference is a control byte with a
// 3-bit length (7 = an extra length byte follows) and the high 5 bits of the 13-bit offset, then the low offset byte.
using System;
using System.IO;

public static class CLZF2
{
	const int HLOG = 14;
	const int MAX_LIT = 32;
	const int MAX_OFF = 1 << 13;
	const int MAX_REF = (1 << 8) + (1 << 3);

	public static byte[] Compress(byte[] inputBytes)
	{
		int n = inputBytes.Length;
		byte[] o = new byte[n + n / MAX_LIT + 2];
		int[] table = new int[1 << HLOG];
		for (int i = 0; i < table.Length; i++)
		{
			table[i] = -1;
		}
		int op = 0, ip = 0, lit = 0;
		while (ip + 2 < n)
		{
			uint v = (uint)((inputBytes[ip] << 16) | (inputBytes[ip + 1] << 8) | inputBytes[ip + 2]);
			int h = (int)((v * 2654435761u) >> (32 - HLOG));
			int r = table[h];
			table[h] = ip;
			int off = ip - r - 1;
			if (r >= 0 && off < MAX_OFF && inputBytes[r] == inputBytes[ip] && inputBytes[r + 1] == inputBytes[ip + 1] && inputBytes[r + 2] == inputBytes[ip + 2])
			{
				int max = Math.Min(MAX_REF, n - ip);
				int len = 3;
				while (len < max && inputBytes[r + len] == inputBytes[ip + len])
				{
					len++;
				}
				op = putLiterals(inputBytes, lit, ip, o, op);
				int l = len - 2;
				if (l < 7)
				{
					o[op++] = (byte)((l << 5) | (off >> 8));
				}
				else
				{
					o[op++] = (byte)((7 << 5) | (off >> 8));
					o[op++] = (byte)(l - 7);
				}
				o[op++] = (byte)off;
				ip += len;
				lit = ip;
			}
			else
			{
				ip++;
			}
		}
		op = putLiterals(inputBytes, lit, n, o, op);
		Array.Resize(ref o, op);
		return o;
	}

	static int putLiterals(byte[] src, int from, int to, byte[] o, int op)
	{
		while (from < to)
		{
			int cnt = Math.Min(MAX_LIT, to - from);
			o[op++] = (byte)(cnt - 1);
			Buffer.BlockCopy(src, from, o, op, cnt);
			op += cnt;
			from += cnt;
		}
		return op;
	}

	public static byte[] Decompress(byte[] inputBytes)
	{
		int n = inputBytes.Length;
		byte[] o = new byte[Math.Max(64, n * 2)];
		int ip = 0, op = 0;
		while (ip < n)
		{
			int ctrl = inputBytes[ip++];
			if (ctrl < 32)
			{
				int len = ctrl + 1;
				if (ip + len > n)
				{
					throw new InvalidDataException("LZF: literal run past the end of the input");
				}
				o = ensure(o, op + len);
				Buffer.BlockCopy(inputBytes, ip, o, op, len);
				ip += len;
				op += len;
			}
			else
			{
				int len = ctrl >> 5;
				if (len == 7)
				{
					if (ip >= n)
					{
						throw new InvalidDataException("LZF: truncated back reference");
					}
					len += inputBytes[ip++];
				}
				if (ip >= n)
				{
					throw new InvalidDataException("LZF: truncated back reference");
				}
				int r = op - (((ctrl & 0x1f) << 8) | inputBytes[ip++]) - 1;
				if (r < 0)
				{
					throw new InvalidDataException("LZF: back reference before the start of the output");
				}
				len += 2;
				o = ensure(o, op + len);
				for (int i = 0; i < len; i++)
				{
					o[op++] = o[r++];
				}
			}
		}
		Array.Resize(ref o, op);
		return o;
	}

	static byte[] ensure(byte[] o, int size)
	{
		if (size > o.Length)
		{
			Array.Resize(ref o, Math.Max(size, o.Length * 2));
		}
		return o;
	}
}
