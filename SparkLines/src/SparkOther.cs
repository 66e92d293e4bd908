/*
 * Declares plain enumerations whose members take implicit values counting up from zero, so each
 * type's default value is its first member.
 */
namespace SparkLines
{
    public enum SparkLegend
    {
        First,
        Trend,
        Last,
        MinMax
    }

    public enum SparkTypeEnum
    {
        Line,
        Points,
        LinePoints,
        Bar,
        WinLoose,
        Pie,
        HorBar,
        HorBarOutline,
        BarOutline,
        BarNarrow,
        BarNarrowOutline
    }

    public enum ScalingEnum
    {
        ZeroToMax,
        MinToMax,
        UserDef
    }

    public enum InsertTypeEnum
    {
        Font,
        Image,
        Formula
    }

    /// <summary>
    /// None comes last, with value 2, so an unset field of this type reads as Right rather than
    /// None.
    /// </summary>
    public enum MoveDirEnum
    {
        Right,
        Down,
        None
    }

    public enum Product
    {
        NOLIC,
        FREE,
        SPML,
        SPM,
        SDK
    }

    /// <summary>
    /// Eleven members step by 20, so the member with value i is named Pos(200 minus 20i) and
    /// Neg(20i); Pos120Neg80, for example, has value 4.
    /// </summary>
    public enum SparkBarFontEnum3
    {
        Pos200,
        Pos180Neg20,
        Pos160Neg40,
        Pos140Neg60,
        Pos120Neg80,
        Pos100Neg100,
        Pos80Neg120,
        Pos60Neg140,
        Pos40Neg160,
        Pos20Neg180,
        Neg200
    }

    public enum HorBarTypeEnum
    {
        Filled,
        Outline
    }

    public enum WhichHostEnum
    {
        None,
        Excel,
        Word,
        PowerPoint
    }
}
