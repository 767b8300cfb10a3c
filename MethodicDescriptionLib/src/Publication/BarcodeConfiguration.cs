/*
 * Packs a methodic id, any number of ordinal numbers, an expiration date and a serie name into one
 * digit string, splits it into numbered barcodes with a check digit each, and decodes them back.
 * GenerateBarcodesAlt has BuildBarcodes encode each value into Configuration, concatenates the
 * fields in the order id, ordinals, date, name, and lets SplitStringToBarcodes cut the result.
 * GetValues reads the fields in that same order, so its caller must pass the number of ordinals
 * that were encoded.
 */
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Text;
using System;
using MethodicDescriptionLib.Enums;

namespace MethodicDescriptionLib.Publication {
	public class BarcodeConfiguration {
		public const int OrdinalValueLength = 3;
		public const int OrdinalValuePowLength = 3;
		public const int OrdinalLength = OrdinalValueLength + OrdinalValuePowLength;
		public const int MethodicIdLength = 2;
		public const int SerieNameLength = 10;
		public const int BarcodeIndxLength = 1;

		public const string DateValueFormat = "ddMMyy";
		public const int DateValueLength = 6;

		protected BarcodeValueDefinition[] Configuration {
			get;
			private set;
		}
		/// <summary>
		/// Total digits per generated barcode: one index digit, the payload chunk and one check
		/// digit.
		/// </summary>
		public int BarcodeSize {
			get;
			set;
		}
		
		/// <summary>
		/// Appending '0' shifts every digit one place, so the original digits are weighted 3,1,3,…
		/// from the right. For example, "12" gives 2×3+1 = 7 and check digit (10−7)%10 = 3.
		/// </summary>
		public static int BarcodeControlSum10( string barcode ) {
			return (SerieNameLength - BarcodeControlSum( barcode + '0' ))
					% SerieNameLength;
		}
		/// <summary>
		/// Digits at even positions from the right (1 = last) are tripled and the others are added
		/// once, with the total taken modulo 10. A non-digit character throws from Int32.Parse.
		/// </summary>
		public static int BarcodeControlSum( string barcode ) {
			int sum1 = 0, sum2 = 0;

			int length = barcode.Length;
			for ( int i = length - 1; i >= 0; i-- ) {
				int num = Int32.Parse( barcode[i].ToString() );
				if ( ( length - i ) % 2 == 0 ) {
					sum1 += num;
				} else {
					sum2 += num;
				}
			}
			sum1 *= 3;

			return ( sum1 + sum2 ) % SerieNameLength;
		}

