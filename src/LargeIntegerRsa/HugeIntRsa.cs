/*
 * Fixed-width big-integer arithmetic and block-wise RSA text encryption built on it. A number is a
 * uint array of MAX_ARRAY_INDEX words, least significant word first. Shifts, division and random
 * generation work by converting numbers to hex or binary strings and back. RSAEncrypt cuts text
 * into blocks, turns each into a number, passes it with the exponent and modulus to hcb, and joins
 * the hex results with '|'; RSADecrypt splits on '|' and goes the other way. GetSimpleNumber
 * clears the public terminate flag on entry and stops its search when the flag is set during the
 * loop.
 */
using System;
using System.Collections;
using System.Security.Cryptography;

namespace LargeIntegerRsa
{
	internal partial class HugeIntRsa
	{
		#region varibles
		const uint WordMask =(uint)0xFFFFFFFF;
		const uint BitsPerWord =(uint)32;

		public bool terminate;
		/// <summary>
		/// 0x200 is 512 bits. GenHugeInt, GetSimpleNumber and RSAEncrypt reject longer lengths, and
		/// ShlHugeInt cuts its binary string to this many bits.
		/// </summary>
		public const uint MAX_KEY_LENGTH =(uint)0x200;
		/// <summary>
		/// 0x40 is 64 words. Every result array is allocated with this length, and HexToHugeInt
		/// ignores digits beyond 64 words.
		/// </summary>
		public const uint MAX_ARRAY_INDEX =(uint)0x40;
		#endregion

		/// <summary>
		/// Left-pads the uppercase hex form with '0' up to cn characters; longer values are kept
		/// whole. For example, IntToHex(255, 4) gives "00FF".
		/// </summary>
		public static string IntToHex(int val, int cn)
		{
			string res = val.ToString("X");
			while (res.Length < cn)
				res = (char)'0' + res;
			return res;
		}

		/// <summary>
		/// Each byte takes two hex digits, so a word always prints as 8 digits.
		/// </summary>
		const uint BytesPerWord =(uint)4;
		public string IntToHex(uint val, int cn)
		{
			string res = val.ToString("X");
			while (res.Length < cn)
				res = '0' + res;
			return res;
		}

		/// <summary>
		/// Scans from the highest index down, and the first differing word decides. It loops over
		/// aHugeInt1.Length, so aHugeInt2 must be at least that long.
		/// </summary>
		public int Compare(uint[] aHugeInt1, uint[] aHugeInt2)
		{
			for ( int i = aHugeInt1.Length - 1; i >= 0; i-- )
			{
				if (aHugeInt1[i] > aHugeInt2[i])
					return 1;
				if (aHugeInt1[i] < aHugeInt2[i])
					return -1;
			}
			return 0;
		}

		private static int NextHexDigit(RandomNumberGenerator rand)
		{
			byte[] buf = new byte[1];
			rand.GetBytes(buf);
			// Keeps the low 4 bits of one random byte. This gives a hex digit from 0 to 15;
			// because 256 is a multiple of 16, every digit is equally likely.
			return buf[0] & 0xF;
		}

		public string GenHugeInt(uint bitLen)
		{
			if (bitLen > MAX_KEY_LENGTH)
				throw new Exception("GenerateKeys: invalid key length");
			string res = "";
			using (RandomNumberGenerator rand = RandomNumberGenerator.Create())
			{
				// Prepends bitLen/4-1 random digits. For 512 bits that is 127 digits, and the
				// leading digit comes next.
				for(int i=0; i < bitLen/4-1; i++)
					res = NextHexDigit(rand).ToString("X") + res;
				// OR with 8 sets the top bit of the leading digit (3 becomes B), so the number has
				// exactly bitLen bits when bitLen is a multiple of 4.
				res = ((uint)(NextHexDigit(rand) | 8)).ToString("X") + res;
			}
			return res;
		}

		public string GenHugeInt(uint bitLen, uint[] res)
		{
			if (bitLen > MAX_KEY_LENGTH)
				throw new Exception("GenerateKeys: invalid key length");
			string ret = "";
			using (RandomNumberGenerator rand = RandomNumberGenerator.Create())
			{
				for(int i=0; i < bitLen/4-1; i++)
					ret = NextHexDigit(rand).ToString("X") + ret;
				ret = ((uint)(NextHexDigit(rand) | 8)).ToString("X") + ret;
			}
			// The same digits are converted to words, and only the overlapping length is copied
			// into the caller's res.
			uint[] val = HexToHugeInt(ret);
			if (res != null)
				Array.Copy(val, res, Math.Min(val.Length, res.Length));
			return ret;
		}

