using System;

namespace SecureMagDemo
{
    public class MyLib
    {
        /// <summary>
        /// Writes the bytes that the hex digits of text stand for into bytes, two digits a byte;
        /// a last lone digit makes a byte of its own. Other characters, such as spaces, are passed
        /// over. Returns the number of bytes written.
        /// </summary>
        public int GetHexFromString(string text, byte[] bytes)
        {
            int count = 0;
            int digits = 0;
            foreach (char c in text)
            {
                if (!Uri.IsHexDigit(c))
                {
                    continue;
                }
                if (digits % 2 == 0)
                {
                    bytes[count++] = (byte)Uri.FromHex(c);
                }
                else
                {
                    bytes[count - 1] = (byte)(bytes[count - 1] * 16 + Uri.FromHex(c));
                }
                digits++;
            }
            return count;
        }
    }
}
