#region Using directives

using System;

#endregion

namespace LANTAVIA.Libraries
{
    /// <summary>
    /// The single 64-bit field is the whole state, so serializing it carries the full flag set.
    /// </summary>
    [Serializable()]
    public class CBitmask
    {
        /// <summary>
        /// Bit Mask
        /// </summary>
        ulong m_BitMask;

        /// <summary>
        /// Default constructor. Create a bitmask with value.
        /// </summary>
        public CBitmask()
        {
        }

        /// <summary>
        /// Construct a new CBitmask
        /// </summary>
        /// <param name="mask">Mask that represents its value</param>
        public CBitmask(ulong mask)
        {
            m_BitMask = mask;
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="mask">Source CBitmask</param>
        public CBitmask(CBitmask mask)
        {
            m_BitMask = mask.m_BitMask;
        }

        /// <summary>
        /// Clone of Bitmask
        /// </summary>
        /// <returns> New CBitmask object </returns>
        public CBitmask Clone()
        {
            return new CBitmask(this);
        }

        /// <summary>
        /// Explicit conversion from CBitmask to ulong
        /// </summary>
        /// <param name="mask">Source CBitmask</param>
        public static explicit operator ulong(CBitmask mask)
        {
            return mask.m_BitMask;
        }

        /// <summary>
        /// Clear all bits to 0
        /// </summary>
        public void Clear()
        {
            m_BitMask = 0;
        }

        /// <summary>
        /// Get Value whether the bitmask is cleared or not.
        /// </summary>
        public bool IsClear
        {
            get
            {
                return m_BitMask == 0;
            }
        }

        /// <summary>
        /// Set the specified bit to 1.
        /// </summary>
        /// <param name="bit">Location of the bit</param>
        public void Set(int bit)
        {
            // Valid positions are 0 to 63; C# uses only the low six bits of a ulong shift count,
            // so 64 acts like 0.
            m_BitMask |= ((ulong)0x01 << bit);
        }

        /// <summary>
        /// Set the bit to the specified value.
        /// </summary>
        /// <param name="bit">Location of the bit</param>
        /// <param name="val">Value to set. True value represents 1, while false 0.</param>
        public void Set(int bit, bool val)
        {
            if (val)
                Set(bit);
            else
                Reset(bit);
        }

        /// <summary>
        /// Reset the bit to 0
        /// </summary>
        /// <param name="bit">Location of the bit</param>
        public void Reset(int bit)
        {
            m_BitMask &= ~((ulong)0x01 << bit);
        }

        /// <summary>
        /// Check whether the bit is 1 or not.
        /// </summary>
        /// <param name="bit">Location of the bit</param>
        /// <returns>True if it is 1.</returns>
        public bool IsSet(int bit)
        {
            return !((m_BitMask & ((ulong)0x01 << bit)) == 0);
        }

        /// <summary>
        /// Toggle the bit value
        /// </summary>
        /// <param name="bit">Location of the bit</param>
        /// <returns>Previous 1's flag.</returns>
        public bool Toggle(int bit)
        {
            bool b = IsSet(bit);
            if (b)
                Reset(bit);
            else
                Set(bit);
            return b;
        }

        /// <summary>
        /// Set the bit to 1, while returns the previous flag.
        /// </summary>
        /// <param name="bit">Location of the bit</param>
        /// <returns>True if the bit is 1 before the operation.</returns>
        public bool XSet(int bit)
        {
            bool b = IsSet(bit);
            Set(bit);
            return b;
        }

        /// <summary>
        /// Reset the bit to 0, while returns the previous flag.
        /// </summary>
        /// <param name="bit">Location of the bit</param>
        /// <returns>True if the bit is 1 before the operation.</returns>
        public bool XReset(int bit)
        {
            bool b = IsSet(bit);
            Reset(bit);
            return b;
        }

        /// <summary>
        /// Invert all bits.
        /// </summary>
        public void Invert()
        {
            m_BitMask = ~m_BitMask;
        }

        /// <summary>
        /// Or operation with the specified bitmask.
        /// </summary>
        /// <param name="mask">Bitmask</param>
        public void Or(CBitmask mask)
        {
            m_BitMask |= mask.m_BitMask;
        }

        /// <summary>
        /// And operation with the specified bitmask.
        /// </summary>
        /// <param name="mask">Bitmask</param>
        public void And(CBitmask mask)
        {
            m_BitMask &= mask.m_BitMask;
        }

        /// <summary>
        /// Get the bits with specified length length ahead of bit.
        /// </summary>
        /// <param name="bit">End of the bits</param>
        /// <param name="len">Length of the bits</param>
        /// <returns>Bitmask holding the extracted bits</returns>
        public CBitmask GetRangeBits(int bit, int len)
        {
            // The range runs downward from bit, so len is cut to reach no lower than bit 0.
            if ((bit + 1 - len) < 0)
                len = bit + 1;
            // For example, bit 5 and len 3 take bits 3 to 5 and return them as bits 0 to 2.
            ulong r = (m_BitMask >> (bit + 1 - len)) & (len >= 64 ? ulong.MaxValue : ~(ulong.MaxValue << len));
            return new CBitmask(r);
        }

        /// <summary>
        /// Set the bits with specified length length ahead of bit to the value of the specified bitmask.
        /// </summary>
        /// <param name="bit">Start bit</param>
        /// <param name="len">Length of bits</param>
        /// <param name="mask">Bitmask with the range of len bits long</param>
        public void SetBits(int bit, int len, CBitmask mask)
        {
            // Writes positions bit+1-len up to bit; an oversized len is cut so the range stops at
            // bit 0.
            if ((bit + 1 - len) < 0)
                len = bit + 1;
            ulong lmask = (bit >= 63 ? 0UL : ulong.MaxValue << (bit + 1)) | ~(ulong.MaxValue << (bit + 1 - len));
            ulong rmask = mask.m_BitMask << (bit + 1 - len);
            m_BitMask = m_BitMask & lmask | rmask;
        }

        /// <summary>
        /// 全体のビット数を取得する
        /// </summary>
        public int Length
        {
            get
            {
                return 64;
            }
        }

        /// <summary>
        /// Get specified bit's number
        /// </summary>
        /// <param name="bit">Bit value to be counted.  0 or 1.</param>
        /// <returns>Bit value's number</returns>
        public int GetCountOf(int bit)
        {
            int maxlen = this.Length;
            CBitmask mask = this.Clone();
            // Any value other than 0 counts ones; 0 counts zeros through an inverted copy, e.g.
            // 1011 gives 3 ones and 61 zeros.
            if (bit == 0)
                mask.Invert();

            int count = 0;
            for (int i = 0; i < maxlen; i++)
            {
                if (mask.IsSet(i))
                    count++;
            }
            return count;
        }

        /// <summary>
        /// Generate CBitmask from bitmask string.
        /// The forms are like: "12", "1-4", "1-4,6-7", 'b'+bitstring
        /// </summary>
        /// <param name="mask">bitmask string.</param>
        /// <returns>bitmasks</returns>
        public static CBitmask Parse(string mask)
        {
            // Only a single character is read as a bit number; any longer text without '-' or ','
            // is read as binary, so "12" sets bit 1.
            bool binary = mask.StartsWith("b")
                    || (mask.IndexOfAny(new char[] { '-', ',' }) == -1 && (mask.Length > 1));

            CBitmask lmask = new CBitmask();
            if (binary)
            {
                // Only the last 64 characters are kept, because the rightmost character is bit 0.
                if (mask.Length > lmask.Length)
                    mask = mask.Substring(mask.Length - lmask.Length);
                for (int i = 0; i < mask.Length; i++)
                {
                    char ch = mask[mask.Length - 1 - i];
                    // Characters other than '0' and '1', including the leading 'b', are skipped,
                    // so "b101" sets bits 0 and 2.
                    if (ch == '0')
                        lmask.Set(i, false);
                    else if (ch == '1')
                        lmask.Set(i, true);
                }
            }
            else
            {
                string[] masks = mask.Split(new char[] { ',' });
                for (int i = 0; i < masks.Length; i++)
                {
                    string[] strmasks;
                    try
                    {
                        // Empty pieces and pieces with more than one '-' are skipped, and a number
                        // that fails to parse drops only its own piece.
                        if (masks[i] == string.Empty || masks[i] == "-")
                            continue;
                        strmasks = masks[i].Split(new char[] { '-' }); ;
                        if (strmasks.Length > 2)
                            continue;

                        // A missing start means 0 and a missing end means 63, so "-4" sets 0 to 4
                        // and "6-" sets 6 to 63.
                        int a = 0;
                        if (strmasks[0] != string.Empty)
                            a = int.Parse(strmasks[0]);

                        int b = a + 1;

                        if (strmasks.Length == 2)
                        {
                            if (strmasks[1] != string.Empty)
                                b = int.Parse(strmasks[1]) + 1;
                            else
                                b = lmask.Length;
                        }
                        // The end is capped at 64, so a start of 64 or more sets nothing.
                        if (b > lmask.Length)
                            b = lmask.Length;
                        for (int c = a; c < b; c++)
                        {
                            lmask.Set(c, true);
                        }

                    }
                    catch (Exception)
                    {
                    }
                }
            }


            return lmask;
        }

        /// <summary>
        /// Get the first bit ID of the specified bit sequence.
        /// </summary>
        /// <param name="bit">Bit value</param>
        /// <param name="id">Start ID of the sequence</param>
        /// <returns>First bit ID of the specified bit sequence</returns>
        public int SequenceOf(int bit, int id)
        {
            int mask_length = this.Length;
            // An id of -1 lets the run reach all 64 bits; otherwise the run is capped at id.
            int maxid = id == -1 ? mask_length : id;
            CBitmask mask = new CBitmask(m_BitMask);

            if (bit == 0)
                mask.Invert();

            // This counts the low bits equal to the requested value, stopping at the first
            // mismatch or at maxid.
            int i = 0;
            for (i = 0; i < maxid; i++)
            {
                if (!mask.IsSet(i))
                    break;
            }
            int start = i;
            // Every bit above the run must hold the other value, or the result is -1; for example
            // 0111 with bit 1 gives 3, but 0101 gives -1.
            for (; i < mask_length; i++)
            {
                if (mask.IsSet(i))
                    return -1;
            }
            return start;
        }

        /// <summary>
        /// Get the first id of the specified bit sequence.
        /// </summary>
        /// <param name="bit">Bit value</param>
        /// <returns>First bit id of the sequence</returns>
        public int SequenceOf(int bit)
        {
            return SequenceOf(bit, -1);
        }
    }
}