		public string HugeIntToHex(uint[] val)
		{
			int j;
			// Only words below the used count are printed. Each is padded to 8 digits and
			// prepended, because word 0 is the lowest. {0x1, 0xA} gives "0000000A00000001", and
			// the loop below strips it to "A00000001".
			int maxInd = GetMaxIndex(val);
			string res = "";
			for ( j = 0; j < maxInd; j++ )
			{
				string ts = val[j].ToString("X");
				while (ts.Length < BytesPerWord*2)
					ts = '0' + ts;
				res = ts + res;
			}
			// удаляем n ведущих нулей
			if( res == "" )
			{
				res = "0";
				return res;
			}
			while( res[0]=='0' )
			{
				res = res.Remove(0,1);
				if (res == "")
				{
					res = "0";
					return res;
				}
			}

			return res;
		}

		public uint[] HexToHugeInt(string s)
		{
			uint[] retVal = new uint[MAX_ARRAY_INDEX];
			string hexStr = (string)s.Clone();
			// Pads on the left to a multiple of 8 digits so that every chunk is a full word. For
			// example, "123456789" becomes "0000000123456789".
			while (hexStr.Length / (2 * BytesPerWord)* (2 * BytesPerWord) != hexStr.Length)
				hexStr = '0' + hexStr;
			// Takes the last 8 digits as word i, so that example gives retVal[0]=0x23456789 and
			// retVal[1]=0x1. Int64 parsing is used because 8 hex digits can exceed the range of
			// int.
			for(int i = 0; hexStr != ""&&i < MAX_ARRAY_INDEX; i++)
			{
                string substr = hexStr.Substring(hexStr.Length - (int)(2 * BytesPerWord), (int)(2 * BytesPerWord));
				retVal[i] = (uint)Int64.Parse(substr, System.Globalization.NumberStyles.AllowHexSpecifier);
                hexStr= hexStr.Substring(0, (int)(hexStr.Length-(2*BytesPerWord)));
			}
			return retVal;
		}

		public string HugeIntToBin(uint[] val)
		{
			string res = "";
			int len;
			uint t;
			int i = GetMaxIndex(val);

			for ( int j = 0; j < i; j++ )
			{
				t = val[j];
				// Bit k is prepended, so the finished string runs from the most significant bit to
				// the least. Leading zeros are then cut at the first '1', and an all-zero value
				// gives "0".
				for ( int k = 0; k < BitsPerWord; k++ )
				{
					if ((t >> k & 1) == 1)
						res = '1' + res;
					else
						res = '0' + res;
				}
			}
			len = res.IndexOf('1');
			if (len == -1)
				res = "0";
			else
				res = res.Remove(0, len);
			return res;
		}

		public uint[] AddHugeInt(uint[] aHugeInt1, uint[] aHugeInt2)
		{
			long temp;
			int i;
			uint carry = 0;
			// Adds only up to the longer operand's used word count, so both arrays must be at
			// least that long. The final carry goes into the next word if that word exists.
			int maxInd = Math.Max(GetMaxIndex(aHugeInt1), GetMaxIndex(aHugeInt2));
			uint[] ret = new uint[MAX_ARRAY_INDEX];
			for ( i = 0; i < maxInd; i++ )
			{
				temp = (long)aHugeInt2[i] + (long)aHugeInt1[i] + carry;
				ret[i] = hcc(temp);
				carry = hcb(temp);
			}
			if (i < ret.Length)
				ret[i] = carry;
			return ret;
		}

		public uint[] SubHugeInt(uint[] aHugeInt1, uint[] aHugeInt2)
		{
			long temp;
			uint carry;
			int i;
			// Runs only over aHugeInt1's used words, so the result is meaningful when aHugeInt1 is
			// at least aHugeInt2. DivHugeInt keeps to this by comparing first.
			int maxInd = GetMaxIndex(aHugeInt1);
			carry = 0;
			uint[] ret = new uint[MAX_ARRAY_INDEX];
			for ( i = 0; i < maxInd; i++ )
			{
				temp = (long)aHugeInt1[i] - (long)aHugeInt2[i] - carry;
				ret[i] = hcc(temp);
				carry = hcb(temp);
				// The value from hcb is negated with unsigned wraparound before the next word
				// subtracts it.
				carry = 0-carry;
			}
			return ret;
		}

