/*
 * Checks that values written by BarcodeConfiguration into fixed-width barcodes are read back
 * intact by BarcodeConfiguration.GetValues, and that inputs too large for their space are refused
 * rather than truncated. A second test checks the Code128 symbol values produced for a digit
 * string, and that an empty string is refused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MethodicDescriptionLib.Enums;
using MethodicDescriptionLib.Publication;
using Xunit;

namespace MethodicDescriptionLib.Tests
{
    public class BarcodeTests
    {
        [Fact]
        public void BarcodeConfiguration_BuildsBarcodesThatReadBack()
        {
            var values = new List<BarcodeValue>
            {
                new BarcodeValue(42L, BarcodeValueSystemType.MethodicId),
                new BarcodeValue(2.5),
                new BarcodeValue(new DateTime(2027, 3, 31)),
                new BarcodeValue("Серия")
            };
            List<string> barcodes = new BarcodeConfiguration { BarcodeSize = 13 }.GenerateBarcodesAlt(values).ToList();

            Assert.All(barcodes, b => Assert.Equal(13, b.Length));
            // The barcodes are handed back in reverse, yet the values come back in the order they
            // were given, so reading does not depend on the order in which barcodes are scanned.
            BarcodeValue[] read = BarcodeConfiguration.GetValues(barcodes.AsEnumerable().Reverse(), 1);
            Assert.Equal(42L, read[0].Value);
            // The double is compared to nine decimal places rather than exactly.
            Assert.Equal(2.5, (double)read[1].Value, 9);
            Assert.Equal(new DateTime(2027, 3, 31), read[2].Value);
            Assert.Equal("Серия", ((string)read[3].Value).TrimEnd());

            // Ten ordinals take ten barcodes of this size, one more than the one-digit index numbers: refused, not misnumbered.
            var many = new List<BarcodeValue>(values);
            many.InsertRange(1, Enumerable.Repeat(new BarcodeValue(2.5), 9));
            Assert.Throws<ArgumentException>(() => new BarcodeConfiguration().GenerateBarcodesAlt(many, 13).ToList());

            // The name's field holds 10 UTF-8 bytes: a longer Cyrillic name is refused, not cut short.
            values[3] = new BarcodeValue("Серия7");
            // "Серия" is five two-byte Cyrillic letters, exactly 10 UTF-8 bytes; the added "7"
            // makes 11.
            Assert.Throws<ArgumentException>(() => new BarcodeConfiguration().GenerateBarcodesAlt(values, 13).ToList());
            values.RemoveAt(3);
            Assert.Throws<ArgumentException>(() => new BarcodeConfiguration().GenerateBarcodesAlt(values, 13).ToList());
        }

        [Fact]
        public void Code128_EncodesDigitsInSubsetCWithChecksum()
        {
            // Start C, FNC1, 12, 34, 56, 78, checksum (105+102+2*12+3*34+4*56+5*78) % 103 = 20, Stop
            Assert.Equal(new[] { 210, 207, 44, 66, 88, 110, 52, 211 }, Code128.Encode("12345678").Select(c => (int)c));
            Assert.Throws<ArgumentException>(() => Code128.Encode(""));
        }
    }
}
