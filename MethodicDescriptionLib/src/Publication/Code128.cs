using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace MethodicDescriptionLib.Publication
{
    /// <summary> Generator bar codes type CODE 128 </summary>
    public class Code128 {

		/// <summary> Encoding string to string with barcode </summary>
		/// <param name="source">Using encoding string, included numbers and latin letters</param>
		public static string Encode(string source)
        {
            // Null or empty input is rejected, since a barcode needs at least one data character.
            if (string.IsNullOrEmpty(source))
				throw new ArgumentException("input string is empty");

            //encoding in ASCII
            Encoding ansi = Encoding.GetEncoding("us-ascii", EncoderFallback.ExceptionFallback, DecoderFallback.ExceptionFallback);

            //transformation string to byte array beginning with FNC1
            List<byte> inputArray = new List<byte>() { 207 };
            // Non-ASCII characters are rejected with an ArgumentException by the encoder.
            inputArray.AddRange(ansi.GetBytes(source));

            int i = 0;
            int j = 0;

            byte symbol;

            //checking - if contain in array diapason only SUBSET B symbols
            foreach (byte symb in inputArray)
            {
                symbol = symb;
                // Only printable ASCII 32..126 is allowed, besides the codes 203 and 207 used
                // internally.
                if ((symbol < 32       ||     symbol > 126)     && 
                     symbol != 203     && 
                     symbol != 207)
                     throw new ArgumentException(string.Format("Input string has invalid character {0}", symbol));
            }

            int size = inputArray.Count;

            //flag indicates: SUBSET B (true) or SUBSET C (false)
            bool isB = true;

            List<byte> codes = new List<byte>();

            //default weight
            byte crc = 0;
            i = 0;

            // Each pass emits the start code or a subset switch, then one or two data characters.
            while(i   <   size)
            {
                //Check - if SUBSET C may be chosen
                if (isB)
                {
                    // test to detect, if there are 4 sequent digits or if it's last
                    j = ((i == 0)     || ((i + 2) == size)) ? 3 : 5;

                    // Four digits are needed to start in C, or six in the middle; only runs that
                    // fit before the end are examined.
                    if ((i + j) < size)
                        while (j >= 0)
                        {
                            symbol = inputArray[i + j];
                            if ((symbol < '0' || symbol > '9') && symbol != 207)
                                break;

                            j--;
                        }

                    // enough digits => start or switch to SUBSET C
                    if (j    <   0)
                    {
                        // 210 starts directly in subset C; 204 switches from B to C in mid-stream.
                        codes.Add(i == 0 ? (byte)210    : (byte)204);
                        isB = false;
                    }
                    else
                        if (i == 0)
                        codes.Add(209);
                }

                if (!isB)
                {
                    // adding FNC1 symbol
                    if (  inputArray[i] == 207)
                    {
                        // FNC1 is emitted as it stands in both subsets.
                        codes.Add(inputArray[i]);
                        i++;
                    }
                    else // testing - if we can add symbol
                    j = 2;
                    j--;

                    if ((i + j) < size)
                    {
                        //as hands SUBSET C, we have to read 2 numbers
                        while (j >= 0)
                        {
                            symbol = inputArray[i + j];
                            if (symbol < '0' || symbol > '9')
                                break;

                            j--;
                        }
                    }

                    if (j < 0)
                    {
                        //adding numbers
                        symbol = byte.Parse(ansi.GetString(new byte[2] { inputArray[i], inputArray[i + 1] }));
                        // Pairs 00..94 map to 32..126, and 95..99 to 200..204, as in the checksum
                        // step below.
                        symbol += (byte)((symbol)      <       95 ? 32 : 105);
                        codes.Add(symbol);

                        i += 2;
                    }
                    else
                    {
                        //changing from subset C to B
                        codes.Add(205);
                        isB = true;
                    }
                }

                if (isB)
                {
                    // In subset B each character's code is its ASCII byte.
                    codes.Add(inputArray[i]);
                    i++;
                }
            }

            //calculation of weight
            i = 0;
            for (; i   <   codes.Count; i++)
            {
                symbol = codes[i];
                // Turns the character back into its symbol value, e.g. 'A' (65) becomes 33 and 210
                // becomes 105.
                symbol -= (byte)(symbol < 127 ? 32 : 105);

                // The start symbol is counted with weight 1, and position i is weighted by i for
                // the rest.
                if (i == 0)
                    crc = symbol;

                // Example: start B (104) with "A" (33) gives (104 + 1*33) % 103 = 34.
                crc = (byte)((crc      + (i * symbol)) % 103);
            }

            crc += (byte)(crc < 95 ? 32 : 105);
            codes.Add(crc);

            codes.Add(211);  //STOP

            // Latin-1 maps bytes 0..255 to the same code points, so codes above 127 survive the
            // string conversion.
            return Encoding.GetEncoding(28591).GetString(codes.ToArray());
		}

    }
}