		public uint[] ShlHugeInt(uint[] val, int count)
		{
			// Shifts through the binary string: count '0's are appended, then leading bits are
			// dropped until at most 512 remain. For example, "101" shifted by 2 gives "10100".
			string res = HugeIntToBin(val);
			uint[] ret = new uint[MAX_ARRAY_INDEX];

			// shl count
			for(int i=0; i < count; i++)
				res = res + '0';
			// удаляем n старших битов
			while(res.Length > MAX_KEY_LENGTH)
				res = res.Remove(0, 1);
			hcb(res, ref ret);
			return ret;
		}

		public uint[] ShrHugeInt(uint[] val, int count)
		{
			string res = HugeIntToBin(val);
			uint[] ret = new uint[MAX_ARRAY_INDEX];
			// A count larger than the bit length gives zero; otherwise the low count bits are cut
			// off.
			if (count > res.Length)
				return ret;
			res = res.Substring(0, res.Length - count);
			hcb(res, ref ret);
			return ret;
		}

		public uint[] MulHugeInt(uint[] aHugeInt1, uint[] aHugeInt2)
		{
			int i;
			int j;
			int maxInd;
			int maxInd1;
			int maxInd2;
			uint carry;
			long tmp;

			// Schoolbook multiplication over the full array lengths, not the used lengths. The
			// product has len1+len2-1 words, capped at 64, and partial products that fall past the
			// cap are skipped.
			maxInd1 = aHugeInt1.Length;
			maxInd2 = aHugeInt2.Length;
			maxInd = maxInd1 + maxInd2 - 1;
			if (maxInd > MAX_ARRAY_INDEX)
				maxInd = (int)MAX_ARRAY_INDEX;
			uint[] retVal = new uint[maxInd];
			for ( i = 0; i < maxInd1; i++ )
			{
				j = 0;
				carry = 0;
				for (;j < maxInd2; j++)
				{
					if (i+j < maxInd)
					{
					tmp = (long)aHugeInt1[i] * (long)aHugeInt2[j] + (long)retVal[i+j] + (long)carry;
					retVal[i+j] = hcc(tmp);
					carry = hcb(tmp);
					}
				}
				// After the inner loop j equals maxInd2, so the carry for row i lands just above
				// that row's last word.
				if (i + j < retVal.Length)
					retVal[i+j] = carry;
			}
			return retVal;
		}

		/// <summary>
		/// Returns the quotient and sets divMod to the remainder. A smaller dividend gives quotient
		/// 0 with a copy of the dividend as remainder; equal operands give 1 with remainder zero.
		/// </summary>
		public uint[] DivHugeInt(ref uint[] aHugeInt1, ref uint[] aHugeInt2 , ref uint[] divMod)
		{
			uint[] ret = new uint[MAX_ARRAY_INDEX];
			divMod = new uint[MAX_ARRAY_INDEX];
			uint[] n1 = new uint[MAX_ARRAY_INDEX];
			uint[] d1 = new uint[MAX_ARRAY_INDEX];
			switch (Compare(aHugeInt1, aHugeInt2))
			{
				case -1:
					divMod = (uint[])aHugeInt1.Clone();
					return ret;
				case 0:
					ret[0] = 1;
					return ret;
				case 1:
					hcb(ref aHugeInt1, ref aHugeInt2, ref n1, ref d1, ref ret);
					break;
			}
			uint[] l1 = new uint[MAX_ARRAY_INDEX];
			uint[] l = new uint[MAX_ARRAY_INDEX];
			// lh is "1" followed by as many zeros as n1 has hex digits, that is 16^len(n1). For n1
			// = 1A3, lh is "1000".
			string s = HugeIntToHex(n1);
			System.Text.StringBuilder lh = new System.Text.StringBuilder(s.Length);
			lh.Append('0', s.Length);
			lh.Insert(0, '1');
			l = HexToHugeInt(lh.ToString());
			string s1 = HugeIntToHex(d1);
			// The starting l1 is 16 raised to the difference between the hex lengths of n1 and d1.
			int lh1 = lh.Length - s1.Length - 1;
			System.Text.StringBuilder sh = new System.Text.StringBuilder(lh1);
			sh.Append('0', lh1);
			sh.Insert(0, '1');
			l1 = HexToHugeInt(sh.ToString());
			do
			{
			} while (hcb(ref l1, n1, d1, l, lh.ToString()) == false);
			l1 = MulHugeInt(n1, l1);
			string mulh = HugeIntToHex(l1);
			// Multiplying n1 by l1 and keeping all but the last len(lh)-1 hex digits divides by
			// 16^len(n1). A 10-digit product with a 4-character lh keeps 7 digits.
			int mulvalh = mulh.Length - lh.Length + 1;
			if (mulvalh < 0)
				mulvalh = 0;
			mulh = mulh.Substring(0, mulvalh);
			ret = HexToHugeInt(mulh);
			l1 = MulHugeInt(d1, ret);
			// The remainder for the estimated quotient is n1 minus d1 times that quotient.
			divMod = SubHugeInt(n1, l1);
			// Raises the estimate by one and subtracts d1 again while the remainder is still at
			// least d1. After 31 such corrections it returns the current quotient.
			int j = 30;
			while (Compare(divMod, d1) >= 0)
			{
				if (j < 0)
					return ret;
				ret = IncHugeInt(ret, 1);
				divMod = SubHugeInt(divMod,d1);
				j--;
			}
			return ret;
		}

