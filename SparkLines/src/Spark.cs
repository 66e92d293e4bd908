namespace SparkLines{
using System;
using System.Drawing;
using System.Globalization;
using System.Collections;
using Excel = Microsoft.Office.Interop.Excel;
using System.Resources;
using Marshal = System.Runtime.InteropServices.Marshal;

	/// <summary>
	/// SparkLines are calculated in this class
	/// several properties are public
	/// code is translated to a font
	/// you can use it in Excel or WinForms
	/// </summary>
	public class Spark{
		// classconstructors
		/// <summary>
		/// constructor
		/// </summary>
		public Spark(){
			Initialize();
		}

		/// <summary>
		/// constructor takes 
		/// type ( SparkTypeEnum ) and 
		/// scaling ( ScalingEnum ) for  
		/// how the lines or bars should be calculated
		/// type looks for parse options and the correct font
		/// </summary>
		/// <param name="type"></param>
		/// <param name="scaling"></param>
		public Spark( SparkTypeEnum type, ScalingEnum scaling ){
			// The type-only initialiser runs first and the scaling is applied after it, so the
			// scaling passed in wins over the field default.
			Initialize( type );
			mobjScaling = scaling;
		}

		/// <summary>
		/// constructor takes a input string 
		/// if no spaces found it checks if the input text is a reference to a range
		/// the other arguments put the new object in context to be able to Parse the input string
		/// and encode it
		/// </summary>
		/// <param name="strInput"></param>
		/// <param name="type"></param>
		public Spark( string strInput, SparkTypeEnum type ){
			Initialize( type );
			// Parse must run before Encode, because Encode reads the tokens Parse stores. Colours
			// and trend are not computed on this path.
			Parse( strInput );
			Encode();
		}
		
		//overloaded initializer methods
		private void Initialize(){
			try{
				Initialize( SparkTypeEnum.Bar );
			} 	
			catch(Exception ex){
				Tracing.TraceException( ex );
			}
		}

		private void Initialize( SparkTypeEnum type ){
			try{
				mSparkType = type;
				mLegendFont = new Font( "Tahoma", 10 );
				mstrNumberFormat = "#;-#;0";
				mTrendFont = new Font( "Pelmerel SparkFonts 4 - Misc", 10 );
				mTrendFontNT = new Font( "Tahoma", 6.5f );

				DefaultNumFormat();
			}
			catch(Exception ex){
				Tracing.TraceException( ex );
			}
		}

		/// <summary>
		/// Currency format with no symbol and no decimals, so "C" prints plain rounded numbers with
		/// grouping. Patterns 1 put the (empty) symbol after the number, so 1234.6 prints as
		/// "1,235" in an English culture.
		/// </summary>
		private void DefaultNumFormat(){
			try{
				// A clone is needed because the culture's own NumberFormatInfo is read-only.
				mobjNumFormat = (NumberFormatInfo)CultureInfo.InstalledUICulture.NumberFormat.Clone();
				mobjNumFormat.CurrencySymbol = "";
				mobjNumFormat.CurrencyDecimalDigits = 0;
				mobjNumFormat.CurrencyPositivePattern = mobjNumFormat.CurrencyNegativePattern = 1;
				mobjNumFormat.CurrencySymbol = "";
			}
			catch(Exception ex){
				Tracing.TraceException( ex );
			}
		}

		/// <summary>
		/// reset all used colors and showtrend etc.
		/// </summary>
		public void Reset(){
			try{
				mcolFirst = Color.Black;
				mcolLast = Color.Black;
				mcolMin = Color.Black;
				mcolMax = Color.Black;
				mcolTrend = Color.Black;
				mcolPos = Color.Black;
				mcolNeg = Color.Black;
				mcolStdDev = Color.LightBlue;
				ShowFirst = false;
				ShowLast = false;
				ShowMaxMin = false;
				ShowTrend = false;
			}
			catch(Exception ex){
				Tracing.TraceException( ex );
			}
		}

		// sparks parsing methods
		/// <summary>
		/// if input string set, tokenize it
		/// </summary>
		private void Parse(){
			try{
				mstrTokens = null;
				mcharCodes = null;
				if( mstrInString != null ){
					switch( mSparkType ){
						case SparkTypeEnum.Bar:
						case SparkTypeEnum.BarOutline:
						case SparkTypeEnum.BarNarrow:
						case SparkTypeEnum.BarNarrowOutline:
							ParseBarLine();
							break;
						case SparkTypeEnum.Line:
						case SparkTypeEnum.Points:
						case SparkTypeEnum.LinePoints:
							ParseBarLine();
							break;
						case SparkTypeEnum.Pie:
							ParsePie();
							break;
						case SparkTypeEnum.WinLoose:
							ParseWinLoose();
							break;
						case SparkTypeEnum.HorBar:
						case SparkTypeEnum.HorBarOutline:
							ParseHorBar();
							break;
					}
				}
			}
			catch(Exception ex){
				Tracing.TraceException( ex );
			}
		}

		/// <summary>
		/// if input string is set, tokenize it
		/// </summary>
		/// <param name="strInput"></param>
		private void Parse( string strInput ){
			try{
				mstrInString = strInput;
				Parse();
			}
			catch(Exception ex){
				Tracing.TraceException( ex );
			}
		}
		
		/// <summary>
		/// tokenize the Input string, one number per token
		/// </summary>
		private void ParseBarLine(){
			try{
				// Accepts an optional sign, digit groups joined by ',' or '.', and an exponent.
				// Example: "1,5 -3e2" gives the tokens "1,5" and "-3e2".
				System.Text.RegularExpressions.MatchCollection mcts = System.Text.RegularExpressions.Regex.Matches( mstrInString,
					@"[+-]?\d{1,}([,.]*\d{1,})*([eE][-+]?[0-9]+)?" );
				mstrTokens = new string[mcts.Count];
				for( int i = 0; i < mcts.Count; i++ )
					mstrTokens[i] = Convert.ToString(mcts[i].Value,System.Globalization.CultureInfo.CurrentCulture.NumberFormat);
			}
			catch(Exception ex){
				Tracing.TraceException( ex );
			}
		}

		/// <summary>
		/// looks for value/values, defines a number (can have , or . followed by a number ... )
		/// if there are => 1 numbers tokenize it
		/// </summary>
		private void ParsePie(){
			try{
				System.Text.RegularExpressions.MatchCollection mcts = System.Text.RegularExpressions.Regex.Matches( mstrInString,
					@"[+-]?\d{1,}([,.]*\d{1,})*" );
				mstrTokens = new string[mcts.Count];
				for( int i = 0; i < mcts.Count; i++ )
					mstrTokens[i] = Convert.ToString(mcts[i].Value);
			}
			catch(Exception ex){
				Tracing.TraceException( ex );
			}
		}

		/// <summary>
		/// looks for value/values, defines a number ( can have , or . followed by a number ... )
		/// if there are => 1 numbers tokenize it
		/// </summary>
		private void ParseWinLoose(){
			try{
				System.Text.RegularExpressions.MatchCollection mcts = System.Text.RegularExpressions.Regex.Matches( mstrInString, @"[+-]?\d{1,}([,.]*\d{1,})*" );
				mstrTokens = new string[mcts.Count];
				for( int i = 0; i < mcts.Count; i++ ){
					mstrTokens[i] = Convert.ToString(mcts[i].Value);
				}
			} 
			catch(Exception ex){
				Tracing.TraceException( ex );
			}
		}

		/// <summary>
		/// looks for one value
		/// value can contain or . and a number (but it must be at least one number)
		/// tokenize it and the input
		/// </summary>
		private void ParseHorBar(){
			try{
				System.Text.RegularExpressions.MatchCollection mcts = System.Text.RegularExpressions.Regex.Matches( mstrInString, @"[+-]?\d{1,}([,.]*\d{1,})*([eE][-+]?[0-9]+)?" );
				mstrTokens = new string[mcts.Count];

				for( int i = 0; i < mcts.Count; i++ ){
					mstrTokens[i] = Convert.ToString(mcts[i].Value, CultureInfo.CurrentCulture.NumberFormat );
				}
			}
			catch(Exception ex){
				Tracing.TraceException( ex );
			}
		}


		// sparks encoding methods
		/// <summary>
		/// Calls the Encode(doubles) method with the actual drawing numbers
		/// </summary>
		private void Encode(){
			try{
				Encode( TokensAsNumbers );
			}
			catch(Exception ex){
				Tracing.TraceException( ex );
			}
		}

		/// <summary>
		/// calls the encoder dependent on type selected
		/// </summary>
		/// <param name="darrNumbers"></param>
		private void Encode( double[] darrNumbers ){
			try{
				switch( mSparkType ){
					case SparkTypeEnum.Bar:
					case SparkTypeEnum.BarOutline:
					case SparkTypeEnum.BarNarrow:
					case SparkTypeEnum.BarNarrowOutline:
						EncodeBar( darrNumbers );
						break;
					case SparkTypeEnum.Line:
						EncodeLine( darrNumbers );
						break;
					case SparkTypeEnum.Points:
						EncodeLine( darrNumbers );
						break;
					case SparkTypeEnum.LinePoints:
						EncodeLine( darrNumbers );
						break;
					case SparkTypeEnum.Pie:
						EncodePie( darrNumbers );
						break;
					case SparkTypeEnum.WinLoose:
						EncodeWinLoose( darrNumbers );
						break;
					case SparkTypeEnum.HorBar:
					case SparkTypeEnum.HorBarOutline:
						EncodeHorBar( darrNumbers );
						break;
				}
			}
			catch(Exception ex){
				Tracing.TraceException( ex );
			}
		}

		/// <summary>
		/// calculates the Horizontal Bar Code
		/// </summary>
		/// <param name="darrNumbers"></param>
		private void EncodeHorBar( double[] darrNumbers ){
			// Each output char is one of these bases plus a width in units. With HBWidth between
			// 10 and 50, the offsets stay between 0 and 125.
			const int m_EMPTY = 0xe0fd;
			const int m_FILLED = 0xe17b;
			const int m_OUTLINE = 0xe1f9;

			try{
				if(darrNumbers == null || darrNumbers.Length < 1) return;

				// Only the first value is drawn. It is also stored as the first value so the label
				// properties can show it.
				double value = mdFirstVal = darrNumbers[0];

				// When no shared range has been set (max equals min, for example both 0), the one
				// value becomes the range end on its own side. Without this the denominator would
				// be 0 and nothing would be encoded.
				if(mdMultiSparkMax == mdMultiSparkMin){
					if(value >= 0)
						mdMultiSparkMax = value;
					else
						mdMultiSparkMin = value;
				}

				// The value is clamped into the shared range, so a value outside it draws a full
				// bar rather than overflowing the char width.
				if(value > mdMultiSparkMax)
					value = mdMultiSparkMax;
				if(value < mdMultiSparkMin)
					value = mdMultiSparkMin;

				double denominator = 0;
				double val = 0;
				double pos = 0;

				// The bar is split into three widths that add up to charWidth: empty space on the
				// negative side, the value bar, and empty space on the positive side.
				if(mdMultiSparkMax > 0 && mdMultiSparkMin >= 0){
					// only positive, pos and val >= range, neg = 0
					denominator = mdMultiSparkMax;
					pos = mdMultiSparkMax - value;
				}
				else if(mdMultiSparkMax > 0 && mdMultiSparkMin < 0 ){
					//pos & neg
					val = value >= 0 ? Math.Abs( mdMultiSparkMin ) : value - mdMultiSparkMin;
					denominator = mdMultiSparkMax - mdMultiSparkMin;
					pos = value < 0 ? mdMultiSparkMax : mdMultiSparkMax - value;
				}
				else{
					//only negative
					val = value - mdMultiSparkMin;
					denominator = Math.Abs( mdMultiSparkMin );
				}

				if( denominator == 0 )
					return;

				// Example: HBWidth 10 gives charWidth 25 units.
				int charWidth = (int)(HBWidth*2.5);

				// Worked example with range 0 to 100 and value 40: pos is 60, so posSpace =
				// 60*25/100 + 0.5 = 15. The 0.5 rounds to nearest.
				mintHBPosSpace = (int)Math.Abs(pos * charWidth / denominator + 0.5);
				// The same example gives tmp = (60+40)*25/100 + 0.5 = 25, so HBVal = 10 and
				// NegSpace = 0. With range -100 to 100 and value 50: posSpace = 6, tmp = 13, HBVal
				// = 7, NegSpace = 12.
				int tmp = (int) ((Math.Abs(pos) + Math.Abs(value)) * charWidth / denominator + 0.5);
				mintHBVal = tmp - mintHBPosSpace;
				// These clamps keep each part within one char width, so the offsets stay inside
				// the glyph block.
				mintHBPosSpace = mintHBPosSpace > charWidth ? charWidth : mintHBPosSpace;
				mintHBVal = mintHBVal > charWidth ? charWidth : mintHBVal;
				mintHBNegSpace = charWidth - tmp;

				string s = null;
				// This string is built for inspection only and is never returned or stored.
				s += string.Format(" Neg:{0} Val:{1} Pos:{2} Val+Pos:{3}", mintHBNegSpace, mintHBVal, mintHBPosSpace, mintHBVal+mintHBPosSpace );


				//Output
				mcharCodes = new char[3];
				// The middle char picks the filled or the outline glyph set. For any other type it
				// stays '\0'.
				mcharCodes[0] = (char) (m_EMPTY + mintHBNegSpace );
				if( SparkType == SparkTypeEnum.HorBar )
					mcharCodes[1] = (char) ( m_FILLED + mintHBVal );
				else if( SparkType == SparkTypeEnum.HorBarOutline )
					mcharCodes[1] = (char) (m_OUTLINE + mintHBVal);
				mcharCodes[2] = (char) (m_EMPTY + mintHBPosSpace );
			}
			catch(Exception ex){
				Tracing.TraceException( ex );
			}
		}

		private void EncodeBar(){
			try{
				EncodeBar( TokensAsNumbers );
			}
			catch(Exception ex){
				Tracing.TraceException( ex );
			}
		}

		/// <summary>
		/// Encodes bar heights. First it picks one of ten fonts by how the range splits between
		/// positive and negative, then maps each value to a code inside that font's block.
		/// </summary>
		private void EncodeBar( double[] darrNumbers ){
			double dmax = 0;
			double dmin = 0;
			try{
				if(darrNumbers == null )
					return;
				if(darrNumbers.Length == 0 )
					return;
				// Min, max, first and last are stored before scaling because the colour and label
				// properties read them afterwards.
				mdMaxVal = Max( darrNumbers );
				mdMinVal = Min( darrNumbers );
				mdFirstVal = darrNumbers[0];
				mdLastVal = darrNumbers[darrNumbers.Length - 1];

				// In MultiSpark mode several sparks share MultiSparkMin/Max, so their bars are
				// drawn on one common scale.
				if(mbMultiSpark){
					dmax = mdMultiSparkMax;
					dmin = mdMultiSparkMin;
				} else {
					dmax = mdMaxVal;
					dmin = mdMinVal;
				}

				int offsetScaler = 0;
				int offset = 0;
				double ratio;

				// The fonts split 200 units between above-zero and below-zero. The ratio max/|min|
				// picks the split whose shares are closest. Example: max 50 and min -100 give
				// ratio 0.5, which selects Pos60Neg140.
				if( dmax >= 0 ){
					if( dmin >= 0 ){
						offsetScaler = 200;
						offset = 0;
						mBarFont = SparkBarFontEnum3.Pos200;
					} else {
						ratio = Math.Abs( dmax / dmin );
						if( 0.0 <= ratio && ratio < 0.18 ){
							offsetScaler = 20;
							offset = -180;
							mBarFont = SparkBarFontEnum3.Pos20Neg180;
						} else if( 0.18 <= ratio && ratio < 0.34 ){
							offsetScaler = 40;
							offset = -160;
							mBarFont = SparkBarFontEnum3.Pos40Neg160;
						} else if( 0.34 <= ratio && ratio < 0.55 ){
							offsetScaler = 60;
							offset = -140;
							mBarFont = SparkBarFontEnum3.Pos60Neg140;
						} else if( 0.55 <= ratio && ratio < 0.83 ){
							offsetScaler = 80;
							offset = -120;
							mBarFont = SparkBarFontEnum3.Pos80Neg120;
						} else if( 0.83 <= ratio && ratio < 1.25 ){
							offsetScaler = 100;
							offset = -100;
							mBarFont = SparkBarFontEnum3.Pos100Neg100;
						} else if( 1.25 <= ratio && ratio < 1.92 ){
							offsetScaler = 120;
							offset = -80;
							mBarFont = SparkBarFontEnum3.Pos120Neg80;
						} else if( 1.92 <= ratio && ratio < 3.17 ){
							offsetScaler = 140;
							offset = -60;
							mBarFont = SparkBarFontEnum3.Pos140Neg60;
						} else if( 3.17 <= ratio && ratio < 6.5 ){
							offsetScaler = 160;
							offset = -40;
							mBarFont = SparkBarFontEnum3.Pos160Neg40;
						} else {// 6.5 <= ratio
							offsetScaler = 180;
							offset = -20;
							mBarFont = SparkBarFontEnum3.Pos180Neg20;
						}

					}
				} else {
					// With dmax below 0 and dmin at or above 0 (an empty or inverted range),
					// nothing is set and the previous font and zero offsets are kept.
					if( dmin >= 0 ){
					} else {
						offsetScaler = 0;
						offset = -200;
						mBarFont = SparkBarFontEnum3.Neg200;
					}
				}
				// Origin scaling only applies to single-sign fonts with ZeroToMax, so bars grow
				// from zero instead of from the smallest value.
				bool bUseOrigin = false;
				if(mBarFont == SparkBarFontEnum3.Pos200 || mBarFont == SparkBarFontEnum3.Neg200){
					bUseOrigin = (Scaling == ScalingEnum.ZeroToMax);
				}
				int[] map = new int[darrNumbers.Length];
				// Example for Pos60Neg140 with range -100 to 50: value 50 maps to 60, -100 maps to
				// -140, and 0 maps to -6 after truncation.
				for( int i = 0; i < darrNumbers.Length ; i++ ) map[i] = LinearTransform( darrNumbers[i], dmin, dmax, offset, offsetScaler, bUseOrigin );

				//calculate Barchar code
				mcharCodes = new char[map.Length];
				int MapValue = 0;
				for( int i = 0; i < map.Length; i++ ){
					MapValue = map[i];
					switch( mBarFont ){
						case SparkBarFontEnum3.Pos200:
							// The second transform moves the font-relative height into that font's
							// 201-code block, so the top of the range is base+200.
							mcharCodes[i] = (char)LinearTransform( map[i], 0, 200, 0xe001, 0xe001+200 );
							break;
						case SparkBarFontEnum3.Neg200:
							mcharCodes[i] = (char)LinearTransform( map[i], -200, 0, 0xea01, 0xea01+200 );
							break;
						case SparkBarFontEnum3.Pos180Neg20:
							mcharCodes[i] = (char)LinearTransform( map[i], -20, 180, 0xe101, 0xe101+200 );
							break;
						case SparkBarFontEnum3.Pos160Neg40:
							mcharCodes[i] = (char)LinearTransform( map[i], -40, 160, 0xe201, 0xe201+200 );
							break;
						case SparkBarFontEnum3.Pos140Neg60:
							mcharCodes[i] = (char)LinearTransform( map[i], -60, 140, 0xe301, 0xe301+200 );
							break;
						case SparkBarFontEnum3.Pos120Neg80:
							mcharCodes[i] = (char)LinearTransform( map[i], -80, 120, 0xe401, 0xe401+200 );
							break;
						case SparkBarFontEnum3.Pos100Neg100:
							mcharCodes[i] = (char)LinearTransform( map[i], -100, 100, 0xe501, 0xe501+200 );
							break;
						case SparkBarFontEnum3.Pos80Neg120:
							mcharCodes[i] = (char)LinearTransform( map[i], -120, 80, 0xe601, 0xe601+200 );
							break;
						case SparkBarFontEnum3.Pos60Neg140:
							mcharCodes[i] = (char)LinearTransform( map[i], -140, 60, 0xe701, 0xe701+200 );
							break;
						case SparkBarFontEnum3.Pos40Neg160:
							mcharCodes[i] = (char)LinearTransform( map[i], -160, 40, 0xe801, 0xe801+200 );
							break;
						case SparkBarFontEnum3.Pos20Neg180:
							mcharCodes[i] = (char)LinearTransform( map[i], -180, 20, 0xe901, 0xe901+200 );
							break;
					}
				}

			}
			catch(Exception ex){
				Tracing.TraceException( ex );
			}
		}

		/// <summary>
		/// A variant of EncodeBar with the same font selection but different code bases. Nothing in
		/// this class calls it. Note that here dmax must be strictly positive for the positive
		/// fonts.
		/// </summary>
		private void EncodeBar2( double[] darrNumbers ){
			double dmax = 0;
			double dmin = 0;
			try{
				if(darrNumbers == null )
					return;
				if(darrNumbers.Length == 0 )
					return;
				mdMaxVal = Max( darrNumbers );
				mdMinVal = Min( darrNumbers );
				mdFirstVal = darrNumbers[0];
				mdLastVal = darrNumbers[darrNumbers.Length - 1];

				if(mbMultiSpark){
					dmax = mdMultiSparkMax;
					dmin = mdMultiSparkMin;
				} else {
					dmax = mdMaxVal;
					dmin = mdMinVal;
				}

				int offsetScaler = 0;
				int offset = 0;
				double ratio;

				if( dmax > 0 ){
					if( dmin >= 0 ){
 						offsetScaler = 200;
						offset = 0;
						mBarFont = SparkBarFontEnum3.Pos200;
					} else {
						ratio = Math.Abs( dmax / dmin );
						if( 0.0 <= ratio && ratio < 0.18 ){
  							offsetScaler = 20;
							offset = -180;
							mBarFont = SparkBarFontEnum3.Pos20Neg180;
						} else if( 0.18 <= ratio && ratio < 0.34 ){
 							offsetScaler = 40;
							offset = -160;
							mBarFont = SparkBarFontEnum3.Pos40Neg160;
						} else if( 0.34 <= ratio && ratio < 0.55 ){
 							offsetScaler = 60;
							offset = -140;
							mBarFont = SparkBarFontEnum3.Pos60Neg140;
						} else if( 0.55 <= ratio && ratio < 0.83 ){
 							offsetScaler = 80;
							offset = -120;
							mBarFont = SparkBarFontEnum3.Pos80Neg120;
						} else if( 0.83 <= ratio && ratio < 1.25 ){
 							offsetScaler = 100;
							offset = -100;
							mBarFont = SparkBarFontEnum3.Pos100Neg100;
						} else if( 1.25 <= ratio && ratio < 1.92 ){
  							offsetScaler = 120;
							offset = -80;
							mBarFont = SparkBarFontEnum3.Pos120Neg80;
						} else if( 1.92 <= ratio && ratio < 3.17 ){
 							offsetScaler = 140;
							offset = -60;
							mBarFont = SparkBarFontEnum3.Pos140Neg60;
						} else if( 3.17 <= ratio && ratio < 6.5 ){
 							offsetScaler = 160;
							offset = -40;
							mBarFont = SparkBarFontEnum3.Pos160Neg40;
						} else {// 6.5 <= ratio
  							offsetScaler = 180;
							offset = -20;
							mBarFont = SparkBarFontEnum3.Pos180Neg20;
						}

					}
				} else {
					if( dmin >= 0 ){
					} else {
   						offsetScaler = 0;
						offset = -200;
						mBarFont = SparkBarFontEnum3.Neg200;
					}
				}
				bool bUseOrigin = false;
				if(mBarFont == SparkBarFontEnum3.Pos200 || mBarFont == SparkBarFontEnum3.Neg200){
					bUseOrigin = (Scaling == ScalingEnum.ZeroToMax);
				}
				int[] map = new int[darrNumbers.Length];
				for( int i = 0; i < darrNumbers.Length ; i++ ) map[i] = LinearTransform( darrNumbers[i], dmin, dmax, offset, offsetScaler, bUseOrigin );

				//calculate Barchar code
				mcharCodes = new char[map.Length];
				int MapValue = 0;
				for( int i = 0; i < map.Length; i++ ){
					MapValue = map[i];
					//dieser Switch-Block muss immer zusammen mit Pelmerel SparkFonts 3.0 geaendert werden!!
					switch( mBarFont ){
						case SparkBarFontEnum3.Pos200:
							mcharCodes[i] = (char)LinearTransform( map[i], 0, 200, 0xe000, 0xe000+200 );
							break;
						case SparkBarFontEnum3.Pos180Neg20:
							mcharCodes[i] = (char)LinearTransform( map[i], -20, 180, 0xe001+200+0, 0xe001+200+0+200 );
							break;
						case SparkBarFontEnum3.Pos160Neg40:
							mcharCodes[i] = (char)LinearTransform( map[i], -40, 160, 0xe001+200+200+1, 0xe001+200+200+1+200 );
							break;
						case SparkBarFontEnum3.Pos140Neg60:
							mcharCodes[i] = (char)LinearTransform( map[i], -60, 140, 0xe001+200+200+200+2, 0xe001+200+200+200+2+200 );
							break;
						case SparkBarFontEnum3.Pos120Neg80:
							mcharCodes[i] = (char)LinearTransform( map[i], -80, 120, 0xe001+200+200+200+200+3, 0xe001+200+200+200+200+3+200 );
							break;
						case SparkBarFontEnum3.Pos100Neg100:
							mcharCodes[i] = (char)LinearTransform( map[i], -100, 100, 0xe001+200+200+200+200+200+4, 0xe001+200+200+200+200+200+4+200 );
							break;
						case SparkBarFontEnum3.Pos80Neg120:
							mcharCodes[i] = (char)LinearTransform( map[i], -120, 80, 0xe001+200+200+200+200+200+200+5, 0xe001+200+200+200+200+200+200+5+200 );
							break;
						case SparkBarFontEnum3.Pos60Neg140:
							mcharCodes[i] = (char)LinearTransform( map[i], -140, 60, 0xe001+200+200+200+200+200+200+200+6, 0xe001+200+200+200+200+200+200+200+6+200 );
							break;
						case SparkBarFontEnum3.Pos40Neg160:
							mcharCodes[i] = (char)LinearTransform( map[i], -160, 40, 0xe001+200+200+200+200+200+200+200+200+7, 0xe001+200+200+200+200+200+200+200+200+7+200 );
							break;
						case SparkBarFontEnum3.Pos20Neg180:
							mcharCodes[i] = (char)LinearTransform( map[i], -180, 20, 0xe001+200+200+200+200+200+200+200+200+200+8, 0xe001+200+200+200+200+200+200+200+200+200+8+200 );
							break;
						case SparkBarFontEnum3.Neg200:
							mcharCodes[i] = (char)LinearTransform( map[i], -200, 0, 0xe001+200+200+200+200+200+200+200+200+200+200+9, 0xe001+200+200+200+200+200+200+200+200+200+200+9+200 );
							break;
					}
				}
			}
			catch(Exception ex){
				Tracing.TraceException( ex );
			}
		}

		/// <summary>
		/// adjust MinValue and MaxValue
		/// </summary>
		/// <param name="MinMap"></param>
		/// <param name="MaxMap"></param>
		/// <param name="ratio"></param>
		private void AdjustMaxMinMaps( ref int MinMap, ref int MaxMap, double ratio ){
			try{
				int MinMapLimit = MaxMap;
				int MaxMapLimit = MinMap;
				if( Math.Abs( mdMinVal ) > Math.Abs( mdMaxVal ) ){
					MaxMap = (int)Math.Abs( mdMaxVal * ( MinMap / mdMinVal ) );
					MaxMap = MaxMap > MinMapLimit ? MinMapLimit : MaxMap;
				} else {
					MinMap = (int)( -Math.Abs( mdMinVal * ( MaxMap / mdMaxVal ) ) );
					MinMap = MinMap < MaxMapLimit ? MaxMapLimit : MinMap;
				}
			}
			catch(Exception ex){
				Tracing.TraceException( ex );
			}
		}

		/// <summary>
		/// inceptor method for 5 param linear transform
		/// </summary>
		/// <param name="x"></param>
		/// <param name="x1"></param>
		/// <param name="x2"></param>
		/// <param name="y1"></param>
		/// <param name="y2"></param>
		/// <returns></returns>
		private int LinearTransform( double x, double x1, double x2, double y1, double y2 ){
			return LinearTransform( x, x1, x2, y1, y2, false );
		}
		
		/// <summary>
		/// maps x1-x2 to y1-y2
		/// given a number on x-axis between x1 and x2
		/// this method transforms x to value on y-axis between y1 and y2
		/// </summary>
		/// <param name="x"></param>
		/// <param name="x1"></param>
		/// <param name="x2"></param>
		/// <param name="y1"></param>
		/// <param name="y2"></param>
		/// <param name="UseOrigin"></param>
		/// <returns></returns>
		public static int LinearTransform( double x, double x1, double x2, double y1, double y2, bool bUseOrigin ){
			int iRet = 0;
			try{
				if( !double.IsNaN( x ) ){
					double m, denominator, am;
					// Origin mode scales through zero using the larger-magnitude ends. Example:
					// range 10 to 60 onto 0 to 200, x = 30 gives 200/60*30 = 100.
					if( bUseOrigin ){
						m = Math.Abs( y1 ) > Math.Abs( y2 ) ? y1 : y2;
						denominator = Math.Abs( x1 ) > Math.Abs( x2 ) ? x1 : x2;
						am = denominator != 0 ? m / denominator : 0;
						iRet =  (int) ( am * x );
					} else {
						m = y2 - y1;
						denominator = x2 - x1;
						am = denominator != 0 ? m / denominator : 0;
						double t = y1 - am * x1;
						iRet = (int) ( am * x + t );
					}
					// The clamps assume y1 <= y2. Every caller passes ascending bounds.
					iRet = iRet > y2 ? (int)y2 : iRet;
					iRet = iRet < y1 ? (int)y1 : iRet;
				}
			}
			catch(Exception ex){
				Tracing.TraceException( ex );
			}
			return iRet;
		}

		/// <summary>
		/// Same mapping as LinearTransform but without rounding. A NaN result is replaced by 0
		/// after the clamp.
		/// </summary>
		public static double DoubleLinearTransform( double x, double x1, double x2, double y1, double y2, bool bUseOrigin ){
			double iRet=0.0;
			try{
				double m, denominator, am;
				if( bUseOrigin ){
					m = Math.Abs(y1) > Math.Abs(y2) ? y1 : y2;
					denominator = Math.Abs(x1) > Math.Abs(x2) ? x1 : x2;
					am = denominator != 0 ? m / denominator : 0;
					iRet = am * x;
				} else {
					m = y2 - y1;
					denominator = x2 - x1;
					am = denominator != 0 ? m / denominator : 0;
					double t = y1 - am * x1;
					iRet = am * x + t;
				}
				iRet = iRet > y2 ? y2 : iRet;
				iRet = iRet < y1 ? y1 : iRet;
				if(Double.IsNaN(iRet)) iRet = 0;
			}
			catch(Exception ex){
				Tracing.TraceException( ex );
			}
			return iRet;
		}

		private void EncodeLine(){
			try{
				EncodeLine( TokensAsNumbers );
			}
			catch(Exception ex){
				Tracing.TraceException( ex );
			}
		}

		/// <summary>
		/// Line and point encoding on a 0 to 49 grid, matching the limits GetLineCode accepts.
		/// </summary>
		private void EncodeLine( double[] darrNumbers ){
			double dmax = 0;
			double dmin = 0;
			try{
				if( darrNumbers == null ) return;
				if( darrNumbers.Length == 0 )	return;
				mdMaxVal = Max(darrNumbers);
				mdMinVal = Min(darrNumbers);
				mdFirstVal = darrNumbers[0];
				mdLastVal = darrNumbers[darrNumbers.Length-1];

				if(mbMultiSpark){
					dmax = mdMultiSparkMax;
					dmin = mdMultiSparkMin;
				} else {
					dmax = mdMaxVal;
					dmin = mdMinVal;
				}

				bool bUseOrigin = false;
				// ZeroToMax on all-negative data pulls the top to 0, so lines are drawn relative
				// to the zero line.
				if(dmax > 0 && dmin > 0){
					bUseOrigin = (Scaling == ScalingEnum.ZeroToMax);
				} else if(dmax < 0 && dmin < 0){
					if(Scaling == ScalingEnum.ZeroToMax)
						dmax = 0;
				}


				// Scaler 49 means every map value is between 0 and 49. GetLineCode rejects
				// anything outside that range.
				int offset = 0, scaler = 49;
				int[] map = new int[darrNumbers.Length];
				for( int i = 0; i < darrNumbers.Length ; i++ ) map[i] = LinearTransform( darrNumbers[i], dmin, dmax, offset, scaler, bUseOrigin );
				int[] linecode = null; LinePointFont[] fontcode = null;
				// A single value has no segments, so the line output is just the one point char.
				if( map.Length > 1 ){
					linecode = new int[map.Length - 1];
					fontcode = new LinePointFont[map.Length - 1];
					for( int i = 0; i < linecode.Length ; i++ ) {
						int pnt1 = map[i]; int pnt2 = map[i+1];
						GetLineCode( pnt1, pnt2, out linecode[i], out fontcode[i] );
					}
				}

				//calculate linechar code
				switch( SparkType ){
					// Points type emits only point glyphs, at base + height.
					case SparkTypeEnum.Points:
						mcharCodes = new char[map.Length];
						for( int i = 0; i < mcharCodes.Length; i++ )
							mcharCodes[i] = (char)( map[i] + 0xed80 );
						break;
					case SparkTypeEnum.Line:
					case SparkTypeEnum.LinePoints:
						// Line output interleaves points and segments: points go at even indices
						// and segments at odd ones. Example: 3 values give 5 chars, P S P S P.
						// SetColorLinePoints and SetColorLines depend on this layout.
						int Count = map.Length;
						if( linecode != null ) Count += linecode.Length;
						this.mcharCodes = new char[Count];
						mLinePointFont = new LinePointFont[Count];
						int j=0;
						for( int i = 0; i < map.Length; i++, j += 2 ){
							this.mcharCodes[j] = (char)( map[i] + 0xed40 );
							mLinePointFont[j] = LinePointFont.Lines1;
						}
						if( linecode != null ){
							j = 1;
							for( int i = 0; i < fontcode.Length; i++, j += 2 ){
								this.mcharCodes[j] = (char)( linecode[i] );
								mLinePointFont[j] = fontcode[i];
							}
						}
						break;
				}
			}
			catch(Exception ex){
				Tracing.TraceException( ex );
			}
		}

		/// <summary>
		/// The segment code packs both endpoints. pnt2 takes 6 bits, because 64 &gt; 49. Example:
		/// pnt1 2 and pnt2 10 give 0xe000 + 138. The font is chosen by pnt1 band: below 9, 9 to 17,
		/// or 18 and above.
		/// </summary>
		private void GetLineCode( int pnt1, int pnt2, out int linecode, out LinePointFont fontcode ){
			linecode = 0; fontcode=LinePointFont.Lines1;
			try{
				// If this throws, the catch leaves linecode 0 with Lines1, so an out-of-range pair
				// yields code 0 instead of stopping the encode.
				if( pnt1 < 0 || pnt1 > 49 || pnt2 < 0 || pnt2 > 49) throw new ArgumentException("Invalid Values for pnt1 or pnt2 in GetLineCode");
				linecode = 0xe000 + 64*pnt1+pnt2;
				if( pnt1 < 9 ) fontcode = LinePointFont.Lines1; else if( 9 <= pnt1 && pnt1 < 18 ) fontcode = LinePointFont.Lines2; else fontcode = LinePointFont.Lines3;
			}
			catch(Exception ex){
				Tracing.TraceException( ex );
			}
		}

		private void EncodePie(){
			try{
				EncodePie( TokensAsNumbers );
			}
			catch(Exception ex){
				Tracing.TraceException( ex );
			}
		}

		/// <summary>
		/// Each value is read as a fraction of 1. It is scaled to a percentage, clamped to 0 to
		/// 100, and truncated to an integer offset.
		/// </summary>
		private void EncodePie( double[] darrNumbers ){
			try{
				if(darrNumbers == null ) return;
				if(darrNumbers.Length == 0 ) return;
				mcharCodes = new Char[darrNumbers.Length];
				for( int i = 0; i < darrNumbers.Length; i++ ){
					// This overwrites the caller's array in place. When the values come through
					// InValues, the stored Numbers change as well.
					darrNumbers[i] = 100d * darrNumbers[i];
					if( darrNumbers[i] < 0 ) darrNumbers[i] = 0;
					if( darrNumbers[i] > 100 ) darrNumbers[i] = 100;
					// 0 to 10.99 map to 145 plus the percentage and 11 to 100 map to 150 plus it,
					// so 5% gives 150 and 25% gives 175. The gap of 5 codes must match the font
					// layout.
					if( darrNumbers[i] > -1 && darrNumbers[i] < 11 )
						mcharCodes[i] = (char) (ushort)( darrNumbers[i] + 145 );
					else
						mcharCodes[i] = (char) (ushort)( darrNumbers[i] + 150 );
				}
			}
			catch(Exception ex){
				Tracing.TraceException( ex );
			}
		}

		private void EncodeWinLoose(){
			try{
				EncodeWinLoose( TokensAsNumbers );
			}
			catch(Exception ex){
				Tracing.TraceException( ex );
			}
		}

		/// <summary>
		/// Only the sign is encoded: negative, positive, or zero as '/'.
		/// </summary>
		private void EncodeWinLoose( double[] darrNumbers ){
			try{
				if(darrNumbers == null) return;
				if(darrNumbers.Length == 0) return;
				mcharCodes = new Char[darrNumbers.Length];
				for( int i=0; i < darrNumbers.Length; i++ ){
					if( darrNumbers[i] < 0 ) mcharCodes[i] = '-';
					else if( darrNumbers[i] > 0 ) mcharCodes[i] = '+';
					else mcharCodes[i] = '/';
				}
			}
			catch(Exception ex){
				Tracing.TraceException( ex );
			}
		}

		/// <summary>
		/// for debugging
		/// </summary>
		/// <returns></returns>
		public override string ToString(){
			string rtn = null;
			try{
				if( mcharCodes != null && mcharCodes.Length > 0 ){
					for( int i = 0; i < mcharCodes.Length; i++ ){
						rtn += mcharCodes[i].ToString();
					}
				}
			}
			catch(Exception ex){
				Tracing.TraceException( ex );
			}
			return rtn;
		}

		// sparks coloring methods
		/// <summary>
		/// calls the SetColor(double[]) with the drawing numbers
		/// </summary>
		private void SetColors(){
			try{
				SetColors( TokensAsNumbers );
			}
			catch(Exception ex){
				Tracing.TraceException( ex );
			}
		}

		/// <summary>
		/// calls the color setter method dependent on type selected
		/// </summary>
		/// <param name="dNumbers"></param>
		private void SetColors( double[] dNumbers ){
			try{
				switch( mSparkType ){
					case SparkTypeEnum.Points:
					case SparkTypeEnum.Bar:
					case SparkTypeEnum.BarOutline:
					case SparkTypeEnum.BarNarrow:
					case SparkTypeEnum.BarNarrowOutline:
						SetColorBarPoints( dNumbers );
						break;
					case SparkTypeEnum.Line:
						SetColorLines( dNumbers );
						break;
					case SparkTypeEnum.LinePoints:
						SetColorLinePoints( dNumbers );
						break;
					case SparkTypeEnum.WinLoose:
						SetColorWinLoose( dNumbers );
						break;
					case SparkTypeEnum.Pie:
						SetColorPie( dNumbers );
						break;
					case SparkTypeEnum.HorBar:
					case SparkTypeEnum.HorBarOutline:
						SetColorHorBar( dNumbers );
						break;
					}
				}
			catch(Exception ex){
				Tracing.TraceException( ex );
			}
		}

		/// <summary>
		/// sets the color in relation to the min or
		/// max values 
		/// also showfirst and so on is given to the method
		/// </summary>
		/// <param name="dNumbers"></param>
		private void SetColorLines( double[] dNumbers ){
			// The shown line keeps every segment but only the point chars that are first, last,
			// min or max (when shown). Colours are filtered in step so the two arrays stay the
			// same length.
			try{
				// The colours must be built on the full interleaved array before it is filtered
				// below.
				SetColorLinePoints( dNumbers );
				if( dNumbers == null ) return;
				ArrayList cList = new ArrayList();
				ArrayList colList = new ArrayList();
				for( int i = 0; i < dNumbers.Length; i++ ){
					double d = dNumbers[i];
					if( i > 0 ){
						// Index 2i-1 is the segment leading into point i, following EncodeLine's
						// layout.
						cList.Add( mcharCodes[2 * i - 1] );
						colList.Add( mcolColors[2 * i - 1] );
					}
					if( ( ShowLast && i == dNumbers.Length - 1 ) ||
						( ShowFirst && i == 0 ) ||
						( ShowMaxMin && d == MinVal ) ||
						( ShowMaxMin && d == MaxVal ) ){
						cList.Add( mcharCodes[2 * i ]	);
						colList.Add( mcolColors[2 * i] );
					}
				}
				mcharCodes = new Char[cList.Count];
				mcolColors = new Color[colList.Count];
				cList.CopyTo( mcharCodes );
				colList.CopyTo( mcolColors );
			}
			catch(Exception ex){
				Tracing.TraceException( ex );
			}
		}

		/// <summary>
		/// sets the color of the line codes in relation
		/// to highest and lowest values of the given numbers
		/// </summary>
		/// <param name="dNumbers"></param>
		private void SetColorLinePoints( double[] dNumbers ){
			// Even indices are points and odd indices are segments. Segments are always black.
			try{
				if( mcharCodes != null && mcharCodes.Length > 0 ){
					mcolColors = new Color[mcharCodes.Length];
					for( int i = 0; i < mcolColors.Length; i++ )
						if(i % 2 == 0){
							int val = i / 2;
							// Zero counts as negative here, unlike the bar colouring.
							if( dNumbers[val] > 0 )
								mcolColors[i] = mcolPos;
							else
								mcolColors[i] = mcolNeg;
							if(!this.SuppressMinMaxFirstLastColor){
								// The order gives min priority over max, then first, then last. A
								// point that is both first and min gets the min colour.
								if( dNumbers[val] == mdMinVal ) { if(!this.SuppressMinColor) mcolColors[i] = mcolMin; }
								else if( dNumbers[val] == mdMaxVal ) { if(!this.SuppressMaxColor) mcolColors[i] = mcolMax; }
								else if( val == 0 ) { if(!this.SuppressFirstColor) mcolColors[i] = mcolFirst; }
								else if( val == dNumbers.Length - 1 ) { if(!this.SuppressLastColor) mcolColors[i] = mcolLast; }
							}
						}
						else
							mcolColors[i] = Color.Black;
				}
			}
			catch(Exception ex){
				Tracing.TraceException( ex );
			}
		}

		/// <summary>
		/// sets the color dependent on the values for the numbers array
		/// </summary>
		/// <param name="dNumbers"></param>
		private void SetColorBarPoints( double[] dNumbers ){
			try{
				if( dNumbers != null && dNumbers.Length > 0 ){
					// The sorted list maps each distinct value to the first index where it occurs.
					// For duplicates, only the first index is marked as min or max.
					SortedList Order = new SortedList();
					for( int i = 0; i < dNumbers.Length; i++ ){
						if( !Order.ContainsKey( dNumbers[i] ) ) Order.Add( dNumbers[i], i );
					}
					mcolColors = new Color[dNumbers.Length];
					// Zero counts as positive for bars and points.
					for( int i = 0; i < dNumbers.Length; i++ )
						if( dNumbers[i] >= 0 )
							mcolColors[i] = mcolPos;
						else
							mcolColors[i] = mcolNeg;
					if(!SuppressMinMaxFirstLastColor){
						// Min and max are applied after first and last, so they win when they fall
						// on the same index.
						if(!SuppressLastColor)
							mcolColors[mcolColors.Length - 1] = mcolLast;
						if(!SuppressFirstColor)
							mcolColors[0] = mcolFirst;
						if(!SuppressMaxColor){
							int j = (int)Order[Order.GetKey(Order.Count-1)];
							mcolColors[j] = mcolMax;
						}
						if(!SuppressMinColor){
							int j = (int)Order[Order.GetKey(0)];
							mcolColors[j] = mcolMin;
						}
					}
				}
			}
			catch(Exception ex){
				Tracing.TraceException( ex );
			}
		}

		/// <summary>
		/// sets the color of a piechart, only works with one number
		/// positive number => color given (or default) is used
		/// </summary>
		/// <param name="dNumbers"></param>
		private void SetColorPie( double[] dNumbers ){
			try{
				if( dNumbers != null && dNumbers.Length > 0 ){
					mcolColors = new Color[dNumbers.Length];
					for( int i = 0; i < mcolColors.Length; i++ )
						mcolColors[i] = mcolPos;
				}
			}
			catch(Exception ex){
				Tracing.TraceException( ex );
			}
		}

		/// <summary>
		/// when 1 number given
		/// negative => negative color ( or default )
		/// positive => positive color ( or default )
		/// else the color given to the codes ( or default )
		/// is used
		/// </summary>
		/// <param name="dNumbers"></param>
		private void SetColorWinLoose( double[] dNumbers ){
			// Zero values take the max colour.
			try{
				if( dNumbers != null && dNumbers.Length > 0 ){
					mcolColors = new Color[dNumbers.Length];
					for( int i = 0; i < dNumbers.Length; i++ )
						if( dNumbers[i] > 0 )
							mcolColors[i] = mcolPos;
						else if( dNumbers[i] < 0 )
							mcolColors[i] = mcolNeg;
						else
							mcolColors[i] = mcolMax;
				}
			}
			catch(Exception ex){
				Tracing.TraceException( ex );
			}
		}

		/// <summary>
		/// sets the bar color to positive or negative depending on input value
		/// this is styled like in the excel tickers
		/// </summary>
		/// <param name="dNumbers"></param>
		private void SetColorHorBar( double[] dNumbers ){
			try{
				// This needs the codes already encoded, because there is one colour per char (3
				// for horizontal bars). Every char gets the sign colour of the first value.
				if( dNumbers != null && dNumbers.Length > 0 && mcharCodes != null ){
					if( mcolColors == null || mcolColors.Length != mcharCodes.Length )
						mcolColors = new Color[mcharCodes.Length];
					for( int i = 0; i < mcolColors.Length; i++ )
						mcolColors[i] = dNumbers[0] >= 0 ? this.ColorPos : ColorNeg;
				}
			}
			catch(Exception ex){
				Tracing.TraceException( ex );
			}
		}

		// fonts and stuff
		/// <summary>
		/// get the font by index
		/// font is scaled to size in relation of legendfont
		/// font object is returned
		/// </summary>
		/// <param name="Index"></param>
		/// <param name="Size"></param>
		/// <returns></returns>
		public Font GetFont( int Index, float Size ){
			// The font name depends only on the spark type. Index is not used.
			Font ft = null;
			try{
				string strFontName = FontName( Index );
				ft = new Font(strFontName, Size);
			}
			catch(Exception ex){
				Tracing.TraceException( ex );
			}
			return ft;
		}

		/// <summary>
		/// Exact, case-sensitive match against known font names. A null name throws inside the try
		/// and yields false.
		/// </summary>
		public static bool IsSparkFont( string strFontName ){
			bool b = false;
			try{
				if      ( strFontName.Equals("Pelmerel SparkFont 3.0") ) b = true;
				else if ( strFontName.Equals("Pelmerel SparkFont 3.0 bpn1") ) b = true;
				else if ( strFontName.Equals("Pelmerel SparkFont 3.0 bpn2") ) b = true;
				else if ( strFontName.Equals("Pelmerel SparkFont 3.0 bpn3") ) b = true;
				else if ( strFontName.Equals("Pelmerel SparkFont 3.0 bpn4") ) b = true;
				else if ( strFontName.Equals("Pelmerel Sparkfont Lines1 1.0") ) b = true;
				else if ( strFontName.Equals("Pelmerel Sparkfont Lines2 1.0") ) b = true;
				else if ( strFontName.Equals("Pelmerel Sparkfont Lines3 1.0") ) b = true;
				else if ( strFontName.Equals("Pelmerel SparkFonts 4 PieArrow") ) b = true;
				else if ( strFontName.Equals("Pelmerel SparkFonts 4 Bars000") ) b = true;
				else if ( strFontName.Equals("Pelmerel SparkFonts 4 Bars020") ) b = true;
				else if ( strFontName.Equals("Pelmerel SparkFonts 4 Bars040") ) b = true;
				else if ( strFontName.Equals("Pelmerel SparkFonts 4 Bars060") ) b = true;
				else if ( strFontName.Equals("Pelmerel SparkFonts 4 Bars080") ) b = true;
				else if ( strFontName.Equals("Pelmerel SparkFonts 4 Bars100") ) b = true;
				else if ( strFontName.Equals("Pelmerel SparkFonts 4 Bars120") ) b = true;
				else if ( strFontName.Equals("Pelmerel SparkFonts 4 Bars140") ) b = true;
				else if ( strFontName.Equals("Pelmerel SparkFonts 4 Bars160") ) b = true;
				else if ( strFontName.Equals("Pelmerel SparkFonts 4 Bars180") ) b = true;
				else if ( strFontName.Equals("Pelmerel SparkFonts 4 Bars200") ) b = true;
				else if ( strFontName.Equals("Pelmerel SparkFonts 4 Bars100") ) b = true;
				else if ( strFontName.Equals("Pelmerel SparkFonts 4 Bars120") ) b = true;
				else if ( strFontName.Equals("Pelmerel SparkFonts 4 - Lines") ) b = true;
				else if ( strFontName.Equals("Pelmerel SparkFonts 4 - Bars") ) b = true;
				else if ( strFontName.Equals("Pelmerel SparkFonts 4 - Misc") ) b = true;
				else if ( strFontName.Equals("Pelmerel SparkFonts 5 Lines") ) b = true;
				else if ( strFontName.Equals("Pelmerel SparkFonts 5 Bars") ) b = true;
			}
			catch(Exception ex){
				Tracing.TraceException( ex );
			}
			return b;
		}

		/// <summary>
		/// get font name by index
		/// bar chart font
		/// line chart font
		/// cake chart font
		/// </summary>
		/// <param name="Index"></param>
		/// <returns></returns>
		public string FontName( int Index ){
			string rtn = null;
			try{
				switch( mSparkType ){
					case SparkTypeEnum.Bar:
						rtn = "Pelmerel SparkFonts 5 Bars";
						break;
					case SparkTypeEnum.BarNarrow:
						rtn = "Pelmerel SparkFonts 5 Bars N";
						break;
					case SparkTypeEnum.BarOutline:
						rtn = "Pelmerel SparkFonts 5 Bars O";
						break;
					case SparkTypeEnum.BarNarrowOutline:
						rtn = "Pelmerel SparkFonts 5 Bars NO";
						break;
					case SparkTypeEnum.Points:
						rtn = "Pelmerel SparkFonts 5 Lines";
						break;
					case SparkTypeEnum.Line:
					case SparkTypeEnum.LinePoints:
						rtn = "Pelmerel SparkFonts 5 Lines";
						break;
					case SparkTypeEnum.Pie:
						rtn = "Pelmerel SparkFonts 4 - Misc";
						break;
					case SparkTypeEnum.WinLoose:
						rtn = "Pelmerel SparkFonts 4 - Misc";
						break;
					case SparkTypeEnum.HorBar:
					case SparkTypeEnum.HorBarOutline:
						rtn = "Pelmerel SparkFonts 5 BarsHor";
						break;
				}
			}
			catch(Exception ex){
				Tracing.TraceException( ex );
			}
			return rtn;
		}

		/// <summary>
		/// return the maximum value of an array
		/// series is the input array
		/// </summary>
		/// <param name="Values"></param>
		/// <returns></returns>
		private double Max( double[] Values ){
			// An empty or null array returns double.MinValue.
			double max = double.MinValue;
			try{
				if( Values != null && Values.Length > 0 ){
					for( int i = 0; i < Values.Length; i++ )
						max = Values[i] > max ? Values[i] : max;
				}
			}
			catch(Exception ex){
				Tracing.TraceException( ex );
			}
			return max;
		}

		/// <summary>
		/// return the minimum value of an array
		/// series is the input array
		/// </summary>
		/// <param name="Values"></param>
		/// <returns></returns>
		private double Min( double[] Values ){
			// An empty or null array returns double.MaxValue.
			double min = double.MaxValue;
			try{
				if( Values != null && Values.Length > 0 ){
					for( int i = 0; i < Values.Length; i++ )
						min = Values[i] < min ? Values[i] : min;
				}
			}
			catch(Exception ex){
				Tracing.TraceException( ex );
			}
			return min;
		}

		/// <summary>
		/// test method
		/// no usage
		/// </summary>
		/// <param name="Values"></param>
		/// <returns></returns>
		private double MaxAbs( double[] Values ){
			double max = 0;
			try{
				if( Values != null && Values.Length > 0 ){
					for( int i = 0; i < Values.Length; i++ )
						max = Math.Abs( Values[i] ) > max ? Math.Abs( Values[i] ) : max;
				}
			}
			catch(Exception ex){
				Tracing.TraceException( ex );
			}
			return max;
		}

		/// <summary>
		/// test method
		/// no usage
		/// </summary>
		/// <param name="Values"></param>
		/// <returns></returns>
		private double MinAbs( double[] Values ){
			double min = double.MaxValue;
			try{
				if( Values != null && Values.Length > 0 ){
					for( int i = 0; i < Values.Length; i++ )
						min = Math.Abs( Values[i] ) < min ? Math.Abs( Values[i] ) : min;
				}
			}
			catch(Exception ex){
				Tracing.TraceException( ex );
			}
			return min;
		}

		/// <summary>
		/// calculate the slope
		/// </summary>
		private void ComputeTrend(){
			try{
				ComputeTrend( TokensAsNumbers );
			}
			catch(Exception ex){
				Tracing.TraceException( ex );
			}
		}

		/// <summary>
		/// computes the trend depending on the values of data series
		/// Trend2
		/// graph is orientated to a arrow of compass
		/// </summary>
		/// <param name="dValues"></param>
		private void ComputeTrend( double[] dValues ){
			// Fits y = A + B*x by least squares over the index, tests the correlation with an F
			// test at 5%, and turns the slope into a trend glyph only when it is significant.
			// Otherwise the trend char stays ' '.
			try{
				if( mbShowTrend ){
					mobjTrendData.Reset();
					mcharTrend = ' ';
					if( SparkType == SparkTypeEnum.Bar ||
						SparkType == SparkTypeEnum.Line ||
						SparkType == SparkTypeEnum.LinePoints ||SparkType == SparkTypeEnum.Points
						){
						// Count is the number of encoded chars, so the trend is only computed
						// after Encode has produced codes.
						if(Count > 0){
							double sumX = 0;
							double sumY = 0;
							double sumXX = 0;
							double sumYY = 0;
							double sumXY = 0;
							int Nulls = 0;
							mobjTrendData.Valid = false;
							for( int i = 0; i < dValues.Length; i++ ){
								// Nulls, when set, must have at least as many entries as dValues.
								// Null points are skipped but keep their x index, so gaps do not
								// shift the later points.
								if(mbNulls != null && mbNulls[i]){
									Nulls++;
								} else {
									sumX += i;
									sumXX += i * i;
									sumY += dValues[i];
									sumYY += dValues[i] * dValues[i];
									sumXY += i * dValues[i];
								}
							}

							if(dValues.Length > 1){
								const int m_UpperBound = 18;

								mobjTrendData.Valid = true;
								int DataSetLength = dValues.Length - Nulls;
								// Berechnung des Korrelationskoeffizienten
								mobjTrendData.CC = ( DataSetLength * sumXY - sumX * sumY) / ( Math.Sqrt( DataSetLength * sumXX - sumX * sumX) * Math.Sqrt( DataSetLength * sumYY - sumY * sumY ) );
								if( mobjTrendData.CC > 1 )
									mobjTrendData.CC = 1;
								else if( mobjTrendData.CC < -1 )
									mobjTrendData.CC = -1;

								//Berechnung der Regressionsfunktion
								//y = a + b*x
								mobjTrendData.A = ( sumY * sumXX - sumX * sumXY ) / ( DataSetLength * sumXX - sumX * sumX );
								mobjTrendData.B = (DataSetLength * sumXY - sumX * sumY) / (DataSetLength * sumXX - sumX * sumX);

								//F-Test durchfuehren
								//Prüfung der Korrelation auf Signifikanz
								double rsquared = mobjTrendData.CC*mobjTrendData.CC;
								// F = r² / ((1-r²)/(n-2)), with 1 and n-2 degrees of freedom.
								// Example: r = 0.9 and n = 5 give 0.81/(0.19/3) ≈ 12.8.
								double Fscore = rsquared / 1 / ( (1.0 - rsquared ) / ( DataSetLength - 1 - 1 ) );
								double F1mal05 = Statistics.FINV_05_1(DataSetLength - 1 - 1);
								// A zero critical value (for example too few points) marks the
								// test as undecidable with -1, and no arrow is produced.
								if( F1mal05 == 0 ){
									mobjTrendData.FTest = -1;
								}else{
									if( Fscore > F1mal05 ) mobjTrendData.FTest = 1; else mobjTrendData.FTest = 0;
								}
								if(mobjTrendData.FTest == 1){
									//Trend zu Fonttabellen-Anzahl umrechnen
									double m_height = m_UpperBound;
									// The slope is normalised by the Y range to 18 units, then
									// divided by a per-type width factor, so the angle reflects
									// the drawn slope rather than the raw data units.
									double YRange = YRangeForTrend();
									double dMul = 0;
									if( YRange != 0 )
										dMul = Math.Abs( m_height / YRange );
									double dFactor = 0;
									switch( SparkType ){
										case SparkTypeEnum.Bar:
											dFactor = 6;
											break;
										case SparkTypeEnum.Line:
										case SparkTypeEnum.Points:
										case SparkTypeEnum.LinePoints:
											dFactor = 4;
											break;
									}
									double dSlope = mobjTrendData.B * dMul / dFactor;
									double dAtan = Math.Atan( dSlope );
									double dGrads = dAtan * 180/Math.PI;
									//dGrads = +90...-90

									//linearTransform vom Winkel ins Fontindex-Intervall
									mcharTrend = (char)(ushort)( 68 - Math.Round( dGrads / 5 ) );
								}
							}
						}
					}
				}
			}
			catch(Exception ex){
				Tracing.TraceException( ex );
			}
		}

		/// <summary>
		/// The Y range used for the trend follows the same ZeroToMax rule as the drawing. The
		/// all-negative case returns a negative number, and the caller takes the absolute value.
		/// </summary>
		private double YRangeForTrend(){
			double YRange = 0;
			try{
				if(MultiSpark){
					if( MultiSparkMax > 0 && MultiSparkMin > 0 && Scaling == ScalingEnum.ZeroToMax)
						YRange = MultiSparkMax;
					else if( MultiSparkMax < 0 && MultiSparkMin < 0 && Scaling == ScalingEnum.ZeroToMax)
						YRange = MultiSparkMin;
					else
						YRange = MultiSparkMax - MultiSparkMin;
				} else {
					if( MaxVal > 0 && MinVal > 0 && Scaling == ScalingEnum.ZeroToMax)
						YRange = MaxVal;
					else if( MaxVal < 0 && MinVal < 0 && Scaling == ScalingEnum.ZeroToMax)
						YRange = MinVal;
					else
						YRange = MaxVal - MinVal;
				}
			}
			catch(Exception ex){
				Tracing.TraceException( ex );
			}
			return YRange;
		}

		private static Excel.Application mobjXLForTrend = null;
		private static bool mbNewXLForTrend = false;

		/// <summary>
		/// cleans up the fake excel instance
		/// used for computing trend
		/// </summary>
		public static void CleanUpXLForTrend(){
			try{
				if( mbNewXLForTrend && mobjXLForTrend != null ){
					mobjXLForTrend.Quit();
					Marshal.ReleaseComObject( mobjXLForTrend );
					mobjXLForTrend = null;
				}
			}
			catch(Exception ex){
				Tracing.TraceException( ex );
			}
		}

		/// <summary>
		/// declare struct for taking trend data
		/// </summary>
		private struct TrendData{
			internal bool Valid;
			internal double A;
			internal double B;
			internal double CC;
			internal double FTest;
			internal double Index;

			/// <summary>
			/// reset everything to 0 or false
			/// </summary>
			public void Reset(){
				Valid = false;
				A = 0;
				B = 0;
				CC = 0;
				FTest = 0;
				Index = 0;
			}

			/// <summary>
			/// for debugging aka unit testing
			/// </summary>
			public void Trace(){
				string trace = string.Format("TrendData Valid:{0} A:{1} B:{2} CC:{3} FTest:{4}", Valid, A, B, CC, FTest );
				System.Diagnostics.Debug.WriteLine(trace);
			}
		}

		// sparks members
		/// <summary>
		/// members to save the sparklines dataset
		/// and the sparkline as string
		/// tokens = single numbers after parsing the instring
		/// codes = sparkline chars after the sparks are encoded
		/// </summary>
		/// enums for the type and scaling of the sparklines
		/// bools for displaying of first last
		/// min max and the Trend
		SparkTypeEnum mSparkType;
		SparkBarFontEnum3 mBarFont = SparkBarFontEnum3.Pos200;
		double mdMinVal, mdMaxVal, mdFirstVal, mdLastVal;
		bool mbShowFirst, mbShowLast, mbShowMaxMin, mbShowTrend;

		/// <summary>
		/// private fieldmembers
		/// that are holding values
		/// for later use
		/// </summary>
		private string mstrInString = null;
		private string[] mstrTokens = null;
		private double[] mdNumbers = null;
		private char[] mcharCodes = null;
		private bool[] mbNulls = null;

		private char mcharTrend = ' ';

		private int mintHBWidth = 10;

		private bool mbSuppressMinMaxFirstLastColor = false;
		private bool mbSuppressMinColor = false;
		private bool mbSuppressMaxColor = false;
		private bool mbSuppressFirstColor = false;
		private bool mbSuppressLastColor = false;

		private int mintHBNegSpace;
		private int mintHBVal;
		private int mintHBPosSpace;

		private ScalingEnum mobjScaling = ScalingEnum.ZeroToMax;

		private Color mcolFirst = Color.Black;
		private Color mcolLast = Color.Black;
		private Color mcolMin = Color.Black;
		private Color mcolMax = Color.Black;
		private Color mcolTrend = Color.Black;
		private Color mcolPos = Color.Black;
		private Color mcolNeg = Color.Black;
		private Color mcolStdDev = Color.LightBlue;

		private Color[] mcolColors = null;
		private LinePointFont[] mLinePointFont = null;

		private Font mLegendFont = null;
		private Font mTrendFont = null;
		private Font mTrendFontNT = null;
		private string mstrNumberFormat = null;
		NumberFormatInfo mobjNumFormat = null;

		private double mdScaleDownFactorLegend = 1.0;
		private double mdStdDev;
		private bool mbMultiSpark = false;
		private double mdMultiSparkMax;
		private double mdMultiSparkMin;
	
		private TrendData mobjTrendData;

		enum LinePointFont
		{
			Lines1 = 0,
			Lines2 = 1,
			Lines3 = 2,
		}

		enum TrendMode
		{
			None = 0,
			Trend1 = 1,
			Trend2 = 2,
		}

		#region <Properties>

		/// <summary>
		/// spark type for encoding
		/// returns type of spark encoded in the object
		/// if nothing set this is bar
		/// </summary>
		public SparkTypeEnum SparkType{
			get{ 
				return mSparkType;
			}
			set{
				mSparkType = value;
			}
		}

		/// <summary>
		/// the input string set from input
		/// this parses the string into tokens
		/// encodes the values to codes
		/// also sets the color of the codes
		/// and computes the trend
		/// </summary>
		public string InString{
			get{
				return mstrInString;
			}
			// This does nothing unless License.Product is positive. The order matters: colours
			// index into the codes, and the trend needs Count > 0.
			set{
				try{
					if(License.Product > 0){
						mstrInString = value;
						Parse();
						Encode();
						SetColors();
						ComputeTrend();
					}
				}
				catch(Exception ex){
					Tracing.TraceException( ex );
				}
			}
		}

		/// <summary>
		/// the numbers ( values of tokens )
		/// to a array
		/// so you can proceed with setting double values
		/// encoding and setting the colors
		/// also trend computing
		/// </summary>
		public double[] InValues{
			get{
				return mdNumbers;
			}
			set{
				try{
					if(License.Product > 0){
						// Tokens are cleared so TokensAsNumbers and the string-based paths see no
						// stale input. Codes are cleared so a failed encode leaves Count at 0.
						mdNumbers = value; mstrTokens = null; mcharCodes = null;
						Encode(value);
						SetColors(value);
						ComputeTrend(value);
					}
				}
				catch(Exception ex){
					Tracing.TraceException( ex );
				}
			}
		}

		/// <summary>
		/// sets all tokens to a string
		/// so you can use it i.e. in a text element
		/// </summary>
		public string TokensAsString{
			get{
				string rtn = "";
				if( mstrTokens != null && mstrTokens.Length > 0 ){
					for( int i = 0; i < mstrTokens.Length; i++ )
						rtn = string.Format( "{0} {1}", rtn, mstrTokens[i] );
				}
				return rtn;
			}
		}

		/// <summary>
		/// returns codes of the sparkline object
		/// </summary>
		public char[] Codes{
			get{
				return mcharCodes;
			}
		}

		/// <summary>
		/// color property of the objects
		/// calculates colors if none were given
		/// returns a color array
		/// </summary>
		public Color[] Colors{
			get{
				// Colours are computed on first read when codes exist but no colours have been set
				// yet.
				if( Count > 0 && mcolColors == null )
					SetColors();
				return mcolColors;
			}
		}

		/// <summary>
		/// tkens as numbers in a array (same order as in the data)
		/// if no tokens = null
		/// property works only as get
		/// </summary>
		public double[] TokensAsNumbers{
			get{
				double[] rtn = null;
				if( mstrTokens != null && mstrTokens.Length > 0 ){
					rtn = new double[mstrTokens.Length];
					for( int i = 0; i < mstrTokens.Length; i++ ){
						// Tokens are converted with the current culture. The parse patterns accept
						// both ',' and '.', so the culture decides which one is the decimal
						// separator.
						rtn[i] = Convert.ToDouble(mstrTokens[i],CultureInfo.CurrentCulture.NumberFormat);
					}
				}
				return rtn;
			}
		}

		/// <summary>
		/// the numbers as array
		/// gets the numbers array
		/// sets it also when no tokenizing takes place
		/// i.e. you want to create a spark from already parsed
		/// values so the instring is not set (false tokenized)
		/// and the numbers will be parsed
		/// </summary>
		public double[] Numbers{
			get{
				return mdNumbers;
			}
		}

		/// <summary>
		/// define null values in your dataseries
		/// by hand
		/// </summary>
		public bool[] Nulls{
			get{
				return mbNulls;
			}
			set{
				mbNulls = value;
			}
		}

		/// <summary>
		/// count of codes
		/// gets 0 if none parsed encoded
		/// and so on
		/// </summary>
		public int Count{
			get{
				if( mcharCodes != null )
					return mcharCodes.Length;
				else
					return 0;
			}
		}

		/// <summary>
		/// number format personalized
		/// </summary>
		public string NumberFormat{
			get{
				return mstrNumberFormat;
			}
			set{
				mstrNumberFormat = value;
			}
		}

		/// <summary>
		/// Custom NumberFormat not yet tested with this version!
		/// </summary>
		public NumberFormatInfo NumFormat{
			set{
				mobjNumFormat = value;
			}
		}

		/// <summary>
		/// legend font
		/// </summary>
		public Font LegendFont{
			get{
				return mLegendFont;
			}
			set{
				mLegendFont = value;
			}
		}

		/// <summary>
		/// legend font to a given string, i.e. "Tahoma",10
		/// will be given
		/// legendfont needs a initialized value
		/// </summary>
		public string LegendFontName{
			get{
				string rtn = null;
				try{
					if( mLegendFont != null )
						rtn = mLegendFont.Name;
				}
				catch(Exception ex){
					Tracing.TraceException( ex );
				}
				return rtn;
			}
			set{
				try{
					// The base size of 10 is multiplied by ScaleDownFactorLegend. Example: a
					// factor of 0.5 gives 5 pt.
					mLegendFont = new Font( value, (float)( 10.0 * mdScaleDownFactorLegend ) );
				}
				catch(Exception ex){
					Tracing.TraceException( ex );
				}
			}
		}

		/// <summary>
		/// set to 1.0 when no downscaling should occur
		/// i.e. when using lables as legendobject it should be
		/// 1.0
		/// when using sparkline with table and no reference (on pasting)
		/// to a existing textelement it should be 0.5
		/// </summary>
		public double ScaleDownFactorLegend{
			set{
				mdScaleDownFactorLegend = value;
			}
		}

		/// <summary>
		/// return the trend font
		/// </summary>
		public Font TrendFont{
			get{
				// ' ' means no significant trend, and the plain text font is used for the no-trend
				// marker.
				if( mcharTrend == ' ' )
					return mTrendFontNT;
				else
					return mTrendFont;
			}
		}

		public bool NoTrend{
			get{
				if(mcharTrend == ' ') return true; else return false;
			}
		}

		/// <summary>
		/// return the trend font name
		/// </summary>
		public string TrendFontName{
			get{
				return mTrendFont.Name;
			}
		}

		/// <summary>
		/// sets and gets if multirange sparklines are used
		/// first spark executed needs to set this
		/// </summary>
		public bool MultiSpark{
			get{
				return mbMultiSpark;
			}
			set{
				mbMultiSpark = value;
			}
		}

		/// <summary>
		/// gets the maximum of the multi spark
		/// </summary>
		public double MultiSparkMax{
			get{
				return mdMultiSparkMax;
			}
			set{
				mdMultiSparkMax = value;
			}
		}

		/// <summary>
		/// gets the minimum of the multi spark
		/// </summary>
		public double MultiSparkMin{
			get{
				return mdMultiSparkMin;
			}
			set{
				mdMultiSparkMin = value;
			}
		}

		/// <summary>
		/// gets and sets the scaling
		/// </summary>
		public ScalingEnum Scaling{
			get{
				return mobjScaling;
			}
			set{
				mobjScaling = value;
			}
		}

		/// <summary>
		/// spark object first value
		/// as string
		/// -1234 or -1234.234345325 for example
		/// nothing if not set
		/// </summary>
		public string FirstValString{
			get{
				string rtn = null;
				try{
					if( mstrNumberFormat != null ){
						// A null NumberFormat falls back to the "C" format with the cleared
						// currency settings from DefaultNumFormat.
						rtn = string.Format("{0} ",mdFirstVal.ToString( mstrNumberFormat ));
					}
					else
						rtn = string.Format("{0} ",mdFirstVal.ToString("C", mobjNumFormat));
				}
				catch(Exception ex){
					Tracing.TraceException( ex );
				}
				return rtn;
			}
		}

		/// <summary>
		/// the spark as (for debug)
		/// the sparklines as typographical
		/// letters (chars)
		/// all strings appended st the end
		/// as value (^.^)
		/// </summary>
		private string CodesAsString{
			get{
				string rtn = "";
				if( mcharCodes != null && mcharCodes.Length > 0 ){
					for( int i = 0; i < mcharCodes.Length; i++ )
						rtn = string.Format( "{0}{1}", rtn, mcharCodes[i].ToString() );
				}
				return rtn;
			}
		}

		/// <summary>
		/// returns the trend as a string
		/// this may be one of 
		/// 67 up
		/// 68 left up 45 degree
		/// 69 1 down 45 degree
		/// 70 down
		/// </summary>
		public string TrendAsString{
			get{
				return mcharTrend.ToString();
			}
		}

		/// <summary>
		/// last value of datarange
		/// -1234.12341
		/// -1234
		/// 103.234333
		/// 12223
		/// nothing if not set
		/// </summary>
		public string LastValString{
			get{
				string rtn = null;
				try{
					if( mstrNumberFormat != null ){
						rtn = string.Format(" {0}",mdLastVal.ToString( mstrNumberFormat ));
					}
					else
						rtn = string.Format(" {0}",mdLastVal.ToString("C", mobjNumFormat));
				}
				catch(Exception ex){
					Tracing.TraceException( ex );
				}
				return rtn;
			}
		}

		/// <summary>
		/// get the min and max value in one string append
		/// " [-1234.2323 | 12.34234]"
		/// </summary>
		public string MinMaxValString{
			get{
				string rtn = null;
				try{
					if( mstrNumberFormat != null ){
						rtn = string.Format(" [{0}|{1}]",mdMinVal.ToString( mstrNumberFormat ), mdMaxVal.ToString( mstrNumberFormat ));
					}
					else
						rtn = string.Format(" [{0}|{1}]",mdMinVal.ToString("C", mobjNumFormat), mdMaxVal.ToString("C", mobjNumFormat));
				}
				catch(Exception ex){
					Tracing.TraceException( ex );
				}
				return rtn;
			}
		}

		/// <summary>
		/// get the opening bracket for
		/// min max vals
		/// </summary>
		public string MinMaxBracketOpen{
			get{
				return "[";
			}
		}

		/// <summary>
		/// returns the min value
		/// of min and max value
		/// -1234.2324 for example
		/// </summary>
		public string MinValString{
			get{
				string rtn = null;
				try{
					if( mstrNumberFormat != null ){
						rtn = mdMinVal.ToString( mstrNumberFormat );
					}
					else
						rtn = mdMinVal.ToString("C", mobjNumFormat);
				}
				catch(Exception ex){
					Tracing.TraceException( ex );
				}
				return rtn;
			}
		}
		
		/// <summary>
		/// returns the "|"
		/// separator
		/// </summary>
		public string MinMaxSep{
			get{
				return "|";
			}
		}


		/// <summary>
		/// get the max val
		/// 1232331.232544
		/// as a real example
		/// </summary>
		public string MaxValString{
			get{
				string rtn = null;
				try{
					if( mstrNumberFormat != null ){
						rtn = mdMaxVal.ToString( mstrNumberFormat );
					}
					else
						rtn = mdMaxVal.ToString("C", mobjNumFormat);
				}
				catch(Exception ex){
					Tracing.TraceException( ex );
				}
				return rtn;
			}
		}

		/// <summary>
		/// returns the closing bracket
		/// (special chars for sparkline
		/// representation without parsing back
		/// and forth)
		/// </summary>
		public string MinMaxBracketClose{
			get{
				return "]";	
			}
		}

		/// <summary>
		/// code string constructed
		/// codes + flags for first last
		/// min max and trend and their values
		/// the format
		/// -1.0E+4 Code -1.0E+4 [-1.0E+4|-1.0E+4] Trendchar (zu trend)
		/// </summary>
		public string SparkAsString{
			get{
				string rtn = "";
				if(mbShowFirst) rtn += FirstValString;
				rtn += CodesAsString;
				if(mbShowLast) rtn += LastValString;
				// The trend comes before min/max here. The Index* properties add lengths in this
				// same order, so both must change together.
				if(mbShowTrend) rtn += Trend;
				if(mbShowMaxMin) rtn += MinMaxValString;
				return rtn;
			}
		}

		/// <summary>
		/// index of first character
		/// </summary>
		public int IndexFirst{
			get{
				return 0;
			}
		}

		/// <summary>
		/// index of spark char
		/// </summary>
		public int IndexSpark{
			get{
				int index = 0;
				try{
					// Offsets count chars of SparkAsString. A leading first label shifts
					// everything after it.
					if(ShowFirst) index += FirstValString.Length;
				}
				catch(Exception ex){
					Tracing.TraceException( ex );
				}
				return index;
			}
		}

		/// <summary>
		/// index of trend char
		/// </summary>
		public int IndexTrend{
			get{
				int index = IndexLast;
				try{
					if(ShowLast) index += LastValString.Length;
				}
				catch(Exception ex){
					Tracing.TraceException( ex );
				}
				return index;
			}
		}

		/// <summary>
		/// index of last 
		/// </summary>
		public int IndexLast{
			get{
				int index = 0;
				try{
					// Each code is one char, so the spark occupies Count positions.
					index = IndexSpark + Count;
				}
				catch(Exception ex){
					Tracing.TraceException( ex );
				}
				return index;
			}
		}


		/// <summary>
		/// index of min max brace opening
		/// </summary>
		public int IndexBracketOpen{
			get{
				// The +1 is the leading space of Trend.
				int index = IndexTrend + 1;
				try{
					if(ShowTrend) index += Trend.Length;
				}
				catch(Exception ex){
					Tracing.TraceException( ex );
				}
				return index;
			}
		}

		/// <summary>
		/// index of min
		/// </summary>
		public int IndexMin{
			get{
				int index = IndexBracketOpen;
				try{
					index += MinMaxBracketOpen.Length;
				}
				catch(Exception ex){
					Tracing.TraceException( ex );
				}
				return index;
			}
		}

		/// <summary>
		/// index of separator
		/// </summary>
		public int IndexSep{
			get{
				int index = IndexMin;
				try{
					index += MinValString.Length;
				}
				catch(Exception ex){
					Tracing.TraceException( ex );
				}
				return index;
			}
		}

		/// <summary>
		/// index of max
		/// </summary>
		public int IndexMax{
			get{
				int index = IndexSep;
				try{
					index += MinMaxSep.Length;
				}
				catch(Exception ex){
					Tracing.TraceException( ex );
				}
				return index;
			}
		}

		/// <summary>
		/// index of closing ]
		/// </summary>
		public int IndexBracketClose{
			get{
				int index = IndexMax;
				try{
					index += MaxValString.Length;
				}
				catch(Exception ex){
					Tracing.TraceException( ex );
				}
				return index;
			}
		}

		/// <summary>
		/// HBWidth in units
		/// default = 10, min = 10, max = 50
		/// </summary>
		public int HBWidth{
			get{ return mintHBWidth; }
			// The width is clamped to 10 to 50, which keeps EncodeHorBar offsets at 125 or below.
			set{ if(value > 50) mintHBWidth = 50; else if(value < 10) mintHBWidth = 10; else mintHBWidth = value; }
		}

		public int HBNegSpace{
			get{ return mintHBNegSpace; }
		}

		public int HBVal{
			get{ return mintHBVal; }
		}

		public int HBPosSpace{
			get{ return mintHBPosSpace; }
		}

		/// <summary>
		/// get the first value of the chars
		/// </summary>
		public double FirstVal{
			get{
				return mdFirstVal;
			}
		}

		/// <summary>
		/// get the last value of spark data
		/// </summary>
		public double LastVal{
			get{
				return mdLastVal;
			}
		}

		/// <summary>
		/// gets the maximum value of given data
		/// </summary>
		public double MaxVal{
			get{
				return mdMaxVal;
			}
		}

		/// <summary>
		/// gets the minimum value of given data
		/// </summary>
		public double MinVal{
			get{
				return mdMinVal;
			}
		}

		/// <summary>
		/// The span the spark is scaled against. Single-sign data measures from zero, so max 80
		/// with min 20 gives 80 and min -30 with max -5 gives 30. Mixed signs give max minus min,
		/// for example 80 - (-30) = 110.
		/// </summary>
		public double Range{
			get{
				if(mbMultiSpark){
					if( mdMultiSparkMax > 0 && mdMultiSparkMin >= 0 )
						return mdMultiSparkMax;
					else if( mdMultiSparkMax <= 0 && mdMultiSparkMin < 0 )
						return Math.Abs( mdMultiSparkMin );
					else
						return mdMultiSparkMax - mdMultiSparkMin;
				} else {
					if( mdMaxVal > 0 && mdMinVal >= 0 )
						return mdMaxVal;
					else if( mdMaxVal <= 0 && mdMinVal < 0 )
						return Math.Abs( mdMinVal );
					else
						return mdMaxVal - mdMinVal;
				}
			}
		}

		/// <summary>
		/// gets the calculated trend as sparkline string
		/// </summary>
		public string Trend{
			get{
				if( mcharTrend == ' ' )
                    return " " + Resources.GetString(211); //NT char
				else
					return string.Format( " {0}", mcharTrend );
			}
		}

		/// <summary>
		/// gets and sets the colors for first values
		/// </summary>
		public Color ColorFirst{
			get{ return mcolFirst; }
			set{ mcolFirst = value; }
		}

		/// <summary>
		/// gets and sets the colors for Positivie values
		/// </summary>
		public Color ColorPos{
			get{ return mcolPos; }
			set{ mcolPos = value; }
		}

		/// <summary>
		/// gets and sets the colors for Negative values
		/// </summary>
		public Color ColorNeg{
			get{ return mcolNeg; }
			set{ mcolNeg = value; }
		}

		/// <summary>
		/// gets and sets the colors for last values
		/// </summary>
		public Color ColorLast{
			get{ return mcolLast; }
			set{ mcolLast = value; }
		}

		/// <summary>
		/// gets and sets the colors for minimum values
		/// </summary>
		public Color ColorMin{
			get{ return mcolMin; }
			set{ mcolMin = value; }
		}

		/// <summary>
		/// gets and sets the colors for maximum values
		/// </summary>
		public Color ColorMax{
			get{ return mcolMax; }
			set{ mcolMax = value; }
		}

		/// <summary>
		/// gets and sets the colors for trend values
		/// </summary>
		public Color ColorTrend{
			get{ return mcolTrend; }
			set{ mcolTrend = value; }
		}

		/// <summary>
		/// gets and sets the colors for standard deviation values
		/// </summary>
		public Color ColorStdDev{
			get{ return mcolStdDev; }
			set{ mcolStdDev = value; }
		}

		/// <summary>
		/// gets and sets the suppress bool
		/// for any first last min max value
		/// </summary>
		public bool SuppressMinMaxFirstLastColor{
			// The getter is true only when all four are suppressed, while the setter sets all four
			// together.
			get{ return this.SuppressMinColor && this.SuppressMaxColor && this.SuppressFirstColor && this.SuppressLastColor; }
			set{ this.mbSuppressMinColor = this.mbSuppressMaxColor = this.mbSuppressFirstColor = this.mbSuppressLastColor = value; }
		}

		public bool SuppressMinColor{
			get{ return mbSuppressMinColor; }
			set{ mbSuppressMinColor = value; }
		}

		public bool SuppressMaxColor{
			get{ return mbSuppressMaxColor; }
			set{ mbSuppressMaxColor = value; }
		}

		public bool SuppressFirstColor{
			get{ return mbSuppressFirstColor; }
			set{ mbSuppressFirstColor = value; }
		}

		public bool SuppressLastColor{
			get{ return mbSuppressLastColor; }
			set{ mbSuppressLastColor = value; }
		}


		/// <summary>
		/// gets and sets the first value string
		/// </summary>
		public bool ShowFirst{
			get{ return mbShowFirst; }
			set{ mbShowFirst = value; }
		}

		/// <summary>
		/// gets and sets the last value string
		/// </summary>
		public bool ShowLast{
			get{ return mbShowLast; }
			set{ mbShowLast = value; }
		}

		/// <summary>
		/// gets and sets the Min Max value string
		/// </summary>
		public bool ShowMaxMin{
			get{ return mbShowMaxMin; }
			set{ mbShowMaxMin = value; }
		}

		/// <summary>
		/// gets and sets the Trend value string
		/// </summary>
		public bool ShowTrend{
			get{ return mbShowTrend; }
			set{ mbShowTrend = value; }
		}

		/// <summary>
		/// gets and sets the standard deviation
		/// </summary>
		public double StdDev{
				get{ return mdStdDev; }
				set{ mdStdDev = value; }
		}

		#endregion
	}

}
