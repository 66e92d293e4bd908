/*
 * Recognizes spreadsheet formula text of the form =Name(arg, arg, ...) for a fixed set of Spark
 * function names, splits it into a type, a name and numbered arguments, and writes it back out.
 * The constructor calls FormulaType to map the text before the first parenthesis to a
 * FormulaTypeEnum. It then calls Parse for colored types or ParseMono for the rest, and both fill
 * the shared mobjArgs table from key 1. Build, GetSource and GetTarget read that table afterwards.
 * The static helpers check partly typed cell addresses and numbers, and most of them report false
 * when an exception is thrown.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections;

namespace SparkEditor
{
	public class Formula {

		/// <summary>
		/// Function names as they appear after '='; FormulaType also accepts each one with a dotted
		/// prefix in front, and Name maps types back to these bare forms.
		/// </summary>
		const string cColBarFormula = "SparkbarsColored";
		const string cColBarOutlineFormula = "SparkbarsOutlineColored";
		const string cColBarNarrowFormula = "SparkbarsNarrowColored";
		const string cColBarNarrowOutlineFormula = "SparkbarsNarrowOutlineColored";
		const string cColLineFormula = "SparklineColored";
		const string cColLinePointFormula = "SparklinedotsColored";
		const string cColPointFormula = "SparkdotsColored";
		const string cColWinLoseFormula = "SparkwhiskerColored";
		const string cColPieFormula = "SparkpieColored";
		const string cBarFormula = "Sparkbars";
		const string cBarScaledMMFormula = "SparkbarsScaledMM";
		const string cBarScaledFormula = "SparkbarsScaled";
		const string cBarNarrowFormula = "SparkbarsNarrow";
		const string cBarNarrowScaledMMFormula = "SparkbarsNarrowScaledMM";
		const string cBarNarrowScaledFormula = "SparkbarsNarrowScaled";
		const string cBarOutlineFormula = "SparkbarsOutline";
		const string cBarOutlineScaledMMFormula = "SparkbarsOutlineScaledMM";
		const string cBarOutlineScaledFormula = "SparkbarsOutlineScaled";
		const string cBarNarrowOutlineFormula = "SparkbarsNarrowOutline";
		const string cBarNarrowOutlineScaledMMFormula = "SparkbarsNarrowOutlineScaledMM";
		const string cBarNarrowOutlineScaledFormula = "SparkbarsNarrowOutlineScaled";
		const string cLineFormula = "Sparkline";
		const string cLineScaledMMFormula = "SparklineScaledMM";
		const string cLineScaledFormula = "SparklineScaled";
		const string cDotsFormula = "Sparkdots";
		const string cDotsScaledMMFormula = "SparkdotsScaledMM";
		const string cDotsScaledFormula = "SparkdotsScaled";
		const string cLineDotsFormula = "SparklineDots";
		const string cLineDotsScaledMMFormula = "SparklineDotsScaledMM";
		const string cLineDotsScaledFormula = "SparklineDotsScaled";
		const string cWhiskerFormula = "Sparkwhisker";
		const string cPieFormula = "Sparkpie";
		const string cColHorBarFormula = "SparkbarsHorColored";
		const string cHorBarFormula = "SparkbarsHor";

		/// <summary>
		/// Set only when the type is recognized; otherwise it stays null.
		/// </summary>
		string mstrFormula;
		string mstrName;
		/// <summary>
		/// Separator text between arguments; it is inserted into the tokenizing pattern of Parse
		/// and ParseMono and trimmed off the end of the text in Build.
		/// </summary>
		string mstrArgSep;
		FormulaTypeEnum mobjType = FormulaTypeEnum.None;
		/// <summary>
		/// Becomes true once the type is recognized; Parse sets it back to false when it throws.
		/// </summary>
		bool mbValid = false;
		ArrayList mobjALArgs = new ArrayList();
		/// <summary>
		/// Argument table keyed by int position starting at 1, with string values; an empty
		/// argument is stored as an empty string.
		/// </summary>
		Hashtable mobjArgs = new Hashtable();
		
		#region Constructors
		/// <summary>
		/// Text with an unrecognized name leaves the type None, the name null and the table empty;
		/// exceptions from parsing are traced rather than thrown.
		/// </summary>
		public Formula(string strFormula, string strArgSep){
			try{
				mobjType = FormulaType(strFormula);
				mstrArgSep = strArgSep;

				if(mobjType != FormulaTypeEnum.None){
					mbValid = true;
					mstrFormula = strFormula;
					// Colored types go to Parse, which needs the name plus at least two arguments;
					// ParseMono accepts a formula with fewer.
					if(IsFormulaColor) Parse();
					else ParseMono();
				}
			}
			catch(Exception ex){Tracing.TraceException(ex);}
		}
		#endregion

		#region Static Analysis Methods

		#region Range/Ref Methods

		/// <summary>
		/// The pattern is not anchored, so any substring that looks like a cell or range counts: 'x
		/// A1 y' and 'Sum(B2:C3)' both return true. Null input throws inside Matches, is traced and
		/// gives false.
		/// </summary>
		static public bool IsRange(string strAddress){
			bool b = false;
			try{
				MatchCollection mcoll = Regex.Matches(strAddress,@"\$?[a-zA-Z]+\$?\d+(:\$?[a-zA-Z]+\$?\d+)?");
				if(mcoll != null && mcoll.Count > 0){
					b = true;
				}
			}
			catch(Exception ex){Tracing.TraceException(ex);}
			return b;
		}

		/// <summary>
		/// Counts runs of letters followed by a digit and requires exactly one, so 'A1' and 'AB12'
		/// pass while 'A1:B2' has two runs and fails. Surrounding text is not checked, so 'xA1!'
		/// also passes.
		/// </summary>
		static public bool IsSingleCellAddress(string strAddress){
			bool b = false;
			try{
				MatchCollection mcoll = Regex.Matches(strAddress,@"[a-zA-Z]+\d");
				if(mcoll != null && mcoll.Count == 1){
					b = true;
				}
			}
			catch(Exception ex){Tracing.TraceException(ex);}
			return b;
		}
		//this also checks for sheet names preceeding the addresses
		static public bool IsSingleCellAddressTyped(string strAddress){
			bool b = false;
			try{
				// Surrounding spaces and colons are dropped first, so a range half typed as 'A1:'
				// is checked as 'A1'.
				strAddress = strAddress.Trim();
				strAddress =  strAddress.Trim(":".ToCharArray());

				// The row digits are optional so partial input like "A" or "Sheet1!$B" is accepted
				// while typing. The whole string must be the match: at most two column letters and
				// five row digits. A sheet name may be quoted, as in 'My Sheet'!A1.
				MatchCollection mcoll = Regex.Matches(strAddress,@"(([A-Za-z0-9_]+|'([^']|'')+')!)?\$?[a-zA-Z]{1,2}\$?(\d{1,5})?");
				// 'ABC1' splits into the two matches 'AB' and 'C1' and fails, while '$B$12' is one
				// full-length match and passes.
				if(mcoll != null && mcoll.Count == 1){
					if(mcoll[0].Length == strAddress.Length)
						b = true;
				}
			}
			catch(Exception ex){Tracing.TraceException(ex);}
			return b;
		}

		/// <summary>
		/// Splits on ':' and accepts one or two parts that each pass IsSingleCellAddressTyped.
		/// 'A1:B' passes because row digits are optional, while three parts such as 'A1:B2:C3'
		/// fail. The empty part left by 'A1:' also fails, because an empty string yields no match.
		/// </summary>
		static public bool IsMultiCellTyped(string strAddress){
			bool b = true;
			try{
				string[] arrAddress = strAddress.Split(":".ToCharArray());
				if(arrAddress.Length < 3){
					for(int i=0;i<arrAddress.Length;i++){
						b = IsSingleCellAddressTyped(arrAddress[i]);
						if(!b)break;
					}
				}
				else
					b = false;
			}
			catch(Exception ex){Tracing.TraceException(ex);}
			return b;
		}

		#endregion

		#region Numeric Methods
		/// <summary>
		/// Checks space-separated numbers. Runs of spaces give empty pieces, which are skipped, so
		/// '1  -2.5' passes. Empty or blank input returns true because no piece is tested.
		/// </summary>
		static public bool IsNumericMultiTyped(string strNumeric){
			bool b = true;
			try{
				strNumeric =  strNumeric.Trim();
				string[] arstrNumber = strNumeric.Split(" ".ToCharArray());
				for(int i=0;i<arstrNumber.Length;i++){
					if(arstrNumber[i].Length>0)
						b = IsNumericTyped(arstrNumber[i]);
					if(!b)break;
				}
			}
			catch(Exception ex){Tracing.TraceException(ex);}
			return b;
		}
		/// <summary>
		/// The float check runs first, then the integer check. The integer pattern also accepts a
		/// lone sign, so '-' passes while a number is still being typed.
		/// </summary>
		static public bool IsNumericTyped(string strNumeric){
			bool b = false;
			try{
				b = IsSingleFloatTyped(strNumeric);
				if(!b)b = IsSingleIntTyped(strNumeric);
			}
			catch(Exception ex){Tracing.TraceException(ex);}
			return b;
		}
		static public bool IsSingleFloatTyped(string strFloat){
			bool b = false;
			try{
				strFloat = strFloat.Trim();
				// Accepts an optional sign, digits, an optional '.' or ',' and more digits, then
				// an optional exponent: '12.', '1,5' and '-3e4' pass. '.5' fails because a digit
				// must lead, so the match '5' is shorter than the text. '1e' fails because the
				// match stops at '1'.
				MatchCollection mcoll = Regex.Matches(strFloat,@"[-+]?([0-9]+[\.,]?[0-9]*)([eE][-+]?[0-9]+)?");
				if(mcoll != null && mcoll.Count == 1){
					if(mcoll[0].Length == strFloat.Length)
						b = true;
				}
			}
			catch(Exception ex){Tracing.TraceException(ex);}
			return b;
		}

		static public bool IsSingleIntTyped(string strInt){
			bool b = false;
			try{
				strInt = strInt.Trim();
				// The second alternative matches a bare '+' or '-', so partial input passes. '+5'
				// passes, while '5-' gives two matches and fails.
				MatchCollection mcoll = Regex.Matches(strInt,@"([-+]?[0-9]+)|[+-]");
				if(mcoll != null && mcoll.Count == 1){
					if(mcoll[0].Length == strInt.Length)
						b = true;
				}
			}
			catch(Exception ex){Tracing.TraceException(ex);}
			return b;
		}

		/// <summary>
		/// Unlike the Typed checks, this needs a complete Int32 as int.Parse reads it in the
		/// current culture. Null, '1.5', '-' or a value outside the Int32 range all return false.
		/// </summary>
		static public bool IsNumber(string strNumber){
			bool b = true;
			try{
				int i = int.Parse(strNumber);
			}
			catch{b = false;}
			return b;
		}
		#endregion

		#region Argument Methods

		/// <summary>
		/// Absolute markers are removed before an ordinal, case-sensitive comparison, so '$A$1'
		/// equals 'A1' but 'a1' does not. A null argument is traced and gives false.
		/// </summary>
		static public bool AddressEquals(string strAdd1,string strAdd2){
			bool b = false;
			try{
				strAdd1 = strAdd1.Replace("$","");
				strAdd2 = strAdd2.Replace("$","");
				if(strAdd1.Equals(strAdd2))
					b = true;
			}
			catch(Exception ex){Tracing.TraceException(ex);}
			return b;
		}
		#endregion

		#endregion

		#region Parse/build
		/// <summary>
		/// Tokens, in order of preference, are a Spark function name with an optional dotted
		/// prefix, an uppercase cell or range with an optional sheet, a signed integer, or a word.
		/// A separator is also a token when it is directly followed by another separator or ')',
		/// which marks an empty argument. '=', '(' and ')' are never matched. With ',' as the
		/// separator, '=SparklineColored(A1:A5,B1,,1)' yields the name plus 'A1:A5', 'B1', ',' and
		/// '1'.
		/// </summary>
		private void Parse(){
			try{
				string strFormula = mstrFormula;
				MatchCollection mcoll = Regex.Matches(strFormula,	@"((SparkMaker.Connect.)?Spark[A-Za-z]+)(?<=)|"+ //Method
																@"(([A-Za-z0-9_]+|'([^']|'')+')!)?\$?[A-Z]+\$?\d+(:\$?[A-Z]+\$?\d+)?|"+ //Address
																@"([+-]?[0-9]+)|"+ //Number
																@"([A-Za-z0-9]+)|" +
																mstrArgSep +
																@"(?=[" + mstrArgSep + @"\)])");

				// Colored formulas need the name and at least two arguments; with fewer, the table
				// is left untouched and the name stays null.
				if(mcoll!=null && mcoll.Count>2){
					mobjArgs.Clear();
					mstrName = mcoll[0].ToString();//Name that is assigned to the mstrName field
					for(int i=1;i<mcoll.Count;i++){
						string strArg = mcoll[i].ToString();
						// A separator token stands for an empty argument, so the example above
						// stores 1='A1:A5', 2='B1', 3='' and 4='1'.
						if(strArg.Equals(mstrArgSep))strArg = "";
						// Keys are match positions starting at 1, which is the layout Build,
						// GetSource and GetTarget index into.
						mobjArgs[i] = strArg;
						System.Diagnostics.Debug.WriteLine(mcoll[i].ToString());
					}
				}
				// A ninth argument of '1' switches a colored horizontal bar to its outline type.
				// Name maps both types to the same function name, so Build still writes the same
				// name. A missing key reads as null from the Hashtable and leaves the type alone.
				if(mobjType == FormulaTypeEnum.ColHorBar){
					if((mobjArgs[9]!=null)&&((string)mobjArgs[9]=="1"))
						mobjType = FormulaTypeEnum.ColHorBarOutline;
				}
			}
			catch(Exception ex){
				mbValid = false;
				Tracing.TraceException(ex);
			}
		}
		
		/// <summary>
		/// Uses the same tokenizer as Parse, but here a lone function name is enough to set the
		/// name and clear the table.
		/// </summary>
		private void ParseMono(){
			try{
				string strFormula = mstrFormula;
				MatchCollection mcoll = Regex.Matches(strFormula,	@"((SparkMaker.Connect.)?Spark[A-Za-z]+)(?<=)|"+ //Functions
																@"(([A-Za-z0-9_]+|'([^']|'')+')!)?\$?[A-Z]+\$?\d+(:\$?[A-Z]+\$?\d+)?|"+ //Range
																@"([+-]?[0-9]+)|"+ //Numbers
																@"([A-Za-z0-9]+)|" +
																mstrArgSep +
																@"(?=[" + mstrArgSep + @"\)])");

				
				if(mcoll!=null && mcoll.Count > 0){
					mobjArgs.Clear();
					mstrName = mcoll[0].ToString();//Name that is assigned to the mstrName field
					for(int i=1;i<mcoll.Count;i++){
						string strArg = mcoll[i].ToString();
						if(strArg.Equals(mstrArgSep))strArg = "";
						mobjArgs[i] = strArg;
						System.Diagnostics.Debug.WriteLine(mcoll[i].ToString());
					}
				}
				// For plain horizontal bars, the outline flag is the fifth argument rather than
				// the ninth.
				if(mobjType == FormulaTypeEnum.HorBar)
				{
					if((mobjArgs[5]!=null)&&((string)mobjArgs[5]=="1"))
						mobjType = FormulaTypeEnum.HorBarOutline;
				}

			}
			catch(Exception ex){
				Tracing.TraceException(ex);
			}
		}

		/// <summary>
		/// Rebuilds '=Name(args)' from Type and the argument table. The name comes from Name, not
		/// the parsed text, so a formula written with the dotted prefix comes back without it. Keys
		/// 1..Count are read in order, so the table must have no gaps.
		/// </summary>
		public string Build(){
		
			string strFormula = null;
			// Worked case with ',' and args 1='A1', 2='', 3='5', 4='': the loop gives
			// '=Sparkline(A1,,5,,'. TrimEnd then strips every trailing comma, leaving
			// '=Sparkline(A1,,5)', so trailing empty arguments are dropped while inner ones stay.
			try{
				
				//Construct formula by adding the method name back onto the front, followed by an open parenthesis
				strFormula = string.Format("={0}(",this.Name);

				//Go through the Arguments hashtable and format the output 
				//appropriately and adding it and the end of the formula
				for(int i=0; i<mobjArgs.Count;i++)
					strFormula = string.Format("{0}{1}{2}",strFormula,mobjArgs[i+1].ToString(),mstrArgSep);

				//Trim the formula for the last character (the argument separator)
				strFormula = strFormula.TrimEnd(this.mstrArgSep.ToCharArray());
				//Format the end of the forumla
				strFormula+=")";
			}
			catch(Exception ex){
				Tracing.TraceException(ex);
			}
			return strFormula;
		}
		#endregion
		
		#region Formula methods

		/// <summary>
		/// True exactly when FormulaType recognizes the function name; the arguments are not
		/// checked.
		/// </summary>
		static public bool IsFormula(string strFormula){
			bool b = false;
			try{
				if(FormulaType(strFormula) != FormulaTypeEnum.None) b = true;
			}
			catch(Exception ex){
				Tracing.TraceException(ex);
			}
			return b;
		}
		/// <summary>
		/// Takes the text between the first character and the first '(' and matches it
		/// case-sensitively against the known names, each with or without the dotted prefix. For
		/// '=Sparkline(A1)', '(' is at index 10 and the name is 'Sparkline'. Lowercase or unknown
		/// names give None.
		/// </summary>
		static public FormulaTypeEnum FormulaType(string strFormula){
			
			FormulaTypeEnum objType = FormulaTypeEnum.None;
			try{
				if(strFormula != null){
					int i = strFormula.IndexOf("(",0);
					// Requiring i > 1 rejects text with no '(' (index -1) and text such as '=('
					// that has no name. The first character is skipped without checking that it is
					// '='.
					if(i>1 && i<strFormula.Length){
						string strFormulaType = strFormula.Substring(1,i-1);
						switch(strFormulaType){
							case "SparkMaker.Connect.SparkbarsColored":
							case cColBarFormula:
								objType = FormulaTypeEnum.ColBar; 
								break;
							case "SparkMaker.Connect.SparkbarsNarrowColored":
							case cColBarNarrowFormula:
								objType = FormulaTypeEnum.ColBarNarrow; 
								break;
							case "SparkMaker.Connect.SparkbarsOutlineColored":
							case cColBarOutlineFormula:
								objType = FormulaTypeEnum.ColBarOutline; 
								break;
							case "SparkMaker.Connect.SparkbarsNarrowOutlineColored":
							case cColBarNarrowOutlineFormula:
								objType = FormulaTypeEnum.ColBarNarrowOutline; 
								break;
							case "SparkMaker.Connect.SparklineColored":
							case cColLineFormula:
								objType = FormulaTypeEnum.ColLine; 
								break;
							case "SparkMaker.Connect.SparklinedotsColored":
							case cColLinePointFormula:
								objType = FormulaTypeEnum.ColLinePoint; 
								break;
							case "SparkMaker.Connect.SparkdotsColored":
							case cColPointFormula:
								objType = FormulaTypeEnum.ColPoint; 
								break;
							case "SparkMaker.Connect.SparkwhiskerColored":
							case cColWinLoseFormula:
								objType = FormulaTypeEnum.ColWinLose; 
								break;
							case "SparkMaker.Connect.SparkpieColored":
							case cColPieFormula:
								objType = FormulaTypeEnum.ColPie; 
								break;
							case "SparkMaker.Connect.Sparkline":
							case cLineFormula:
								objType = FormulaTypeEnum.Line; 
								break;
							case "SparkMaker.Connect.SparklineScaledMM":
							case cLineScaledMMFormula:
								objType = FormulaTypeEnum.LineScaledMM; 
								break;
							case "SparkMaker.Connect.SparklineScaled":
							case cLineScaledFormula:
								objType = FormulaTypeEnum.LineScaled; 
								break;
							case "SparkMaker.Connect.Sparkdots":
							case cDotsFormula:
								objType = FormulaTypeEnum.Dots; 
								break;
							case "SparkMaker.Connect.SparkdotsScaledMM":
							case cDotsScaledMMFormula:
								objType = FormulaTypeEnum.DotsScaledMM; 
								break;
							case "SparkMaker.Connect.SparkdotsScaled":
							case cDotsScaledFormula:
								objType = FormulaTypeEnum.DotsScaled; 
								break;
							case "SparkMaker.Connect.SparklineDots":
							case cLineDotsFormula:
								objType = FormulaTypeEnum.LineDots; 
								break;
							case "SparkMaker.Connect.SparklineDotsScaledMM":
							case cLineDotsScaledMMFormula:
								objType = FormulaTypeEnum.LineDotsScaledMM; 
								break;
							case "SparkMaker.Connect.SparklineDotsScaled":
							case cLineDotsScaledFormula:
								objType = FormulaTypeEnum.LineDotsScaled; 
								break;
							case "SparkMaker.Connect.Sparkbars":
							case cBarFormula:
								objType = FormulaTypeEnum.Bar; 
								break;
							case "SparkMaker.Connect.SparkbarsScaledMM":
							case cBarScaledMMFormula:
								objType = FormulaTypeEnum.BarScaledMM; 
								break;
							case "SparkMaker.Connect.SparkbarsScaled":
							case cBarScaledFormula:
								objType = FormulaTypeEnum.BarScaled; 
								break;
							case "SparkMaker.Connect.SparkbarsOutline":
							case cBarOutlineFormula:
								objType = FormulaTypeEnum.BarOutline; 
								break;
							case "SparkMaker.Connect.SparkbarsOutlineScaledMM":
							case cBarOutlineScaledMMFormula:
								objType = FormulaTypeEnum.BarOutlineScaledMM; 
								break;
							case "SparkMaker.Connect.SparkbarsOutlineScaled":
							case cBarOutlineScaledFormula:
								objType = FormulaTypeEnum.BarOutlineScaled; 
								break;
							case "SparkMaker.Connect.SparkbarsNarrow":
							case cBarNarrowFormula:
								objType = FormulaTypeEnum.BarNarrow; 
								break;
							case "SparkMaker.Connect.SparkbarsNarrowScaledMM":
							case cBarNarrowScaledMMFormula:
								objType = FormulaTypeEnum.BarNarrowScaledMM; 
								break;
							case "SparkMaker.Connect.SparkbarsNarrowScaled":
							case cBarNarrowScaledFormula:
								objType = FormulaTypeEnum.BarNarrowScaled; 
								break;
							case "SparkMaker.Connect.SparkbarsNarrowOutline":
							case cBarNarrowOutlineFormula:
								objType = FormulaTypeEnum.BarNarrowOutline; 
								break;
							case "SparkMaker.Connect.SparkbarsNarrowOutlineScaledMM":
							case cBarNarrowOutlineScaledMMFormula:
								objType = FormulaTypeEnum.BarNarrowOutlineScaledMM; 
								break;
							case "SparkMaker.Connect.SparkbarsNarrowOutlineScaled":
							case cBarNarrowOutlineScaledFormula:
								objType = FormulaTypeEnum.BarNarrowOutlineScaled; 
								break;
							case "SparkMaker.Connect.Sparkwhisker":
							case cWhiskerFormula:
								objType = FormulaTypeEnum.Whisker; 
								break;
							case "SparkMaker.Connect.Sparkpie":
							case cPieFormula:
								objType = FormulaTypeEnum.Pie; 
								break;
							case "SparkMaker.Connect.SparkbarsHorColored":
							case cColHorBarFormula:
								objType = FormulaTypeEnum.ColHorBar; 
								break;
							case "SparkMaker.Connect.SparkbarsHor":
							case cHorBarFormula:
								objType = FormulaTypeEnum.HorBar; 
								break;
							default:
								break;
						}
					}
				}
			}
			catch(Exception ex){Tracing.TraceException(ex);}
			return objType;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Reverse of FormulaType, returning the bare name. Each outline horizontal bar type shares
		/// its base name, and None gives null.
		/// </summary>
		public string Name{
			get{
				string strName = null;
				switch(this.Type){
					case FormulaTypeEnum.ColBar: strName = cColBarFormula; break;
					case FormulaTypeEnum.ColBarOutline: strName=cColBarOutlineFormula; break;
					case FormulaTypeEnum.ColBarNarrow: strName=cColBarNarrowFormula; break;
					case FormulaTypeEnum.ColBarNarrowOutline: strName=cColBarNarrowOutlineFormula; break;
					case FormulaTypeEnum.ColLine: strName=cColLineFormula; break;
					case FormulaTypeEnum.ColLinePoint: strName=cColLinePointFormula; break;
					case FormulaTypeEnum.ColPoint: strName=cColPointFormula; break;
					case FormulaTypeEnum.ColWinLose: strName=cColWinLoseFormula; break;
					case FormulaTypeEnum.ColPie: strName=cColPieFormula; break;
					case FormulaTypeEnum.ColHorBar:
					case FormulaTypeEnum.ColHorBarOutline:
						strName=cColHorBarFormula; break;
					case FormulaTypeEnum.Line: strName=cLineFormula; break;
					case FormulaTypeEnum.LineScaled: strName=cLineScaledFormula; break;
					case FormulaTypeEnum.LineScaledMM: strName=cLineScaledMMFormula; break;
					case FormulaTypeEnum.LineDots: strName=cLineDotsFormula; break;
					case FormulaTypeEnum.LineDotsScaled: strName=cLineDotsScaledFormula; break;
					case FormulaTypeEnum.LineDotsScaledMM: strName=cLineDotsScaledMMFormula; break;
					case FormulaTypeEnum.Dots: strName=cDotsFormula; break;
					case FormulaTypeEnum.DotsScaled: strName=cDotsScaledFormula; break;
					case FormulaTypeEnum.DotsScaledMM: strName=cDotsScaledMMFormula; break;
					case FormulaTypeEnum.Bar: strName=cBarFormula; break;
					case FormulaTypeEnum.BarScaled: strName=cBarScaledFormula; break;
					case FormulaTypeEnum.BarScaledMM: strName=cBarScaledMMFormula; break;
					case FormulaTypeEnum.BarOutline: strName=cBarOutlineFormula; break;
					case FormulaTypeEnum.BarOutlineScaled: strName=cBarOutlineScaledFormula; break;
					case FormulaTypeEnum.BarOutlineScaledMM: strName=cBarOutlineScaledMMFormula; break;
					case FormulaTypeEnum.BarNarrow: strName=cBarNarrowFormula; break;
					case FormulaTypeEnum.BarNarrowScaled: strName=cBarNarrowScaledFormula; break;
					case FormulaTypeEnum.BarNarrowScaledMM: strName=cBarNarrowScaledMMFormula; break;
					case FormulaTypeEnum.BarNarrowOutline: strName=cBarNarrowOutlineFormula; break;
					case FormulaTypeEnum.BarNarrowOutlineScaled: strName=cBarNarrowOutlineScaledFormula; break;
					case FormulaTypeEnum.BarNarrowOutlineScaledMM: strName=cBarNarrowOutlineScaledMMFormula; break;
					case FormulaTypeEnum.Pie: strName=cPieFormula; break;
					case FormulaTypeEnum.Whisker: strName=cWhiskerFormula; break;
					case FormulaTypeEnum.HorBar:
					case FormulaTypeEnum.HorBarOutline:
						strName=cHorBarFormula; break;
				}
				return strName;
			}
		}
		/// <summary>
		/// Returns the live table, so edits made by callers change what Build, GetSource and
		/// GetTarget see.
		/// </summary>
		public Hashtable Args{
			get{
				return mobjArgs;
			}
		}
		/// <summary>
		/// Setting the type changes Name and the Build output but does not re-parse the arguments.
		/// </summary>
		public FormulaTypeEnum Type{
			get{
				return mobjType;
			}
			set{
				mobjType = value;
			}
		}
		
		/// <summary>
		/// These eleven colored types are the ones the constructor sends to Parse instead of
		/// ParseMono.
		/// </summary>
		public bool IsFormulaColor{
			get{
				bool b = false;
				switch(mobjType){
					case FormulaTypeEnum.ColLine:
					case FormulaTypeEnum.ColBar:
					case FormulaTypeEnum.ColLinePoint:
					case FormulaTypeEnum.ColPoint:
					case FormulaTypeEnum.ColWinLose:
					case FormulaTypeEnum.ColPie:
					case FormulaTypeEnum.ColHorBar:
					case FormulaTypeEnum.ColHorBarOutline:
					case FormulaTypeEnum.ColBarOutline:
					case FormulaTypeEnum.ColBarNarrow:
					case FormulaTypeEnum.ColBarNarrowOutline:
						b = true;
						break;
				}
				return b;
			}
		}

		#endregion
		#region Public methods
		/// <summary>
		/// Returns the first argument for colored types and for the plain and ScaledMM mono types.
		/// Scaled types and plain horizontal bars keep their source in the third argument. Returns
		/// null for None or when the key is absent.
		/// </summary>
		public string GetSource()
		{
			string strSource = null;
			try
			{
				switch (this.mobjType) 
				{
					case FormulaTypeEnum.ColLine:
					case FormulaTypeEnum.ColBar:
					case FormulaTypeEnum.ColLinePoint:
					case FormulaTypeEnum.ColPoint:
					case FormulaTypeEnum.ColWinLose:
					case FormulaTypeEnum.ColPie:
					case FormulaTypeEnum.Line:
					case FormulaTypeEnum.LineScaledMM:
					case FormulaTypeEnum.Bar:
					case FormulaTypeEnum.BarScaledMM:
					case FormulaTypeEnum.Dots:
					case FormulaTypeEnum.DotsScaledMM:
					case FormulaTypeEnum.LineDots:
					case FormulaTypeEnum.LineDotsScaledMM:
					case FormulaTypeEnum.Pie:
					case FormulaTypeEnum.Whisker:
					case FormulaTypeEnum.ColHorBar:
					case FormulaTypeEnum.ColHorBarOutline:
					case FormulaTypeEnum.ColBarOutline:
					case FormulaTypeEnum.BarOutline:
					case FormulaTypeEnum.BarOutlineScaledMM:
					case FormulaTypeEnum.ColBarNarrow:
					case FormulaTypeEnum.BarNarrow:
					case FormulaTypeEnum.BarNarrowScaledMM:
					case FormulaTypeEnum.ColBarNarrowOutline:
					case FormulaTypeEnum.BarNarrowOutline:
					case FormulaTypeEnum.BarNarrowOutlineScaledMM:
					{
						strSource = (string)mobjArgs[1];
						break;
					}
					case FormulaTypeEnum.LineScaled:
					case FormulaTypeEnum.BarScaled:
					case FormulaTypeEnum.DotsScaled:
					case FormulaTypeEnum.LineDotsScaled:
					case FormulaTypeEnum.HorBar:
					case FormulaTypeEnum.HorBarOutline:
					case FormulaTypeEnum.BarOutlineScaled:
					case FormulaTypeEnum.BarNarrowScaled:
					case FormulaTypeEnum.BarNarrowOutlineScaled:
					{
						strSource = (string)mobjArgs[3];
						break;
					}
					default:
						break;
				}
			}
			catch(Exception ex){Tracing.TraceException(ex);}
			return strSource;
		}
		/// <summary>
		/// Only colored types have a target, held in the second argument; every other type, None
		/// included, returns null.
		/// </summary>
		public string GetTarget()
		{
			string strTarget = null;
			try
			{
				switch (this.mobjType)
				{
					case FormulaTypeEnum.ColLine:
					case FormulaTypeEnum.ColBar:
					case FormulaTypeEnum.ColLinePoint:
					case FormulaTypeEnum.ColPoint:
					case FormulaTypeEnum.ColWinLose:
					case FormulaTypeEnum.ColPie:
					case FormulaTypeEnum.ColHorBar:
					case FormulaTypeEnum.ColHorBarOutline:
					case FormulaTypeEnum.ColBarOutline:
					case FormulaTypeEnum.ColBarNarrow:
					case FormulaTypeEnum.ColBarNarrowOutline:
					{
						strTarget = (string)mobjArgs[2];
						break;
					}
					default:
						break;
				}
			}
			catch(Exception ex){Tracing.TraceException(ex);}
			return strTarget;
		}
		#endregion
	}
}