		public uint[] IncHugeInt(uint[] aHugeInt1, int count)
		{
			return hcb(aHugeInt1, count);
		}

		/// <summary>
		/// Returns one more than the index of the highest nonzero word, which is the used word
		/// count. {5,0,7,0} gives 3, and an all-zero array gives 0.
		/// </summary>
		public int GetMaxIndex(uint[] val)
		{
			// определяем индекс последнего ненулевого элемента массива
			int ret = 0;
			for(int i = val.Length - 1; i >= 0; i--)
				if ( val[i] != 0 )
				{
					ret = i + 1;
					return ret;
				}
			return ret;
		}

		public uint[] DecHugeInt(uint[] aHugeInt1, int count)
		{
			return hcc(aHugeInt1, count);
		}

		public uint[] PowHugeInt(uint[] bs, uint[] exponent)
		{
			uint[] res = new uint[MAX_ARRAY_INDEX];
			res[0] = 1;
			// Right-to-left binary powering with no modulus, so only MulHugeInt's 64-word cap
			// limits the size. For exponent 5 ("101"): res=b, then b is squared to b², then to b⁴
			// with bit '1', giving res=b⁵.
			string b = HugeIntToBin(exponent);
			if (b[b.Length-1] == '1')
				res = bs;
			int start = b.Length - 2;
			for(int i = start ; i >= 0; i--)
			{
				bs = MulHugeInt(bs, bs);
				if (b[i] == '1')
					res = MulHugeInt(res, bs);
			}
			return res;
		}

		public void GetSimpleNumbersList(ArrayList aSimpNumLst, int maxDigit)
		{
			// решето Эратосфена
			bool[] arr = new bool[maxDigit+1];
			for (int i = 1; i <= maxDigit; i++)
				arr[i] = true;
			for (int i = 2; i <= maxDigit; i++)
				if (arr[i] == true)
				{
					hcb(i, maxDigit, arr);
				}
			// Replacing a null argument here changes only the local parameter; the caller still
			// holds null.
			if (aSimpNumLst == null)
				aSimpNumLst = new ArrayList();
			aSimpNumLst.Clear();
			for (int i = 2; i < arr.Length; i++)
				if (arr[i] == true)
					aSimpNumLst.Add(i);
		}

		public uint[] GetSimpleNumber(uint[] aHugeInt, uint bitLen)
		{
			if (bitLen > MAX_KEY_LENGTH)
				throw new Exception("GenerateKeys: invalid key length");
			terminate = false;
			uint[] aHugeInt1 = (uint[])aHugeInt.Clone();
			uint maxI;
			// For 512 bits maxI is 15, the top word of a 512-bit value, and hcb changes that word
			// in the copy.
			maxI = Math.Min((uint)(bitLen / BitsPerWord - 1), MAX_ARRAY_INDEX);
			// изменяем старший бит
			hcb((int)maxI, aHugeInt1);
			bool sim = false;
			int cn = 1;
			ArrayList simpList = new ArrayList();
			GetSimpleNumbersList(simpList, 10000);
			// удаляем 2
			simpList.RemoveAt(0);
			while(!sim)
			{
				sim = hcc(aHugeInt1, simpList);
				if (!sim)
					aHugeInt1 = IncHugeInt(aHugeInt1, 2);
				cn ++;
				if (cn > 2147483646)
					throw new Exception("GetSimpleDigit: can not find simple HugeInt");
				if (terminate)
					break;
			}
			return aHugeInt1;
		}