		/// <summary>
		/// Overwrites Configuration with one definition per value, in collection order. A boxed
		/// Value whose type differs from the cast for its SystemType throws InvalidCastException.
		/// </summary>
		private void BuildBarcodes( ICollection<BarcodeValue> values ) {
			NumberFormatInfo numformat = CultureInfo.CurrentCulture.NumberFormat;
			Configuration = new BarcodeValueDefinition[values.Count];
			int indx = 0;
			foreach ( BarcodeValue bv in values ) {
				Configuration[indx] = new BarcodeValueDefinition { SystemType = bv.SystemType };
				switch ( bv.SystemType ) {
					case BarcodeValueSystemType.MethodicId:
						long id = (long)bv.Value;
						// A two-digit length prefix tells GetValues how many id digits follow; for
						// example, id 123 becomes "03123".
						Configuration[indx].Barcode = id.ToString().Length.ToString( "D" + MethodicIdLength ) + id;
						Configuration[indx].Length = DateValueFormat.Length;
						break;
					case BarcodeValueSystemType.Ordinal:
						double number = (double)bv.Value;

						// Keeps at most three significant digits. Below one, it rounds at the last
						// nonzero digit within three places of the first; otherwise it rounds to
						// three minus the integer digit count decimals, never fewer than zero.
						// Above that, a value such as 12345 throws.
						var _initdigitregex = new Regex( "[" + 1 + "-" + 9 + "]" );
						string numstr = number.ToString( "F99" );
						var _match = _initdigitregex.Match( numstr );
						int dchar_index = numstr.IndexOf( numformat.NumberDecimalSeparator );
						int round_offset = 0;
						if ( dchar_index > 0 )
							if ( _match.Index > dchar_index ) {
								int left = _match.Index - 1;
								while ( _match.Success && ( _match.Index - left ) <= OrdinalValueLength ) {
									round_offset = _match.Index - 1;
									_match = _match.NextMatch();
								}
							} else {
								round_offset = OrdinalValueLength - dchar_index;
								if ( round_offset < 0 )
									round_offset = 0;
							}
						number = Math.Round( number, round_offset );

						string valuestr = number.ToString( "F" + round_offset );
						int datapoint_index = valuestr.IndexOf( numformat.NumberDecimalSeparator );
						int power = 0;
						string sval = valuestr;
						// power counts the separator plus the decimals, so sval is the number
						// scaled to an integer with one extra trailing zero, which the exponent
						// below subtracts.
						if ( datapoint_index >= 0 ) {
							power = valuestr.Length - datapoint_index;
							sval = ( Int64.Parse( ( number * Math.Pow( 10, power ) ).ToString() ) ).ToString();
						}
						string barcodenum = sval.TrimEnd( '0' );

						if ( barcodenum.Length > 3 )
							throw new ArgumentException( "number is too long", numstr );

						barcodenum = barcodenum.PadRight( OrdinalValueLength, '0' );

						// The mantissa takes three digits and the exponent a sign flag (1 for
						// negative) plus two digits. For example, 0.5 gives sval "50", mantissa
						// "500", exponent −1−2 = −3 and "500103", while 12000 gives "120002".
						int zeroSuffix = sval.Length - barcodenum.Length;
						int powerOfTen = zeroSuffix - power;
						var strValue = powerOfTen.ToString( "".PadLeft( OrdinalValuePowLength - 1, '0' ) );
						if ( powerOfTen < 0 )
							strValue = strValue.Replace( '-', '1' );
						else strValue = "0" + strValue;
						Configuration[indx].Barcode = barcodenum + strValue;

						Configuration[indx].Length = OrdinalLength;
						break;
					case BarcodeValueSystemType.ExpirationOn:
						Configuration[indx].Barcode = ( (DateTime)bv.Value ).ToString( DateValueFormat );
						Configuration[indx].Length = DateValueFormat.Length;
						break;
					case BarcodeValueSystemType.SerieName:
						string name = (string)bv.Value;
						int nameBytes = Encoding.UTF8.GetByteCount( name );
						if ( nameBytes > SerieNameLength )
							throw new ArgumentException( "name is too long", name );
						// The name is padded with spaces to 10 UTF-8 bytes (a Cyrillic letter takes
						// two) and each byte becomes three decimal digits. GetValues reads exactly
						// SerieNameLength × 3 digits back.
						var data = Encoding.UTF8.GetBytes( name.PadRight( name.Length + SerieNameLength - nameBytes ) );
						var sb = new StringBuilder();
						foreach ( var b in data ) {
							sb.Append( String.Format( "{0:000}", b ) );
						}
						Configuration[indx].Length = sb.Length;
						Configuration[indx].Barcode = sb.ToString();
						break;
				}
				indx++;
			}
		}
		public IEnumerable<string> GenerateBarcodesAlt( ICollection<BarcodeValue> values ) {
			return GenerateBarcodesAlt( values, BarcodeSize );
		}
		public IEnumerable<string> GenerateBarcodesAlt( ICollection<BarcodeValue> values, int barcodeSize ) {
			BuildBarcodes( values );

			// Only the first id, date and name are used. A missing one throws, but only once the
			// returned sequence is first enumerated, because this method is an iterator.
			var idValue = Configuration.Where( o => o.SystemType == BarcodeValueSystemType.MethodicId ).FirstOrDefault();
			var ordinalValues = Configuration.Where( o => o.SystemType == BarcodeValueSystemType.Ordinal );
			var expirationOn = Configuration.Where( o => o.SystemType == BarcodeValueSystemType.ExpirationOn ).FirstOrDefault();
			var serieName = Configuration.Where( o => o.SystemType == BarcodeValueSystemType.SerieName ).FirstOrDefault();

			if ( idValue == null || expirationOn == null || serieName == null ) {
				throw new ArgumentException( "incomplete barcode info" );
			}

			var sb = new StringBuilder();
			sb.Append( idValue.Barcode );
			foreach ( var b in ordinalValues ) {
				sb.Append( b.Barcode );
			}
			sb.Append( expirationOn.Barcode ).Append( serieName.Barcode );

			foreach ( string barcode in SplitStringToBarcodes( sb.ToString(), barcodeSize, "" ) ) {
				yield return barcode;
			}
		}

