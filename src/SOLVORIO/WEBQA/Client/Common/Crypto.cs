namespace SOLVORIO.WEBQA.Client.Common
{
    /// <summary>
    /// Licence codes. A code is the monitor serial number, each symbol shifted over the 36 digits and
    /// letters by a keyed amount that depends on its position, followed by one check symbol over the
    /// shifted symbols. Only decryption lives here.
    /// </summary>
    public static class Crypto
    {
        private const string Alphabet = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        private const string Key = "DQ7XK2RM";
        private const int MaxCodeLength = 20;

        /// <summary>
        /// Decrypts the first <paramref name="length"/> symbols of a licence code into the serial number
        /// it was issued for. Letters may be in either case. Returns "" (never null) for a code that
        /// cannot be decoded.
        /// </summary>
        public static string Decrypt(char[] data, int length)
        {
            if (data == null || length < 2 || length > MaxCodeLength || length > data.Length)
            {
                return "";
            }

            var values = new int[length];
            for (int i = 0; i < length; i++)
            {
                values[i] = Alphabet.IndexOf(char.ToUpperInvariant(data[i]));
                if (values[i] < 0)
                {
                    return "";
                }
            }

            int check = 0;
            for (int i = 0; i < length - 1; i++)
            {
                check += (i + 1) * values[i];
            }
            if (check % Alphabet.Length != values[length - 1])
            {
                return "";
            }

            var serial = new char[length - 1];
            for (int i = 0; i < serial.Length; i++)
            {
                int shift = Alphabet.IndexOf(Key[i % Key.Length]) + 7 * i;
                serial[i] = Alphabet[((values[i] - shift) % Alphabet.Length + Alphabet.Length) % Alphabet.Length];
            }
            return new string(serial);
        }
    }
}