		public string RSADecrypt(string s, uint[] Module, uint[] PrivExp, bool unicode)
		{
			uint[] c, m;
			string instr = s;
			string inp;
			string resstr = "";

			c = new uint[MAX_ARRAY_INDEX];
			m = new uint[MAX_ARRAY_INDEX];
			while (instr != "")
			{
				// A leading '|' is skipped. If no '|' remains, one is appended so that the last
				// block is still cut out.
				int num = instr.IndexOf('|');
				if (num == 0)
				{
					instr = instr.Remove(0, 1);
					num = instr.IndexOf('|');
				}
				if (num == -1)
				{
					instr = instr + '|';
					num = instr.Length;
				}
				inp = instr.Substring(0, num);
				if (inp.IndexOf('|') != -1)
					inp = inp.Replace("|", "");
				if (instr.Length != num)
					instr = instr.Remove(0, num + 1);
				else
					instr = "";
				c = HexToHugeInt(inp);
				// Each block is parsed from hex, passed to hcb with PrivExp and Module, and turned
				// into text.
				m = hcb(c, PrivExp, Module);
				resstr += HugeIntToStr(m, unicode);
			}
			return resstr;
		}

		public string HugeIntToStr(uint[] val, bool unicode)
		{
			ArrayList b = new ArrayList();
			int i;
			byte c;
			// считать строчку, перевернуть, перекодировать
			string res = "";
			i = val.Length;
			// Reads words from the highest index down and each word's bytes from high to low,
			// skipping zero bytes. The character order is reversed at the end.
			for ( int j = i - 1; j >= 0; j-- )
				if (val[j] != 0)
					for ( int k = 3; k >= 0; k-- )
					{
						c = (byte)(val[j] >> (8 * k));					   
						if (c != 0)
						{
							res = res + Convert.ToChar(c);
							b.Add(c);
						}
					}
			char[] s;
			if (unicode)
			{
				// In unicode mode the collected bytes go through the Encoding.Default decoder;
				// otherwise each byte becomes one char.
				System.Text.Decoder d = System.Text.Encoding.Default.GetDecoder();
				int c1 = d.GetCharCount((byte[])b.ToArray(typeof(byte)) , 0, b.Count);
				s=new char[c1];
				d.GetChars((byte[])b.ToArray(typeof(byte)), 0, b.Count, s, 0);
			}
			else
				s = res.ToCharArray();

			System.Text.StringBuilder rh = new System.Text.StringBuilder();
			Array.Reverse(s);
			rh.Append(s);
			return rh.ToString();
		}

		public string RSAEncrypt(string s, uint[] module, uint[] pubExp, bool unicode)
		{
			int blockLen ;

			string instr = "";
			string resstr = s;
			string inp;
			uint[] m, c;
			m = new uint[MAX_ARRAY_INDEX];
			c = new uint[MAX_ARRAY_INDEX];
			try
			{
			if (HugeIntToBin(module).Length > MAX_KEY_LENGTH)
				throw new Exception("Invalid length");
			// A block holds one character fewer than the modulus has bytes. A 512-bit modulus
			// prints as 128 hex digits, which gives 63 characters per block.
			blockLen = (HugeIntToHex(module).Length / 2) - 1;
			while (resstr != "")
			{
				if (resstr.Length >= blockLen)
				{
					inp = resstr.Substring(0 , blockLen);
					resstr = resstr.Remove(0 , blockLen);
				}
				else
				{
					inp = resstr;
					resstr="";;
				}
				m = hcb(inp, unicode);
				c = hcb(m, pubExp, module);
				instr += HugeIntToHex(c) + '|';
			}
			// The separator is removed when the first '|' is also the last character, as with
			// exactly one block. With several blocks a trailing '|' remains, and RSADecrypt
			// consumes it.
			if (instr.IndexOf('|') == instr.Length - 1)
				instr = instr.Remove(instr.Length - 1, 1);
			} catch (Exception) { throw; }
			return instr;
		}
	}
}