		/// <summary>
		/// bc is the payload left per barcode after appendStr, the index digit and the check digit,
		/// and it must be positive; for example, barcodesize 13 leaves 11 digits.
		/// </summary>
		private static IEnumerable<string> SplitStringToBarcodes( string namebarcode, int barcodesize, string appendStr ) {
			int bc = barcodesize - BarcodeIndxLength - 1 - appendStr.Length;
			bool stop = false;
			/** индекс штрихкода **/
			int barcode_index = 1;
			do {
				string newbarcode;
				// The last chunk is zero-padded. If the payload length is an exact multiple of bc,
				// one more barcode holding only padding follows, because the loop stops only on a
				// short chunk.
				if ( namebarcode.Length >= bc ) {
					newbarcode = namebarcode.Substring( 0, bc );
					namebarcode = namebarcode.Remove( 0, bc );
				} else {
					newbarcode = namebarcode.PadRight( bc, '0' );
					stop = true;
				}
				// The index has one digit, so a tenth barcode would read back as index 1.
				if ( barcode_index.ToString().Length > BarcodeIndxLength )
					throw new ArgumentException( "too many barcodes" );
				string bcode = appendStr + ( barcode_index++ ).ToString( "D" + BarcodeIndxLength ) + newbarcode;
				yield return bcode + BarcodeControlSum10( bcode );
			} while ( !stop );
		}

		/// <summary>
		/// Barcodes may come in any order, and null or empty ones are skipped. Each is keyed by its
		/// index digit, so a repeated index throws from SortedDictionary.Add. The payload width
		/// comes from the first barcode, and the check digit is dropped.
		/// </summary>
		public static BarcodeValue[] GetValues( IEnumerable<string> barcodeList, int ordinalcount ) {
			var filteredList = new SortedDictionary<int,string>();
			int length = 0;
			foreach ( var b in barcodeList ) {
				if(!String.IsNullOrEmpty(b)) {
					if ( length == 0 )
						length = ( b.Length - BarcodeIndxLength - 1 );
					filteredList.Add( Int32.Parse( b.Substring( 0, BarcodeIndxLength ) ), b.Substring( BarcodeIndxLength, length ) );
				}
			}

			var sb = new StringBuilder();
			foreach ( var b in filteredList.Values ) {
				sb.Append( b );
			}

			// The slots hold the id, then ordinalcount ordinals, then the date, with the name in
			// the last slot.
			var values = new BarcodeValue[ordinalcount + 3];

			string restline = sb.ToString();
			int idlength = Int32.Parse( restline.Substring( 0, MethodicIdLength ) );
			var offset = 0;
			restline = restline.Remove( 0, MethodicIdLength );
			values[offset++] = new BarcodeValue( Int64.Parse( restline.Substring( 0, idlength ) ), BarcodeValueSystemType.MethodicId );
			restline = restline.Remove( 0, idlength );

			while ( offset < ( ordinalcount + 1 ) ) {
				var ordinalvalue = restline.Substring( 0, OrdinalLength );
				restline = restline.Remove( 0, OrdinalLength );
				var _basenumvalue = Int64.Parse( ordinalvalue.Substring( 0, OrdinalValueLength ) );
				// For example, "500103" reads as mantissa 500, flag 1 and exponent 03, giving 500
				// × 10^−3.
				var _isNegative = ( ordinalvalue.Substring( OrdinalValueLength, 1 ).Equals( "1" ) );
				var _stNum = Int64.Parse( ordinalvalue.Substring( ( OrdinalValueLength + 1 ) ) );
				if ( _isNegative ) {
					_stNum = -_stNum;
				}
				double ordinal = ( Math.Pow( 10, (double)_stNum ) * _basenumvalue );
				values[offset] = new BarcodeValue( ordinal, BarcodeValueSystemType.Ordinal );
				offset++;
			}
			DateTime expDate = DateTime.ParseExact( restline.Substring( 0, 6 ), DateValueFormat, System.Globalization.CultureInfo.InvariantCulture );
			values[offset] = new BarcodeValue( expDate, BarcodeValueSystemType.ExpirationOn );

			restline = restline.Remove( 0, DateValueLength );

			// Exactly SerieNameLength bytes are read, so the name keeps its space padding, and the
			// split's zero padding beyond it is ignored.
			var bName = new System.Collections.Generic.List<byte>();
			byte i = 0;
			do {
				bName.Add( byte.Parse( restline.Substring( i, 3 ) ) );
				i += 3;
			}
			while ( i < ( SerieNameLength * 3 ) );

			string name = Encoding.UTF8.GetString( bName.ToArray() );
			values[offset += 1] = new BarcodeValue( name, BarcodeValueSystemType.SerieName );

			return values;
		}
	}
}
